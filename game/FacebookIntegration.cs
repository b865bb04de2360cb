/*
 * Wraps the Facebook SDK for the game: init, login, loading friends' scores, achievements and
 * requests, posting scores and achievements, sending app requests, and downloading pictures.
 * Loaded data lives in static fields, while login state and pending work live on the instance.
 * Init completes in two steps: FB.Init's callback only stores initCompleted, and the next Update
 * marks the component initiated and calls it. Login goes through /me to CallbackFacebookMe and
 * then LoadAndPreloadFacebookData. fetchImage queues downloads that Update finishes through
 * imageDownloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;
using CompilerGenerated;

[Serializable]
public class FacebookIntegration : MonoBehaviour
{
	public const string GLOBAL_SCORES_URL = "http://www.promo-server.example/global_scores.php";

	/// <summary>
	/// Build adds a new FacebookIntegration on every load, but these statics belong to the class,
	/// so loaded scores, achievements and requests carry over between loads.
	/// </summary>
	[NonSerialized]
	public static Dictionary<string, Texture2D> imageCache = new Dictionary<string, Texture2D>();
	[NonSerialized]
	public static Dictionary<string, FBlogro> achievements = new Dictionary<string, FBlogro>();
	[NonSerialized]
	public static FBprofile[] scores = null;
	[NonSerialized]
	public static FBprofile[] globalScores = null;
	[NonSerialized]
	public static int globalScoresPage = 0;
	[NonSerialized]
	public static FBrequest[] requests = new FBrequest[0];
	[NonSerialized]
	public static bool profileUpdated = false;

	/// <summary>
	/// Within this class, loged, hasToShowSendGift and hasToShowInvitations are only ever set to
	/// true.
	/// </summary>
	public bool initiated = false;
	public bool loged = false;
	public bool hasToShowSendGift = false;
	public bool hasToShowInvitations = false;
	public FBprofile profile;
	public NoArgCallback reloadGUIGlobalScores;

	/// <summary>
	/// A non-null value means a finished init is waiting for the next Update to deliver it.
	/// </summary>
	private NoArgCallback initCompleted;
	// Pictures being downloaded, by URL, with the callbacks waiting for each.
	private Dictionary<string, WWW> downloads = new Dictionary<string, WWW>();
	private Dictionary<string, TextureLoadedDelegate> waiting = new Dictionary<string, TextureLoadedDelegate>();

	// As the SDK's, the init completes on a later frame (MainMenu sets its callbacks meanwhile).
	public void init(NoArgCallback callback)
	{
		FB.Init(delegate() {
			// A null callback becomes an empty delegate, so Update still sees a pending init and
			// sets initiated.
			initCompleted = callback ?? delegate() {};
		});
	}

	void Update()
	{
		// The keys are copied first because imageDownloaded removes entries, and changing a
		// dictionary while enumerating it throws.
		foreach (string url in new List<string>(downloads.Keys))
		{
			if (downloads[url].isDone)
				imageDownloaded(url);
		}
		if (initCompleted == null)
			return;
		// The field is cleared and initiated is set before the call, so the callback runs once and
		// already sees initiated as true.
		NoArgCallback callback = initCompleted;
		initCompleted = null;
		initiated = true;
		callback();
	}

	public void Login()
	{
		FB.Login("publish_actions", delegate(FBResult result) {
			// An error or a failed login ends silently; only success goes on to fetch /me and load
			// data.
			if (result.Error != null || !FB.IsLoggedIn)
				return;
			FB.API("/me", HttpMethod.GET, delegate(FBResult me) {
				if (me.Error != null)
					return;
				CallbackFacebookMe(me.Text);
				LoadAndPreloadFacebookData(false);
			});
		});
	}

	public void CallbackFacebookMe(string json)
	{
		// The answer must be a JSON object with "id" and "name"; any other answer leaves the
		// profile and login state as they were.
		Dictionary<string, object> me = Json.Deserialize(json) as Dictionary<string, object>;
		if (me == null)
			return;
		profile = new FBprofile(me["id"].ToString(), me["name"].ToString());
		PlayerPrefs.SetString("FacebookMe", json);
		// The stored token is what preload checks on a later launch to decide whether to log in
		// again.
		PlayerPrefs.SetString("facebook_credentials", FB.AccessToken);
		PlayerPrefs.Save();
		loged = true;
		profileUpdated = true;
	}

	// Shows the stored profile and logs in again.
	public void preload()
	{
		// Nothing happens with no stored token or when already logged in; otherwise an empty
		// profile is shown while Login runs.
		if (PlayerPrefs.GetString("facebook_credentials", string.Empty) == string.Empty || FB.IsLoggedIn)
			return;
		profile = new FBprofile();
		profileUpdated = true;
		Login();
	}

	public void LoadAndPreloadFacebookData(bool preloadImages)
	{
		// Each of the four requests replaces its own static when it answers; an error or a missing
		// "data" list leaves the old value.
		FB.API("/app/scores", HttpMethod.GET, delegate(FBResult result) {
			List<object> data = readData(result);
			if (data == null)
				return;
			FBprofile[] loaded = new FBprofile[data.Count];
			for (int i = 0; i < data.Count; i++)
			{
				Dictionary<string, object> score = data[i] as Dictionary<string, object>;
				Dictionary<string, object> user = score["user"] as Dictionary<string, object>;
				// The score is kept as a string; checkBestOfFriends later reads it with int.Parse.
				loaded[i] = FBprofile.FBfriend(user["id"].ToString(), user["name"].ToString(), score["score"].ToString());
				if (preloadImages)
					fetchImage(loaded[i].picture, delegate(Texture2D t, string u) {});
			}
			scores = loaded;
			MainMenu.b_scoreLoadFinish = true;
		});
		FB.API("/app/achievements", HttpMethod.GET, delegate(FBResult result) {
			List<object> data = readData(result);
			if (data == null)
				return;
			Dictionary<string, FBlogro> loaded = new Dictionary<string, FBlogro>();
			foreach (Dictionary<string, object> a in data)
			{
				Dictionary<string, object> image = (a["image"] as List<object>)[0] as Dictionary<string, object>;
				Dictionary<string, object> points = a["data"] as Dictionary<string, object>;
				string id = a["id"].ToString();
				loaded[id] = new FBlogro(id, a["title"].ToString(), a["url"].ToString(), a["description"].ToString(), image["url"].ToString(), points["points"].ToString());
			}
			achievements = loaded;
		});
		// Only ids already in achievements are marked, so this depends on /app/achievements having
		// answered first.
		FB.API("/me/achievements", HttpMethod.GET, delegate(FBResult result) {
			List<object> data = readData(result);
			if (data == null)
				return;
			foreach (Dictionary<string, object> a in data)
			{
				string id = (a["achievement"] as Dictionary<string, object>)["id"].ToString();
				if (achievements.ContainsKey(id))
					achievements[id].achieve(a["id"].ToString(), "0", "0");
			}
		});
		FB.API("/me/apprequests", HttpMethod.GET, delegate(FBResult result) {
			List<object> data = readData(result);
			if (data == null)
				return;
			FBrequest[] loaded = new FBrequest[data.Count];
			for (int i = 0; i < data.Count; i++)
			{
				Dictionary<string, object> r = data[i] as Dictionary<string, object>;
				Dictionary<string, object> from = r["from"] as Dictionary<string, object>;
				// Adding string.Empty turns a null "data" into "", so such a request has an empty
				// type.
				loaded[i] = new FBrequest(r["id"].ToString(), from["id"].ToString(), from["name"].ToString(), r["data"] + string.Empty);
				if (loaded[i].type == "invite")
					hasToShowInvitations = true;
			}
			requests = loaded;
			MainMenu.numfriendRequests = requests.Length;
		});
		loadGlobalScores();
		profileUpdated = true;
	}

	public void sendScore(int score, FacebookResultCallback callback)
	{
		if (profile != null)
			serverGet(GLOBAL_SCORES_URL + "?accion=score&id=" + profile.id + "&name=" + Uri.EscapeDataString(profile.name) + "&score=" + score);
		Dictionary<string, string> form = new Dictionary<string, string>();
		form["score"] = score + string.Empty;
		FB.API("/me/scores", HttpMethod.POST, adapt(callback), form);
	}

	public void sendScore(int score, NoArgCallback callback)
	{
		sendScore(score, callback == null ? null : CallbackAdapter.Adapt(callback));
	}

	/// <summary>
	/// With friends at 40, 120 and 300, 350 beats them all and sets the flag, while 200 stops at
	/// 300. The player's own entry is skipped, and a list holding only the player never sets the
	/// flag.
	/// </summary>
	public void checkBestOfFriends(int points)
	{
		if (scores == null)
			return;
		bool best = false;
		foreach (FBprofile friend in scores)
		{
			if (profile != null && friend.id == profile.id)
				continue;
			if (points <= int.Parse(friend.score))
				return;
			best = true;
		}
		if (best)
			hasToShowSendGift = true;
	}

	public void loadGlobalScores()
	{
		// A request from before the first page, such as page -1, is clamped to page 0.
		if (globalScoresPage < 0)
			globalScoresPage = 0;
		Hashtable json = MyMiniJSON.jsonDecode(serverGet(GLOBAL_SCORES_URL + "?accion=page&page=" + globalScoresPage + "&id=" + profile.id)) as Hashtable;
		// Only an object whose "codigo" reads "1" replaces globalScores; any other answer leaves
		// them unchanged.
		if (json == null || json["codigo"] + string.Empty != "1")
			return;
		profile.globalRank = json["rank"] + string.Empty;
		ArrayList list = json["scores"] as ArrayList;
		FBprofile[] loaded = new FBprofile[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			Hashtable s = list[i] as Hashtable;
			loaded[i] = FBprofile.FBfriend(s["id"] + string.Empty, s["name"] + string.Empty, s["score"] + string.Empty);
			loaded[i].globalRank = s["rank"] + string.Empty;
		}
		globalScores = loaded;
		// The GUI's reload hook runs only after a page has loaded.
		if (reloadGUIGlobalScores != null)
			reloadGUIGlobalScores();
	}

	// An app request of type "request" (an invitation); the result's "to" holds the friends' ids.
	public void requestHandshakes(string title, string msg, string[] to, FacebookResultCallback callback)
	{
		FB.AppRequest(msg, to, "request", title, adapt(callback));
	}

	public void requestInfoById(string id, FacebookResultCallback callback)
	{
		FB.API("/me?fields=friends.uid(" + id + ")", HttpMethod.GET, adapt(callback));
	}

	// Confirms an invitation to the inviter, then deletes it.
	public void invitationHandshake(string to, string title, string body, string request_id, FacebookResultCallback callback)
	{
		// The invite to the inviter is sent first; the request is deleted only when that send had
		// no error, and the caller only gets the delete's result.
		FB.AppRequest(body, new string[] { to }, "invite", title, delegate(FBResult result) {
			if (result.Error == null)
				FB.API("/" + request_id, HttpMethod.DELETE, adapt(callback));
		});
	}

	public void sendHandshake(string[] to, string title, string msg, string data, FacebookResultCallback callback)
	{
		// A null data sends the request as a "gift".
		FB.AppRequest(msg, to, data == null ? "gift" : data, title, adapt(callback));
	}

	public void deleteRequest(string id, NoArgCallback callback)
	{
		// The callback runs only when the delete reports no error.
		FB.API("/" + id, HttpMethod.DELETE, delegate(FBResult result) {
			if (result.Error == null && callback != null)
				callback();
		});
	}

	/// <summary>
	/// On success, every known achievement with this url is marked with the id the post returned.
	/// </summary>
	public static void postAchievement(string url)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		form["achievement"] = url;
		FB.API("/me/achievements", HttpMethod.POST, delegate(FBResult result) {
			Dictionary<string, object> json = Json.Deserialize(result.Text) as Dictionary<string, object>;
			if (result.Error != null || json == null)
				return;
			foreach (FBlogro logro in achievements.Values)
			{
				if (logro.url == url)
					logro.achieve(json["id"].ToString(), "0", "0");
			}
		}, form);
	}

	public void fetchImageGame(string url, TextureCallback callback)
	{
		fetchImage(url, TextureCallbackAdapter.Adapt(callback));
	}

	public void fetchImageGame(string url, TextureLoadedCallback callback)
	{
		fetchImage(url, BoxedTextureCallbackAdapter.Adapt(callback));
	}

	// Downloaded once per URL, while the game runs: the callback comes on a later frame. A failed
	// download gives a blank texture and is not cached, so the next fetch tries again.
	private void fetchImage(string url, TextureLoadedDelegate callback)
	{
		Texture2D texture;
		if (imageCache.TryGetValue(url, out texture))
		{
			// A cached picture is handed back at once, within the same call.
			callback(texture, url);
			return;
		}
		if (!downloads.ContainsKey(url))
			downloads[url] = new WWW(url);
		TextureLoadedDelegate others;
		// Callbacks for a URL already downloading are combined into one multicast delegate, so
		// each caller is answered when that single download ends.
		waiting[url] = waiting.TryGetValue(url, out others) ? others + callback : callback;
	}

	private void imageDownloaded(string url)
	{
		WWW www = downloads[url];
		TextureLoadedDelegate callback = waiting[url];
		downloads.Remove(url);
		// The entries are removed before the callback, so a fetch made from inside it starts a new
		// download.
		waiting.Remove(url);
		// A new 50x50 texture each time; it is filled and cached only when the download reports no
		// error.
		Texture2D texture = new Texture2D(50, 50);
		if (string.IsNullOrEmpty(www.error))
		{
			www.LoadImageIntoTexture(texture);
			imageCache[url] = texture;
		}
		callback(texture, url);
	}

	public void LoadFromCloud(Action<string, bool> callback)
	{
		// The cloud methods pass straight through to CloudSave.
		CloudSave.Load(callback);
	}

	public static void SaveToCloud(string state)
	{
		CloudSave.Save(state);
	}

	public static void ResolveToCloud(string state)
	{
		CloudSave.Resolve(state);
	}

	// The game server may be unreachable: no answer then.
	private static string serverGet(string url)
	{
		try
		{
			// Any exception from the request becomes null.
			return HTTPRequest.getResponse(url);
		}
		catch (Exception)
		{
			return null;
		}
	}

	private static List<object> readData(FBResult result)
	{
		// An error result or an answer that is not a JSON object gives null, and so does a "data"
		// that is not a list.
		Dictionary<string, object> json = result.Error == null ? Json.Deserialize(result.Text) as Dictionary<string, object> : null;
		return json == null ? null : json["data"] as List<object>;
	}

	private static Facebook.FacebookDelegate adapt(FacebookResultCallback callback)
	{
		// A null callback stays null, so the SDK call is made without a callback.
		return callback == null ? null : FacebookResultAdapter.Adapt(callback);
	}
}
