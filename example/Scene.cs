/*
 * Builds the game's scene in code and keeps the objects the host reports hits on. Launch sets the
 * screen, registers Build as the scene builder and runs the first load. Build then counts the
 * load, clears and refills the shared Gui dictionary from the Guis specs through MakeGui, and
 * creates the camera, court, power-ups, basket, coins and MainMenu. Every Gui entry must exist
 * before any component reads it. The prefabs are made once and reused on every later Build, while
 * Basket, Court and CoinRandom are replaced on each load. Program's Show and Status read Gui by
 * name, and Player uses the static objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bare objects the loaded scene holds, as Unity's loader gives them: serialized fields
/// created, references wired, no art (blank placeholder textures) and positions only where a
/// script needs a non-degenerate value.
/// </summary>
public static class Scene
{
	// Element specs: name:code, code B button, C clickable label, S scroll box, A repeated label,
	// L (or none) label; "*" makes it an array (a digit after it: that many cells); "/" ends the
	// scroll box's contents.
	static readonly (string gui, string elements)[] Guis = {
		("GUIHeader", "background head gold:C user:B"),
		("GUIMain", "frenzybut:B powerupbut:B playbut:B rankingbut:B rankingbut_android:B ranking_icon_android logrosbut_android:B logros_icon_android facebook:B twitter:B request_button:B gplus_login:B invite_button:B invite_icon"),
		("GUIPowerSelection", "scrollbox:S bgbox1 bgbox2 bgbox3 bgbox4 bgbox5 bgbox6 icon1 icon2 icon3 icon4 icon5 icon6 star1:A star2:A star3:A star4:A star5:A star6:A btn1:B btn2:B btn3:B btn4:B btn5:B btn6:B price1 price2 price3 price4 price5 price6 / backbut:B playbut:B storeBut:B"),
		("GUIStore", "but1:B infobut1 but2:B infobut2 but3:B infobut3 but4:B but5:B but6:B but7:B but8:B backbut:B"),
		("GUIScore", "punt coins aciertos new_record replaybut:B replay_icon rankbut:B logrobut:B gplus_login:B share_button:B share_icon backbut:B"),
		("GUIGame", "time score coins multiplier_points time_bonus pause:B pause_icon base_points help_cursor powerbarins levelstar1 levelstar2 levelstar3 levelstarpoints ballslefticon ballsleft friend_bg friend_image friend_score powerup_bg:A powerup1 powerup2 powerup3 powerup4 powerup5 powerup6 powerup_alert"),
		("GUIPause", "punt resumebut:B exitbut:B"),
		("GUIExtraTime", "temps yesbut:B"),
		("GUILogros", "scrollbox:S bgbox1:L* icon1:L* info1:L* btn1:B* / playbut:B storeBut:B backbut:B"),
		("GUITop", "scrollbox:S bgbox1:L* icon1:L* info1:L* btn1:L* / playbut:B storeBut:B backbut:B otherbut:B"),
		("GUITopGlobal", "scrollbox:S bgbox1:L* icon1:L* info1:L* btn1:L* / bgboxME iconME infoME btnME prevbut:B nextbut:B backbut:B butfriends:B"),
		("GUIRequests", "scrollbox:S bgbox1:L* icon1:L* info1:L* btn1:B* / inviteText countFriends:B storeBut:B backbut:B"),
		("GUIFriendsGift", "box:L*3 icon:L*3 label:L*3 btn1:B*3 btnicon:B*3 claim:B btnclose:B"),
		("GUILevels", "levelbutton:B* levelstars1:L* levelstars2:L* levelstars3:L* popupbg level_name level_points level_time level_balls points_label time_label balls_label completestar:A completepoints powerups playbut:B backbut:B"),
		("GUIAlerta", "box label butyes:B butno:B butok:B"),
		("GUIRefresh", "box"),
		("GUICrossPromo", "picture:B title description accept:B cancel:B"),
		("GUILogrosManager", "icon box coins"),
	};

	/// <summary>
	/// Keyed by GUI name and cleared at the start of each Build, so an entry always points to the
	/// current load's DefaultGUI.
	/// </summary>
	public static readonly Dictionary<string, DefaultGUI> Gui = new Dictionary<string, DefaultGUI>();
	/// <summary>The objects the host reports hits on (rebuilt with the scene) and the prefabs (made once).</summary>
	public static GameObject Basket, Court, CoinRandom, BallPrefab, CoinRampagePrefab, HudLabelPrefab;

	/// <summary>Sets the screen and the scene builder, then loads the scene as Unity does at launch.</summary>
	public static void Launch()
	{
		// Player.Swipe measures its drag from Screen.height: with 960 and the default part 0.4,
		// the finger rises 384 pixels.
		Screen.SetResolution(640, 960, true);
		Engine.ExecutionOrder[typeof(MainMenu)] = -100; // the project's setting: MainMenu before the default (basket's back key)
		// Engine keeps Build so later loads can call it again; those are the loads counted by
		// Loads.
		Engine.SceneBuilder = Build;
		// The launch load runs Build inside the BeginLoad/EndLoad pair, as later loads do.
		Engine.BeginLoad();
		Build();
		Engine.EndLoad();
	}

	/// <summary>
	/// Player.Tap looks objects up by these names with GameObject.Find, so a GUI's name is also
	/// what host lines use to address it.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// A fresh 64x64 texture each call; Program.Show prints each one it finds as " [picture
	/// 64x64]".
	/// </summary>
	static Texture2D Blank() { return new Texture2D(64, 64); }

	static Material Mat() { return new Material(); }

	/// <summary>
	/// Each object gets its own new Material, so no material is shared between renderers.
	/// </summary>
	static void Render(GameObject go) { go.AddComponent<Renderer>().material = Mat(); }

	/// <summary>How many times the scene was built (Launch and each Application.LoadLevel).</summary>
	public static int Loads;

	public static void Build()
	{
		// Counted first: Player.Step compares Loads before and after a frame to spot a reload and
		// then runs one more frame.
		Loads++;
		Gui.Clear();
		// Assets the scene's references point to: made once, they outlive scene loads.
		if (BallPrefab == null) BallPrefab = MakeBall();
		if (CoinRampagePrefab == null)
		{
			CoinRampagePrefab = Engine.CreatePrefab("coin_rampage");
			CoinRampagePrefab.tag = "CoinRampage"; // so the host can find each coin to report a hit
			CoinRampagePrefab.AddComponent<CoinRampage>();
			Render(CoinRampagePrefab);
			CoinRampagePrefab.AddComponent<Collider>();
		}
		if (HudLabelPrefab == null)
		{
			HudLabelPrefab = Engine.CreatePrefab("hud_label");
			HudLabelPrefab.AddComponent<HudLabel>();
		}
		// The resource name "ball" is registered again on each Build, always with the prefab that
		// was made once.
		Engine.RegisterResource("ball", BallPrefab);

		// One FacebookIntegration per load; the same instance is given to the basket and to
		// MainMenu below.
		FacebookIntegration facebook = Make("mobileIntegration").AddComponent<FacebookIntegration>();

		GameObject cameraGo = Make("Main Camera");
		// The tag makes this camera Camera.main, which Player.Swipe uses to turn the ball's world
		// position into a screen point.
		cameraGo.tag = "MainCamera";
		// The camera sits at (-400,60,0) and Canasta at (0,100,0), so any vector taken between
		// them is (400,40,0), never zero.
		cameraGo.transform.position = new Vector3(-400, 60, 0);
		cameraGo.AddComponent<Camera>();
		cameraGo.AddComponent<GlowEffect>();
		Make("FingerTrail", cameraGo).AddComponent<TrailRenderer>();
		foreach (string n in new[] { "particles end", "particles end2" })
		{
			GameObject p = Make(n, cameraGo);
			p.AddComponent<ParticleSystem>();
			p.AddComponent<particle_win>();
		}

		// Kept static so Player.Floor can build a Collision against the court.
		Court = Make("basket_court_01");
		Court.AddComponent<Collider>();
		GameObject cloth = Make("InteractiveCloth", Court);
		// The cloth component is handed to MainMenu as xarxa at the end of Build.
		InteractiveCloth xarxa = cloth.AddComponent<InteractiveCloth>();
		GameObject canasta = Make("Canasta", cloth);
		canasta.transform.position = new Vector3(0, 100, 0);
		Render(Make("ball_shadow"));

		// The GUIs are built here because the camera, power-ups, basket and menu below read their
		// Gui entries; a missing name would throw at that lookup.
		foreach (var g in Guis)
			Gui[g.gui] = MakeGui(g.gui, g.elements);

		camera cam = cameraGo.AddComponent<camera>();
		cam.canasta = canasta;

		GameObject plusGo = Make("PowerUpController");
		Render(plusGo);
		plusGo.AddComponent<ParticleSystem>();
		PowerUpController plus = plusGo.AddComponent<PowerUpController>();
		plus.camara = cameraGo;
		// One blank texture per power-up, so the array holds Globals.MAX_POWERS entries.
		plus.textures = new Texture[Globals.MAX_POWERS];
		for (int i = 0; i < Globals.MAX_POWERS; i++) plus.textures[i] = Blank();
		plus.backgroundTexture = Blank();
		plus.style = new GUIStyle();
		plus.game_gui = Gui["GUIGame"];

		// Kept static so Player.Basket can send OnTriggerExit to this object.
		Basket = Make("basket");
		Basket.AddComponent<Collider>();
		basket b = Basket.AddComponent<basket>();
		GameObject hudGo = Make("HudText", Basket);
		HudText hud = hudGo.AddComponent<HudText>();
		hud.labelStyle = new GUIStyle();
		// The label prefab is made once and shared by the HudText of every load.
		hud.hud_label = HudLabelPrefab;
		b.time_3d_text = Make("time_3d_text", Basket);
		b.time_3d_text.AddComponent<TextMesh>();
		b.score_3d_text = Make("score_3d_text", Basket);
		b.score_3d_text.AddComponent<TextMesh>();
		b.particle_emiter = Make("particle_emiter", Basket);
		b.particle_emiter.AddComponent<ParticleSystem>();
		b.particle_emiter2 = Make("particle_emiter2", Basket);
		b.particle_emiter2.AddComponent<ParticleSystem>();
		b.time_style = new GUIStyle(); b.points_style = new GUIStyle(); b.result_style = new GUIStyle();
		b.bonus_style = new GUIStyle(); b.butstyle = new GUIStyle();
		b.marcador_tex = Blank(); b.full_tex = Blank(); b.signin_tex = Blank(); b.leader_tex = Blank();
		b.achieve_tex = Blank(); b.backgroundTexture = Blank();
		// Both prefab references point to the assets made once, so each rebuilt basket uses the
		// same prefabs.
		b.coin_rampage = CoinRampagePrefab;
		b.ballPrefab = BallPrefab;
		b.plus = plus;
		b.scoregui = Gui["GUIScore"];
		b.game_gui = Gui["GUIGame"];
		b.alerta = Gui["GUIAlerta"];
		b.pause_gui = Gui["GUIPause"];
		b.facebook = facebook;

		GameObject coin = Make("coin");
		Render(coin);
		coin.AddComponent<Coin>();
		// Kept static so Player.Coin can send OnTriggerEnter to the random coin.
		CoinRandom = Make("coin_random");
		Render(CoinRandom);
		CoinRandom.AddComponent<Collider>();
		CoinRandom.AddComponent<CoinRandom>();

		// MainMenu comes last because it takes references to the camera script, basket, power-ups,
		// cloth and facebook made above.
		GameObject menuGo = Make("MainMenu");
		MainMenu m = menuGo.AddComponent<MainMenu>();
		m.menugui = Gui["GUIMain"]; m.powerselgui = Gui["GUIPowerSelection"]; m.gamegui = Gui["GUIGame"];
		m.header = Gui["GUIHeader"]; m.store = Gui["GUIStore"]; m.scoregui = Gui["GUIScore"];
		m.pausegui = Gui["GUIPause"]; m.logrosgui = Gui["GUILogros"]; m.topgui = Gui["GUITop"];
		m.topglobalgui = Gui["GUITopGlobal"]; m.requestgui = Gui["GUIRequests"]; m.refresh = Gui["GUIRefresh"];
		m.levels = Gui["GUILevels"]; m.friendsgui = Gui["GUIFriendsGift"]; m.extratimegui = Gui["GUIExtraTime"];
		m.alerta = Gui["GUIAlerta"];
		m.cam_script = cam; m.basket_script = b; m.plus = plus; m.xarxa = xarxa; m.facebook = facebook;
		menuGo.AddComponent<LogrosManager>().logrosmanager = Gui["GUILogrosManager"];
		// The basket and the menu refer to each other, so this back-reference can only be set once
		// m exists.
		b.main = m;
	}

	/// <summary>
	/// The "Ball" tag is what Player.Ball searches for, and Player reads the Rigidbody's
	/// isKinematic to tell a held ball from a thrown one.
	/// </summary>
	static GameObject MakeBall()
	{
		GameObject ball = Engine.CreatePrefab("ball");
		ball.tag = "Ball";
		Render(ball);
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Collider>();
		Make("trail", ball).AddComponent<TrailRenderer>();
		GameObject fire = Make("fuego", ball);
		BasketballController c = ball.AddComponent<BasketballController>();
		c.fuego = fire.AddComponent<ParticleSystem>();
		c.fuegoMaterial = Mat();
		c.bg_tex = Blank(); c.tricolor_tex = Blank(); c.regularball_tex = Blank();
		return ball;
	}

	/// <summary>
	/// Parses one spec into GUIObjects. For example, "box:L*3" gives name box and code "L*3": a
	/// label with isArray and three cells. "bgbox1:L*" gives an array with no cells, and a bare
	/// "head" falls back to code "L".
	/// </summary>
	static DefaultGUI MakeGui(string name, string spec)
	{
		GameObject go = Make(name);
		DefaultGUI gui = go.AddComponent<DefaultGUI>();
		gui.scene_objects = new List<DefaultGUI.GUIObject>();
		// Holds the name of the open scroll box; each element gets it as scrollbox_parent until
		// "/" resets it.
		string scroll = string.Empty;
		foreach (string tok in spec.Split(' '))
		{
			if (tok == "/") { scroll = string.Empty; continue; }
			string[] p = tok.Split(':');
			string code = p.Length > 1 ? p[1] : "L";
			DefaultGUI.GUIObject o = new DefaultGUI.GUIObject();
			// Text and parent start as empty strings, not null.
			o.name = p[0]; o.parent = string.Empty; o.text = string.Empty; o.scrollbox_parent = scroll;
			o.scrollbox_padding = new RectOffset(); o.text_padding = new RectOffset();
			o.array_data = new List<DefaultGUI.GUIObjectData>();
			// Only the code's first character picks the type. 'A' sets the Array type, while '*'
			// sets isArray; these are separate, so "star1:A" has no cells.
			switch (code[0])
			{
				case 'B': o.type = DefaultGUI.GUIObjectType.Button; break;
				// In GUILogros, "scrollbox:S" opens the box, so bgbox1 through btn1 get
				// scrollbox_parent "scrollbox". The box itself gets an empty parent so it does not
				// contain itself.
				case 'S': o.type = DefaultGUI.GUIObjectType.VerticalScrollBox; scroll = o.name; o.scrollbox_parent = string.Empty; break;
				case 'A': o.type = DefaultGUI.GUIObjectType.Array; break;
				case 'C': o.type = DefaultGUI.GUIObjectType.Label; o.clickable = true; break;
				default: o.type = DefaultGUI.GUIObjectType.Label; break;
			}
			int star = code.IndexOf('*');
			if (star >= 0)
			{
				o.isArray = true;
				o.array_cols = 1;
				// A digit after '*' gives the cell count, e.g. "*3" gives 3. With no digit the
				// count is 0, and int.Parse throws on any other text there.
				int cells = star + 1 < code.Length ? int.Parse(code.Substring(star + 1)) : 0;
				for (int i = 0; i < cells; i++)
				{
					DefaultGUI.GUIObjectData d = new DefaultGUI.GUIObjectData(true);
					d.text = string.Empty; d.payload = string.Empty;
					o.array_data.Add(d);
				}
			}
			gui.scene_objects.Add(o);
		}
		// Player.Tap takes the component named by gui_controller_name from this object and casts
		// it to DefaultGUIController.
		gui.gui_controller = go;
		// GUICrossPromo is the only GUI driven by CrossPromo; every other GUI gets a
		// MenuController.
		if (name == "GUICrossPromo")
		{
			go.AddComponent<CrossPromo>().cross_promo_gui = gui;
			gui.gui_controller_name = "CrossPromo";
		}
		else
		{
			go.AddComponent<MenuController>();
			gui.gui_controller_name = "MenuController";
		}
		return gui;
	}
}
