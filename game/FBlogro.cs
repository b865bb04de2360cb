/*
 * Holds one entry built from string fields, with points, an image loaded from Resources, and a
 * paid flag stored in PlayerPrefs under a key built from id.
 */
using System;
using UnityEngine;

public class FBlogro {

	public string id;
	public string title;
	public string url;
	public string description;
	public Texture2D image;
	public string image_url;
	public int points;

	public string instance_id = string.Empty;
	public int likes;
	public int comments;

	public bool paid = false;
	
	public FBlogro(string i, string ti, string ur, string de, string iu, string po) {
		id = i;
		title = ti;
		url = ur;
		description = de;
		image_url = iu;
		// A po of "5" gives 20 points. Non-numeric text throws.
		points = int.Parse(po)*4;

		// The substring keeps the leading '/', so "a/b.png" loads the prefix plus "/b".
		string file_name = image_url.Substring(image_url.LastIndexOf("/"));
		file_name = file_name.Replace (".png", string.Empty);

		image = (Texture2D)Resources.Load("logros190" + file_name);
		paid = PlayerPrefs.GetInt ("logro_"+id+"_paid") == 1;
	}

	public void achieve(string ii, string li, string co)
	{
		instance_id = ii;
		likes = int.Parse (li);
		comments= int.Parse (co);
	}
	
	public bool achieved()
	{
		// An entry counts as achieved once achieve has set a non-empty instance_id.
		return instance_id != string.Empty;
	}

	public void pay()
	{
		paid = true;
		PlayerPrefs.SetInt("logro_"+this.id+"_paid",1);
		PlayerPrefs.Save();
	}

	public bool checkAlreadyPaid()
	{
		paid = PlayerPrefs.GetInt ("logro_"+this.id+"_paid") == 1;

		return paid;
	}
}
