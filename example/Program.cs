using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// What the phone's screen and the physics engine report to the game: taps, swipes and hits.
/// </summary>
public static class Player
{
	/// <summary>Taps an element (or an array cell) as its drawn button sends it; null when sent, else why not.</summary>
	public static string Tap(string guiName, string element, int index = -1)
	{
		GameObject go = GameObject.Find(guiName);
		DefaultGUI gui = go == null ? null : go.GetComponent<DefaultGUI>();
		if (gui == null) return guiName + " does not exist";
		if (!gui.enabled || !go.activeInHierarchy) return guiName + " is not shown";
		DefaultGUI.GUIObject o = gui.FindElement(element);
		if (o == null) return guiName + " has no " + element;
		if (!o.visible) return element + " is hidden";
		if (o.isArray)
		{
			if (index < 0 || index >= o.array_data.Count) return element + " has no cell " + index;
			if (!o.array_data[index].visible || !o.array_data[index].enabled) return element + " " + index + " is hidden or disabled";
		}
		else if (!o.enabled) return element + " is disabled";
		DefaultGUIController c = (DefaultGUIController)gui.gui_controller.GetComponent(gui.gui_controller_name);
		if (o.type == DefaultGUI.GUIObjectType.Button)
			c.OnClickListener(guiName, element, Math.Max(index, 0));
		else if (o.clickable)
			c.OnAuxClickListener(guiName, element);
		else
			return element + " is not a button";
		Step();
		return null;
	}

	/// <summary>One frame; when it reloaded the scene, one more so the new scene has started.</summary>
	public static void Step()
	{
		int loads = Scene.Loads;
		Engine.Frame(1 / 60f);
		if (Scene.Loads != loads) Engine.Frame(1 / 60f);
	}

	/// <summary>The newest ball in play; thrown only: the newest one no longer held kinematic.</summary>
	public static GameObject Ball(bool thrown = false)
	{
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		for (int i = balls.Length - 1; i >= 0; i--)
			if (balls[i] != null && (!thrown || !balls[i].rigidbody.isKinematic))
				return balls[i];
		return null;
	}

	/// <summary>A finger put on the current ball, moved up by part of the screen height, released; true when the ball was thrown.</summary>
	public static bool Swipe(float heightPart = 0.4f, float seconds = 0.25f)
	{
		GameObject ball = Ball();
		if (ball == null) return false;
		bool held = ball.rigidbody.isKinematic;
		Vector3 s = Camera.main.WorldToScreenPoint(ball.transform.position);
		Vector2 at = new Vector2(s.x, s.y);
		Engine.SetMouse(at, false);
		Engine.Frame(1 / 60f);
		Engine.SetMouse(at, true);
		Engine.Frame(1 / 60f);
		int steps = Math.Max(1, (int)Math.Round(seconds * 60));
		for (int i = 1; i <= steps; i++)
		{
			Engine.SetMouse(at + new Vector2(0, Screen.height * heightPart * i / steps), true);
			Engine.Frame(1 / 60f);
		}
		Engine.SetMouse(at + new Vector2(0, Screen.height * heightPart), false);
		for (int i = 0; i < 5; i++) Step();
		return held && ball != null && !ball.rigidbody.isKinematic;
	}

	/// <summary>The thrown ball passing down through the hoop's trigger.</summary>
	public static bool Basket()
	{
		GameObject ball = Ball(true);
		if (ball == null) return false;
		Vector3 v = ball.rigidbody.velocity;
		ball.rigidbody.velocity = new Vector3(v.x, -Mathf.Abs(v.y) - 1, v.z);
		Scene.Basket.SendMessage("OnTriggerExit", ball.GetComponent<Collider>());
		Step();
		return true;
	}

	/// <summary>The thrown ball hitting the court.</summary>
	public static bool Floor()
	{
		GameObject ball = Ball(true);
		if (ball == null) return false;
		ball.SendMessage("OnCollisionEnter", new Collision(Scene.Court));
		Step();
		return true;
	}

	static readonly HashSet<GameObject> hitCoins = new HashSet<GameObject>();

