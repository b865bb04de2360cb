// Plain stand-in for the Facebook SDK: an in-memory graph that the host seeds; nothing leaves the process.
using System;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate(FBResult result);
	public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult
{
	public string Text;
	public string Error;
	public FBResult(string text, string error) { Text = text; Error = error; }
}

public static class FB
{
	public const string GraphHost = "graph.facebook.com";
	static Dictionary<string, object> user;
	static int userScore = -1;
	static int lastId;
	static List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
	static List<Dictionary<string, object>> appAchievements = new List<Dictionary<string, object>>();
	static List<Dictionary<string, object>> userAchievements = new List<Dictionary<string, object>>();
	// Host-readable: every app request seeded or sent ({"id","from":{"id","name"},"to","message","title","data"}).
	public static List<Dictionary<string, object>> Requests = new List<Dictionary<string, object>>();

	public static bool IsLoggedIn { get; private set; }
	public static string AccessToken { get; private set; } = "";
	public static string UserId { get { return IsLoggedIn ? (string)user["id"] : ""; } }

	/// <summary>
	/// Calls onInitComplete at once, before returning, whereas the SDK initialises asynchronously
	/// and calls it later.
	/// </summary>
	public static void Init(InitDelegate onInitComplete)
	{
		if (onInitComplete != null) onInitComplete();
	}

	/// <summary>
	/// The scope is ignored and no dialog is shown: login succeeds only when a user has been
	/// seeded, with a new random token each time. The SDK instead shows a login dialog asking for
	/// the scope's permissions.
	/// </summary>
	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		IsLoggedIn = user != null;
		AccessToken = IsLoggedIn ? Guid.NewGuid().ToString("N") : "";
		Answer(callback, Json.Serialize(IsLoggedIn ? Obj("is_logged_in", true, "user_id", UserId, "access_token", AccessToken) : Obj("is_logged_in", false, "cancelled", true)), null);
	}

	/// <summary>
	/// Answers at once from the in-memory graph, for the few paths below only, and gives an error
	/// for any other query. The SDK instead sends the request to the Graph API and calls back when
	/// its answer arrives.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		string path = query.Split('?')[0], text = null;
		if (!IsLoggedIn) { Answer(callback, "", "An active access token must be used"); return; }
		if (method == HttpMethod.GET && path == "/me") text = Json.Serialize(Me(query));
		else if (method == HttpMethod.GET && path == "/app/scores") text = Page(Scores());
		else if (method == HttpMethod.POST && path == "/me/scores") { userScore = int.Parse(formData["score"]); text = "true"; }
		else if (method == HttpMethod.GET && path == "/app/achievements") text = Page(appAchievements);
		else if (method == HttpMethod.GET && path == "/me/achievements") text = Page(userAchievements);
		else if (method == HttpMethod.POST && path == "/me/achievements") text = Achieve(formData["achievement"]);
		else if (method == HttpMethod.GET && path == "/me/apprequests") text = Page(Requests.FindAll(r => (string)r["to"] == UserId));
		else if (method == HttpMethod.DELETE && Requests.RemoveAll(r => "/" + r["id"] == path) > 0) text = "true";
		Answer(callback, text ?? "", text == null ? "(#100) cannot " + method + " " + query : null);
	}

	// to null: the friend selector picks every friend. Answers {"request": id, "to": [ids]}.
	public static void AppRequest(string message, string[] to = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		if (!IsLoggedIn) { Answer(callback, "", "An active access token must be used"); return; }
		if (to == null) to = friends.ConvertAll(f => (string)((Dictionary<string, object>)f["user"])["id"]).ToArray();
		if (to.Length == 0) { Answer(callback, Json.Serialize(Obj("cancelled", true)), null); return; }
		string request = (++lastId).ToString();
		foreach (string id in to)
			Requests.Add(Obj("id", request + "_" + id, "from", new Dictionary<string, object>(user), "to", id, "message", message, "title", title, "data", data));
		Answer(callback, Json.Serialize(Obj("request", request, "to", new List<object>(to))), null);
	}

	// A seeded user's or friend's picture address ("/{id}/picture" on GraphHost): the game server answers it with its blank image.
	public static bool IsUserPicture(string path)
	{
		string[] p = path.Split('/');
		return p.Length == 3 && p[0] == "" && p[2] == "picture" &&
			(user != null && (string)user["id"] == p[1] || friends.Exists(f => (string)((Dictionary<string, object>)f["user"])["id"] == p[1]));
	}

	// Host-only seeding (seed the user first).
	public static void Seed(string userId, string userName) { user = Obj("id", userId, "name", userName); }

	public static void SeedFriend(string id, string name, int score) { friends.Add(Obj("user", Obj("id", id, "name", name), "score", score)); }

	public static void SeedAppAchievement(string url, string title, string description, int points, string imageUrl)
	{
		appAchievements.Add(Obj("id", (appAchievements.Count + 1).ToString(), "type", "game.achievement", "url", url, "title", title,
			"description", description, "data", Obj("points", points), "image", new List<object> { Obj("url", imageUrl) }));
	}

	public static void SeedRequest(string fromId, string fromName, string type)
	{
		Requests.Add(Obj("id", (++lastId) + "_" + user["id"], "from", Obj("id", fromId, "name", fromName), "to", user["id"], "message", "", "title", "", "data", type));
	}

	public static void ResetGraph()
	{
		user = null;
		userScore = -1;
		lastId = 0;
		friends.Clear(); appAchievements.Clear(); userAchievements.Clear(); Requests.Clear();
		IsLoggedIn = false;
		AccessToken = "";
	}

	static Dictionary<string, object> Me(string query)
	{
		Dictionary<string, object> me = new Dictionary<string, object>(user);
		int u = query.IndexOf("friends.uid(");
		if (u < 0) return me;
		string uid = query.Substring(u + 12, query.IndexOf(')', u) - u - 12);
		List<object> data = new List<object>();
		foreach (Dictionary<string, object> f in friends)
			if ((string)((Dictionary<string, object>)f["user"])["id"] == uid) data.Add(f["user"]);
		me["friends"] = Obj("data", data);
		return me;
	}

	static List<Dictionary<string, object>> Scores()
	{
		List<Dictionary<string, object>> all = new List<Dictionary<string, object>>(friends);
		if (userScore >= 0) all.Add(Obj("user", new Dictionary<string, object>(user), "score", userScore));
		all.Sort((a, b) => ((int)b["score"]).CompareTo((int)a["score"]));
		return all;
	}

	static string Achieve(string url)
	{
		Dictionary<string, object> a = appAchievements.Find(x => (string)x["url"] == url);
		if (a == null || userAchievements.Exists(x => (string)((Dictionary<string, object>)x["achievement"])["url"] == url)) return null;
		string id = (++lastId).ToString();
		userAchievements.Add(Obj("id", id, "from", new Dictionary<string, object>(user), "achievement", Obj("id", a["id"], "url", url, "title", a["title"])));
		return Json.Serialize(Obj("id", id));
	}

	static string Page(List<Dictionary<string, object>> data) { return Json.Serialize(Obj("data", new List<object>(data))); }

	static Dictionary<string, object> Obj(params object[] kv)
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	static void Answer(FacebookDelegate callback, string text, string error)
	{
		if (callback != null) callback(new FBResult(text, error));
	}
}
