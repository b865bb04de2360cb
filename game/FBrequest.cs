/*
 * One app request a player received, with its sender and kind; the constructor builds the sender's
 * profile-picture address from the sender's id.
 */
using System;

public class FBrequest {

	public string id;
	public string from_id;
	public string from_name;
	/// <summary>
	/// "request", "gift" o "invite"
	/// </summary>
	public string type;
	public string picture;

	public FBrequest(string i, string fi, string fn, string ty) {
		id = i;
		from_id = fi;
		from_name = fn;
		type = ty;
		picture = "https://graph.facebook.com/" + from_id + "/picture?width=100&height=100";
	}
}