	/// <summary>The thrown ball passing through the random coin, and through n rampage coins not hit before.</summary>
	public static bool Coin(int n = 1)
	{
		GameObject ball = Ball(true);
		if (ball == null) return false;
		Scene.CoinRandom.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
		hitCoins.RemoveWhere(g => g == null);
		foreach (GameObject c in GameObject.FindGameObjectsWithTag("CoinRampage"))
		{
			if (n <= 0) break;
			if (hitCoins.Add(c)) { c.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>()); n--; }
		}
		Step();
		return true;
	}

	/// <summary>The phone's back key.</summary>
	public static void Back()
	{
		Engine.PressKey(KeyCode.Escape);
		Step();
	}
}

/// <summary>
/// The start: does the host's part (scene, frames, input) and prints what the game shows.
/// Options: --prefs PATH (PlayerPrefs file), --facebook (a Facebook user with friends to sign in),
/// --seed N (Random.seed, for a repeatable session).
/// </summary>
public static class Program
{
	static int phoneSeen, urlsSeen;

	public static void Main(string[] args)
	{
		string prefs = Path.Combine(Path.GetTempPath(), "example-playerprefs.json");
		bool facebook = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else if (args[i] == "--facebook") facebook = true;
			else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.seed = int.Parse(args[++i]);
			else { Console.Error.WriteLine("usage: Example [--prefs PATH] [--facebook] [--seed N] < lines"); return; }
		}
		PlayerPrefs.FilePath = prefs;
		if (facebook) Seed();
		// The phone's store lists the products the game asks for; its ad services have a video and an offer.
		inApp.SetProducts(new inAppProduct(mobileIntegration.INAPP_COINS1, "$0.99"), new inAppProduct(mobileIntegration.INAPP_COINS2, "$1.99"),
			new inAppProduct(mobileIntegration.INAPP_COINS3, "$2.99"), new inAppProduct(mobileIntegration.INAPP_EXTRATIME, "$0.49"));
		AdColony.VideoReady = true;
		AdColony.VideoReward = 50;
		TapjoyPlugin.OfferPoints = 75;
		GameServer.Start();
		Scene.Launch();
		Engine.Run(1);
		Console.WriteLine("> start");
		Status();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string said = Act(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			if (said != null) Console.WriteLine("  " + said);
			Status();
			if (Engine.QuitRequested) { Console.WriteLine("  application quit"); break; }
		}
	}

	static string Act(string[] w)
	{
		float f;
		switch (w[0])
		{
			case "wait":
				if (w.Length < 2 || !float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) return "wait needs seconds";
				Engine.Run(f - 1 / 60f);
				Player.Step();
				return null;
			case "swipe": return Player.Ball() == null ? "no ball" : Player.Swipe() ? null : "no throw";
			case "show": return w.Length < 2 ? "show needs a GUI name" : Show(w[1]);
			case "basket": return Player.Basket() ? null : "no thrown ball";
			case "floor": return Player.Floor() ? null : "no thrown ball";
			case "coin": return Player.Coin(w.Length > 1 ? int.Parse(w[1]) : 1) ? null : "no thrown ball";
			case "back": Player.Back(); return null;
		}
		int bang = w[0].IndexOf('!');
		if (bang < 0) return "unknown line (GUIName!element [index], show GUIName, wait S, swipe, basket, floor, coin [N], back)";
		string r = Player.Tap(w[0].Substring(0, bang), w[0].Substring(bang + 1), w.Length > 1 ? int.Parse(w[1]) : -1);
		return r == null ? null : "not tappable: " + r;
	}

	/// <summary>A Facebook user (signed in when the game asks), three friends with scores, the app's achievements and a few requests.</summary>
	public static void Seed()
	{
		FB.Seed("1000", "Alex Player");
		FB.SeedFriend("1001", "Blake Friend", 40);
		FB.SeedFriend("1002", "Casey Friend", 120);
		FB.SeedFriend("1003", "Drew Friend", 300);
		int i = 0;
		foreach (FieldInfo fi in typeof(mobileIntegration).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (!fi.IsLiteral || fi.FieldType != typeof(string) || !fi.Name.StartsWith("LOGRO_")) continue;
			string name = fi.Name.Substring(6).ToLowerInvariant();
			string title = char.ToUpperInvariant(name[0]) + name.Substring(1);
			string url = (string)fi.GetRawConstantValue();
			FB.SeedAppAchievement(url, title, "Achievement " + title, 10 + 10 * (i++ % 3), url.Replace(".html", ".png"));
		}
		FB.SeedRequest("1001", "Blake Friend", "gift");
		FB.SeedRequest("1002", "Casey Friend", "invite");
	}

	static DefaultGUI Shown(string name)
	{
		return Scene.Gui.TryGetValue(name, out DefaultGUI g) && g.enabled ? g : null;
	}

	static string Flat(string text) { return (text ?? "").Replace("\n", " / "); }

	static string Picture(Texture2D t) { return t == null ? "" : " [picture " + t.width + "x" + t.height + "]"; }

	/// <summary>Every visible element of a GUI: name, text and any picture set, an array's visible cells with their index, what is disabled.</summary>
	static string Show(string name)
	{
		if (!Scene.Gui.TryGetValue(name, out DefaultGUI g)) return name + " does not exist";
		StringBuilder sb = new StringBuilder(name + (g.enabled ? " is shown" : " is not shown"));
		foreach (DefaultGUI.GUIObject o in g.scene_objects)
		{
			if (!o.visible) continue;
			sb.Append("\n    " + o.name + ": " + Flat(o.text) + Picture(o.tex) + (o.type == DefaultGUI.GUIObjectType.Array ? " x" + o.array_num : "") + (o.enabled ? "" : " (disabled)"));
			if (o.isArray)
				for (int i = 0; i < o.array_data.Count; i++)
					if (o.array_data[i].visible)
						sb.Append("\n      [" + i + "] " + Flat(o.array_data[i].text ?? o.text) + Picture(o.array_data[i].tex) + (o.array_data[i].enabled ? "" : " (disabled)"));
		}
		return sb.ToString();
	}

	static string Text(DefaultGUI g, string element)
	{
		DefaultGUI.GUIObject o = g.FindElement(element);
		return o == null || !o.visible ? "" : Flat(o.text);
	}

	/// <summary>One compact block: state, coins, score, clock, what the screen shows, what the phone recorded.</summary>
	public static void Status()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "  state={0} coins={1} points={2} clock={3:0.0} t={4:0.0}s{5}\n",
			Globals.state, Globals.coins, basket.points, basket.time, Time.realtimeSinceStartup, Time.timeScale == 1 ? "" : " timeScale=" + Time.timeScale);
		DefaultGUI g;
		if ((g = Shown("GUIHeader")) != null) sb.Append("  header: " + Text(g, "head") + (Text(g, "user") == "" ? "" : " | " + Text(g, "user")) + "\n");
		if ((g = Shown("GUIAlerta")) != null)
			sb.Append("  alert: " + Text(g, "box") + " | " + Text(g, "label") + " [" +
				string.Join(" ", new[] { "butyes", "butno", "butok" }.Where(e => g.FindElement(e).visible).Select(e => e + "=" + g.FindElement(e).text)) + "]\n");
		if ((g = Shown("GUIExtraTime")) != null) sb.Append("  extra time offer: " + Text(g, "temps") + "\n");
		if ((g = Shown("GUILogrosManager")) != null) sb.Append("  achievement: " + Text(g, "box") + " +" + Text(g, "coins") + "\n");
		if ((g = Shown("GUIScore")) != null)
			sb.Append("  results: points=" + Text(g, "punt") + " coins=" + Text(g, "coins") + " accuracy=" + Text(g, "aciertos") +
				(g.FindElement("new_record").visible ? " NEW RECORD" : "") + "\n");
		if ((g = Shown("GUICrossPromo")) != null) sb.Append("  promo: " + Text(g, "title") + " | " + Text(g, "description") + "\n");
		phoneSeen = Math.Min(phoneSeen, Phone.Log.Count);
		urlsSeen = Math.Min(urlsSeen, Engine.OpenedUrls.Count);
		for (; phoneSeen < Phone.Log.Count; phoneSeen++) sb.Append("  phone: " + Phone.Log[phoneSeen] + "\n");
		for (; urlsSeen < Engine.OpenedUrls.Count; urlsSeen++) sb.Append("  url: " + Engine.OpenedUrls[urlsSeen] + "\n");
		Console.Write(sb.ToString());
	}
}
