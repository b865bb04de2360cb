/*
 * Runs the game's menu scene as one MonoBehaviour that switches screens (menu, power-up selection,
 * store, score, pause, achievements, leaderboards, requests, levels) by turning DefaultGUI panels
 * on and off in goToScene and recording the screen in Globals.state. MenuController delivers
 * clicks as "Panel!element" strings to menButtonClicked and auxClicked. While the alert panel is
 * open, only the alert's own buttons are acted on, and they dispatch by selected_id. Coins,
 * power-up levels and invited friends live in Globals and are saved with Globals.saveData after
 * each change, followed by a label refresh. Static copies of the alert, spinner and net let static
 * helpers such as createInformation and loading work without an instance, so Awake must run before
 * any of them.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Facebook.MiniJSON;

[Serializable]
public class MainMenu : MonoBehaviour {
	
	/// <summary>
	/// Scrollbox of the power-up panel. It is locked while a power-up dialog is open and unlocked
	/// again by onPressedYes, onPressedNo and onPressedOk.
	/// </summary>
	private DefaultGUI.GUIObject power_scroll_object;
	/// <summary>
	/// Header "head" element whose text updateCoinsGUI rewrites on every frame.
	/// </summary>
	private DefaultGUI.GUIObject coins_guiobject;
	
	/// <summary>
	/// Panels assigned in the scene. goToScene disables every one of these except refresh, then
	/// enables only the panels the new state needs.
	/// </summary>
	public DefaultGUI menugui = null;
	public DefaultGUI powerselgui = null;
	public DefaultGUI gamegui = null;
	public DefaultGUI header = null;
	public DefaultGUI store = null;
	public DefaultGUI scoregui = null;
	public DefaultGUI pausegui = null;
	public DefaultGUI logrosgui = null;
	public DefaultGUI topgui = null;
	public DefaultGUI topglobalgui = null;
	public DefaultGUI requestgui = null;
	public DefaultGUI refresh = null;
	public DefaultGUI levels = null;
	public DefaultGUI friendsgui = null;
	public DefaultGUI extratimegui = null;
	/// <summary>
	/// Copy of refresh taken in each Awake, so the static loading and stopLoading can reach the
	/// spinner.
	/// </summary>
	[NonSerialized]
	static DefaultGUI refresh_static;
	
	/// <summary>
	/// Copy of alerta taken in each Awake, so the static createInformation can fill in and show the
	/// alert.
	/// </summary>
	[NonSerialized]
	static DefaultGUI alerta_static = null;
	/// <summary>
	/// Realtime at which an alert button last closed the alert. Awake resets it to 0.
	/// </summary>
	[NonSerialized]
	static float alerta_close_time = 0;
	public DefaultGUI alerta = null;
	
	/// <summary>
	/// Gameplay scripts started by goToScene(STATE.GAME). Each one is null-checked there, so a
	/// scene without one still starts the others.
	/// </summary>
	public camera cam_script = null;
	public basket basket_script = null;
	public PowerUpController plus = null;
	
	
	/// <summary>
	/// Indexed by power id, because updatePowersGUI writes to power_buttons[p.getId()]. The array
	/// slot therefore decides which button a power uses, and slot 1 is "btn3" while slot 3 is
	/// "btn2", as set in Awake.
	/// </summary>
	private DefaultGUI.GUIObject[] power_buttons;
	private DefaultGUI.GUIObject[] power_price_labels;
	/// <summary>
	/// Prefab loaded from Resources in Awake and instantiated each time the GAME state is entered.
	/// </summary>
	private UnityEngine.Object ball_object;
	
	
	/// <summary>
	/// The power the open dialog refers to. onPressedYes uses it for selected_id 0 (unlock) and 1
	/// (level up), onPressedOk uses powerToLevelUp for selling, and onPressedNo clears it.
	/// </summary>
	private PowerUp powerToUnlock = null;
	private PowerUp powerToLevelUp = null;
	
	
	/// <summary>
	/// Coin-icon pulse. Once ct has advanced gold_scale_pause_time (2.5 s) past last_scale_time,
	/// Update grows the scale from 0.9 to 1.0 at 0.3 per second (about 0.33 s), shrinks it back the
	/// same way, then waits again.
	/// </summary>
	private DefaultGUI.GUIObject coins_header;
	private float gold_scale_speed = 0.3f;
	private bool gold_scale_growing = false;
	private float gold_scale_max = 1f;
	private float gold_scale_min = 0.9f;
	private float gold_scale_pause_time = 2.5f;
	private float gold_scale;
	
		
	[NonSerialized]
	public static bool b_scoreLoadFinish = false;
	
	/// <summary>
	/// Static, so the one-time setup in Awake runs once per app run even though the scene is
	/// reloaded with Application.LoadLevel(0).
	/// </summary>
	static bool initialized = false;
	
	/*FRIENDS SCORE OVER NUMBERS*/	
	
	private DefaultGUI.GUIObject friend_imagegui;
	/// <summary>
	/// Widgets of the "next friend to beat" panel. iTween slides the background between offx -146
	/// (hidden) and 11 (shown), and the score and image are recalculated against it.
	/// </summary>
	private DefaultGUI.GUIObject friend_scoregui;
	private DefaultGUI.GUIObject friend_bggui;
	
	/// <summary>
	/// Time.timeScale saved by OnApplicationPause and restored by the pause panel's resume button.
	/// </summary>
	private float last_time_scale = 1;
	
	/// <summary>
	/// Cloth disabled while paused and while an information alert is open. onPressedOk and resume
	/// turn it back on.
	/// </summary>
	public InteractiveCloth xarxa = null;
	[NonSerialized]
	static InteractiveCloth xarxa_static = null;
	
	/// <summary>
	/// Whole seconds of Time.realtimeSinceStartup at the last purchase poll, which limits Update to
	/// one poll per second.
	/// </summary>
	private int previousTime;
	
	/// <summary>
	/// Last code read from mobileIntegration.getResponseState. Update's switch acts on OK, CANCEL
	/// and FAIL and marks only those as read.
	/// </summary>
	[NonSerialized]
	static int responseCode = STATE_PENDING;
	
	[NonSerialized]
	static string skuCode = "";
	
	/*Constants for purchase states.*/
	[NonSerialized]
	public const int STATE_COMPLETE_OK = 0;
    [NonSerialized]
	public const int STATE_PENDING = 1;
    [NonSerialized]
	public const int STATE_COMPLETE_CANCEL = 2;
    [NonSerialized]
	public const int STATE_COMPLETE_FAIL = 3;
    [NonSerialized]
	public const int STATE_COMPLETE_RESTORE = 4;
	
	public FacebookIntegration facebook;
	

	
	/// <summary>
	/// True only while a three-button buy/sell dialog is open. onPressedOk then treats OK as
	/// "sell", and every other dialog builder sets it back to false.
	/// </summary>
	[NonSerialized]
	static bool isSelling = false;
	
	/// <summary>
	/// Set in the first Awake when a max score exists but the "ScoreUploaded" pref is 0. Update
	/// sends the score once the player is logged in and clears it.
	/// </summary>
	[NonSerialized]
	static bool upload_max_score = false;
	
	private bool interstitial_shown = false;
	
	
	
	
	//videos adsV1
	private bool show_video_alert = false;
	private float show_video_alert_time = 0f;
	[NonSerialized]
	private static int show_video_alert_count = 2;
	
	private bool user_image_loaded = false;
	private bool user_image_loading = false;
	private string user_image_url = string.Empty;
	
	/// <summary>
	/// Nesting count of loading() calls. The spinner hides only when stopLoading brings it back to
	/// 0.
	/// </summary>
	[NonSerialized]
	static int refreshcount = 0;
	
	/// <summary>
	/// Seconds after lastRefreshStart at which updateAppState calls stopLoading on its own.
	/// </summary>
	[NonSerialized]
	static int refreshMaxTime = 8;
	[NonSerialized]
	static int lastRefreshStart = 0;
	
	/// <summary>
	/// When above zero, updateAppState features the menu's request button.
	/// </summary>
	[NonSerialized]
	public static int numfriendRequests = 0;
	
	/// <summary>
	/// Static, so the power-up introduction alert appears at most once per app run, and only while
	/// Globals.games_played is 0.
	/// </summary>
	[NonSerialized]
	static bool first_time = true;
	
	//next friend player values
	public int nextMax = 0;
	public string nextName = string.Empty;
	public bool isLoadingImage = false;
	public string loadingImageLocation = string.Empty;
	
	
	/// <summary>
	/// Static because the static createInformation also writes it. Besides the ids listed below,
	/// onPressedYes handles 8 (video coins) and onPressedOk handles -10 (restore time scale) and 78
	/// (log in).
	/// </summary>
	[NonSerialized]
	public static int selected_id = 0;
	// 0 buy powerup alert
	// 1 level up powerup alert
	// 77 share gift popup
	
	private float ct = 0;
	private float last_scale_time = -1;
	private bool b_gold_scale = false;
	
	/// <summary>
	/// b_friend is true while the friend panel is on screen. b_transitioning is true while a slide
	/// tween runs, and updateFriendGUI starts no new tween until a completion callback clears it.
	/// </summary>
	private bool b_friend = false;
	private bool b_transitioning = false;
	
	//last state to go back
	private STATE lastState;
	
	/*Dictionaries for our textures.*/
   	private Hashtable friendsFaces;
	private Hashtable requestsFaces;
	
	/// <summary>
	/// Count of achieved but unpaid achievements, set by getNumLogrosUnpaid. A count of one or more
	/// features the achievements button.
	/// </summary>
	public int num_logros_unpaid = 0;
	
	/// <summary>
	/// Countdown in seconds to the next request-button refresh in updateAppState.
	/// </summary>
	float updateAppStateTime;
	
	/// <summary>
	/// Runs on every scene load. It refreshes the static panel copies, does the one-time setup
	/// guarded by initialized, then looks up the widgets this script drives and starts the Facebook
	/// initialisation or reuses it.
	/// </summary>
	public virtual void Awake()
	{
		interstitial_shown = false;
		alerta_close_time = 0;
		refresh_static = refresh;
		alerta_static = alerta;
		xarxa_static = xarxa;
		
		if(!initialized)
		{
			Application.targetFrameRate = 60;	// limit the max frames per second
			
			mobileIntegration.inicializar("", false);
			
			mobileIntegration.showAd();
			
			//tapjoy
			TapjoyPointsManager.tapjoyPointsAwarded += TapjoyPointsAwarded;
			
			Globals.loadData();
			
			// An upload is queued only when a max score exists and the pref shows it was never
			// sent.
			if (Globals.max_score > 0)
			{
				int uploaded_score = PlayerPrefs.GetInt("ScoreUploaded",0);
				
				if (uploaded_score == 0)
					upload_max_score = true;
			}
			
			Globals.b_fakeShadow = true;
			
			retrieveInAppPrices();
			
			// The reward callback is registered before Configure so that no video result is
			// missed.
			AdColony.OnV4VCResult = new AdColony.V4VCResultDelegate(OnV4VCResult);
			AdColony.Configure(
				"1.2.1",
				"YOUR_ADCOLONY_APP_ID",
				new string[] { "YOUR_ADCOLONY_ZONE_ID" });
			
			// Delays are given in milliseconds: 172800000 is 48 hours and 604800000 is seven days.
			mobileIntegration.createNotification("Swipe Basketball", "2 days away... The ball is waiting for you",172800000L, "notification_periodic_2days");
			mobileIntegration.createNotification("Swipe Basketball", "You have abandoned your friends! Come back and show them who is the best!",604800000L, "notification_periodic_7days");
			
			initialized = true;
		}
		
		// The friend panel is made visible but parked at offx -146, the hidden end of its slide,
		// with b_friend false so the first updateFriendGUI slides it in.
		iTween.Init(this.gameObject);
		friend_imagegui = this.gamegui.FindElement("friend_image");
		friend_scoregui = this.gamegui.FindElement("friend_score");
		friend_bggui = this.gamegui.FindElement("friend_bg");
		friend_imagegui.visible = true;
		friend_scoregui.visible = true;
		friend_bggui.visible = true;
		b_friend = false;
		friend_bggui.offx = -146;
		
		MenuController.clickedButton += menButtonClicked;
		MenuController.clickedAux += auxClicked;
		
		this.ball_object = Resources.Load("ball");
		
		// A portrait screen narrower than 0.8 (for example 720x1280, ratio 0.5625) stretches the
		// header background to 1.12 of its height.
		float aspectRatio = (float)Screen.width / Screen.height;
		
		this.header.FindElement("background").percentHeight = ((aspectRatio < 0.8f)?1.12f:1.0f);

		
		power_scroll_object = powerselgui.FindElement("scrollbox");
		
		// Element names do not follow array order. The slot is the power id used by
		// updatePowersGUI, and the labels below use the same mapping.
		power_buttons = new DefaultGUI.GUIObject[Globals.MAX_POWERS];
		power_buttons[0] = powerselgui.FindElement("btn1");
		power_buttons[1] = powerselgui.FindElement("btn3");
		power_buttons[2] = powerselgui.FindElement("btn4");
		power_buttons[3] = powerselgui.FindElement("btn2");
		power_buttons[4] = powerselgui.FindElement("btn5");
		power_buttons[5] = powerselgui.FindElement("btn6");
		
		power_price_labels = new DefaultGUI.GUIObject[Globals.MAX_POWERS];
		power_price_labels[0] = powerselgui.FindElement("price1");
		power_price_labels[1] = powerselgui.FindElement("price3");
		power_price_labels[2] = powerselgui.FindElement("price4");
		power_price_labels[3] = powerselgui.FindElement("price2");
		power_price_labels[4] = powerselgui.FindElement("price5");
		power_price_labels[5] = powerselgui.FindElement("price6");
		
		coins_guiobject = header.FindElement("head");
		
		// Fallback price labels. productsRequestLoaded overwrites them with store prices when
		// Globals.im is set.
		store.FindElement("infobut1").text = "(0.89 €)";
		store.FindElement("infobut2").text = "(1.79 €)";
		store.FindElement("infobut3").text = "(2.69 €)";
		if (Globals.im != null) productsRequestLoaded();
		
		
		this.updateCoinsGUI();
		this.updatePowersGUI();
		this.updateStoreGUI();
		
		this.header.FindElement("user").text = "";
		
		// The coin icon starts at the minimum scale, and gold_scale is synced to it so the pulse
		// starts from there.
		coins_header = header.FindElement("gold");
		coins_header.percentWidth = gold_scale_min;
		coins_header.percentHeight = gold_scale_min;
		gold_scale = coins_header.percentWidth;
		
		// The FacebookIntegration component sits on the "mobileIntegration" object. A first init
		// shows the spinner, and InitCallback's stopLoading balances it.
		facebook = GameObject.Find("mobileIntegration").GetComponent<FacebookIntegration>();
		if (!facebook.initiated)
		{
			facebook.init(InitCallback);
			loading ();	
		}
		else
		{
			InitCallback();
		}
		
		// Plain assignment, after clearing, replaces any handler left by the menu of a previous
		// load instead of adding to it.
		facebook.reloadGUIGlobalScores = null;
		facebook.reloadGUIGlobalScores = this.loadGlobalScores;
		
	}
	
	// The scene is loaded again on back, replay or exit: the menu it replaces stops hearing clicks.
	public virtual void OnDestroy()
	{
		MenuController.clickedButton -= menButtonClicked;
		MenuController.clickedAux -= auxClicked;
	}
	
	/// <summary>
	/// Chooses the first screen after a load from the replay flags the score screen sets before
	/// reloading. Three-pointer replays go straight into a game. Level replays go to coin rampage
	/// if Levels.first_success, otherwise to the level list. Other replays open power selection,
	/// and a normal load opens the menu.
	/// </summary>
	public virtual void Start()
	{
		if (Globals.b_replay)
		{
			Globals.b_replay = false;
			if (Globals.b_replay_3p)
			{
				Globals.game_mode = GAMEMODE.THREE_POINTER;
				this.goToScene(STATE.GAME);
			}
			else if (Globals.b_replay_levels)
			{
				if (Levels.first_success)
				{
					Globals.game_mode = GAMEMODE.COIN_RAMPAGE;
					this.goToScene(STATE.GAME);
				}
				else
				{
					Globals.game_mode = GAMEMODE.LEVELS;
					Globals.reloadMaxScore();
					this.goToScene(STATE.LEVELS);
				}
			}
			else
			{
				
				this.goToScene(STATE.POWER_SELECTION);
			}
			
			Globals.b_replay_3p = false;
			
		} else
		{
			this.goToScene(STATE.MENU);
		}
	}
	
	/// <summary>
	/// Credits the reported video reward only on success, then saves and refreshes the coin label.
	/// </summary>
	public virtual void OnV4VCResult(bool success, string name, int amount)
	{	
		if (success)
		{
			mobileIntegration.trackEvent("coins","income","adcolony",amount);
			Globals.coins += amount;
			Globals.saveData();
			updateCoinsGUI();
		}
		
	}
	
	/// <summary>
	/// Credits offer-wall points as they arrive, with no success check, then saves and refreshes
	/// the coin label.
	/// </summary>
	public virtual void TapjoyPointsAwarded(int points)
	{
		mobileIntegration.trackEvent("coins","income","tapjoy",points);
       	Globals.coins += points;
		Globals.saveData();
		updateCoinsGUI();
	}
	
	/// <summary>
	/// Runs once Facebook is initialised. With stored credentials and a cached profile JSON, it
	/// either preloads (not logged in) or reuses the cached profile and reloads data (logged in).
	/// stopLoading clamps refreshcount at 0, so calling it on the already-initiated path, where no
	/// loading() ran, leaves the counter at 0.
	/// </summary>
	private void InitCallback()
	{
		facebook.initiated = true;
		
		string fbcreds = PlayerPrefs.GetString("facebook_credentials", string.Empty);
		if (fbcreds != string.Empty)
		{
			string fb_me_json = PlayerPrefs.GetString("FacebookMe",string.Empty);
			if (fb_me_json != string.Empty)
			{
				if (!FB.IsLoggedIn)
				{
					facebook.preload();	
				}
				else
				{
					facebook.CallbackFacebookMe(fb_me_json);
					facebook.LoadAndPreloadFacebookData(false);
				}
				
				
			}
		}
		stopLoading();
		
		
		// Logged in: hide the login buttons and show ranking, achievements and invite. Otherwise
		// the reverse.
		if (facebook.loged)
		{
			
			
			scoregui.FindElement("gplus_login").visible = false;
			menugui.FindElement("gplus_login").visible = false;
			
			menugui.FindElement("rankingbut_android").visible = true;
			menugui.FindElement("logrosbut_android").visible = true;
			//icon
			menugui.FindElement("ranking_icon_android").visible = true;
			menugui.FindElement("logros_icon_android").visible = true;
			
			menugui.FindElement("invite_button").visible = true;
			menugui.FindElement("invite_icon").visible = true;
		}
		else
		{
			
			scoregui.FindElement("gplus_login").visible = true;
			menugui.FindElement("gplus_login").visible = true;
			
			menugui.FindElement("rankingbut_android").visible = false;
			menugui.FindElement("logrosbut_android").visible = false;
			//icon
			menugui.FindElement("ranking_icon_android").visible = false;
			menugui.FindElement("logros_icon_android").visible = false;
			
			menugui.FindElement("invite_button").visible = false;
			menugui.FindElement("invite_icon").visible = false;
		}
		
		// Also updates the achievements badge on the current screen.
		getNumLogrosUnpaid();
		
	}
	
	/// <summary>
	/// Callback for facebook.LoadFromCloud. The labels are refreshed only when decodeAppState
	/// returns true for the received data.
	/// </summary>
	void loadCloudSaveGames(string data, bool conflict)
	{
		if (Globals.decodeAppState(data, conflict))
		{
			this.updateCoinsGUI();
			this.updatePowersGUI();
			this.updateStoreGUI();	
		}
	}
	
	/// <summary>
	/// Keeps the first space-separated word, cut to 23 characters: "Firstname Lastname" gives
	/// "Firstname". An empty name gives an empty string, and a null name throws.
	/// </summary>
	public static string truncateUserName(string username)
	{
		string[] name_array = username.Split(" ".ToCharArray());
		return name_array[0].Substring(0, Mathf.Min(23, name_array[0].Length));
	}
	
	/// <summary>
	/// Sends the four product ids to the native layer as a JSON array string. The reply is parsed
	/// as a JSON object from id to price text, and only the three coin packs get a price label. A
	/// null or empty reply leaves the labels as they were.
	/// </summary>
	public void retrieveInAppPrices() 
	{
		string skuList = "[\"" + mobileIntegration.INAPP_COINS1 + "\",\"" + mobileIntegration.INAPP_COINS2 + "\",\"" 
			+ mobileIntegration.INAPP_COINS3 + "\",\"" + mobileIntegration.INAPP_EXTRATIME + "\"]";
		string itemTypeList = "[]"; // [consumable, subscription] consumable by definition
		
		string result = mobileIntegration.initInapps(skuList, itemTypeList);
		
		if (result != null && result != string.Empty)
		{	
			Hashtable jsonObj = (Hashtable)JSONParse.JSONParse(result);
			
			if (jsonObj.Contains(mobileIntegration.INAPP_COINS1))
				store.FindElement("infobut1").text = "(" + jsonObj[mobileIntegration.INAPP_COINS1] + ")";
			
			if (jsonObj.Contains(mobileIntegration.INAPP_COINS2))
				store.FindElement("infobut2").text = "(" + jsonObj[mobileIntegration.INAPP_COINS2] + ")";
			
			if (jsonObj.Contains(mobileIntegration.INAPP_COINS3))
				store.FindElement("infobut3").text = "(" + jsonObj[mobileIntegration.INAPP_COINS3] + ")";
		}
	}
	
	public void goToFacebook()
	{
		Application.OpenURL("https://www.facebook.com/melrotia");
	}
	
	public void goToTwitter()
	{
		Application.OpenURL("https://twitter.com/melrotia");
	}
	
	public void goToAppStore()
	{
		Application.OpenURL(mobileIntegration.APP_STORE_URL);
	}
	
	/// <summary>
	/// Starts the asynchronous profile-picture fetch. Both flags are set immediately, and
	/// userImageCallback clears user_image_loading when the texture arrives.
	/// </summary>
	public virtual void loadUserImage()
	{
		facebook.fetchImageGame (facebook.profile.picture, delegate(Texture2D img) {
			userImageCallback(img);	
		});
		user_image_loading = true;
		user_image_loaded = true;
	}
	
	/// <summary>
	/// Scales the header picture to 64 pixels on each axis: a 128x128 texture gets percentWidth
	/// 0.5.
	/// </summary>
	public virtual void userImageCallback(Texture2D img)
	{
		DefaultGUI.GUIObject user_image = header.FindElement("user");
		user_image.setTexture(img);
		user_image.percentWidth = 64f / user_image.tex.width;
		user_image.percentHeight = 64f / user_image.tex.height;
		
		user_image_loading = false;
	}
	
	/// <summary>
	/// s is "Panel!element" and index is the row of a list element. If alerta is null, nothing is
	/// handled. While the alert is open, only GUIAlerta buttons act.
	/// </summary>
	public virtual void menButtonClicked(string s, int index)
	{

		// "!"[0] is the character '!'. A name without it leaves s_array with one element, and
		// reading s_array[1] throws.
		string[] s_array = s.Split("!"[0]);
		string parent_name = s_array[0];
		string var = s_array[1]; 
		
	    if (alerta != null)
	    {
			if(!alerta.enabled)
			{
				if(parent_name == "GUIHeader")
				{
					if (var == "user")
					{
						changeFacebookLogin();
					}
				}
				
				else if (parent_name == "GUIMain")
				{
					if(var == "rankingbut" || var == "rankingbut_android")
						this.goToScene(STATE.TOP);
					else if(var == "logrosbut_android")
						this.goToScene(STATE.LOGROS);
					else if(var == "powerupbut")
					{
						Globals.game_mode = GAMEMODE.THREE_POINTER;
						this.goToScene(STATE.GAME);
					}
					else if(var == "frenzybut")
					{
						// Normal mode reloads the max score for that mode before choosing
						// power-ups.
						Globals.game_mode = GAMEMODE.NORMAL;
						Globals.reloadMaxScore();
						this.goToScene(STATE.POWER_SELECTION);	
					}
					else if (var == "playbut")
					{
						Globals.game_mode = GAMEMODE.LEVELS;
						Globals.reloadMaxScore();
						this.goToScene(STATE.LEVELS);
					}
					
					else if(var == "facebook")
						goToFacebook();
					else if(var == "twitter")
						goToTwitter();
					else if (var == "request_button")
						goToScene(STATE.REQUESTS);
					else if (var == "gplus_login")
						changeFacebookLogin();
					else if (var == "invite_button")
						inviteNewFriends();
				}
				else if(parent_name == "GUIPowerSelection")
				{
					// Button names map to power constants the same way as the arrays filled in
					// Awake.
					PowerUp p = null;
					
					if(var == "backbut")
						this.goToScene(STATE.MENU);
					else if(var == "btn1")
					{
						p = Globals.getPower(Globals.BONUS);
						this.processPowerButtonPressed(p);
					}
					else if(var == "btn2")
					{
						p = Globals.getPower(Globals.EXTRA);
						this.processPowerButtonPressed(p);
					}
					else if(var == "btn3")
					{
						p = Globals.getPower(Globals.FREE_THROW);
						this.processPowerButtonPressed(p);
					}
					else if(var == "btn4")
					{
						p = Globals.getPower(Globals.PRECISION);
						this.processPowerButtonPressed(p);
					}
					else if(var == "btn5")
					{
						p = Globals.getPower(Globals.BULLET_TIME);
						this.processPowerButtonPressed(p);
					}
					else if(var == "btn6")
					{
						p = Globals.getPower(Globals.RAMPAGE);
						this.processPowerButtonPressed(p);
					}
					else if(var == "playbut")
					{
						this.goToScene(STATE.GAME);
					}
					else if(var == "storeBut")
					{
						this.goToScene(STATE.BUY_COINS);
					}
					
				}
				else if(parent_name == "GUIStore")
				{
					if(var == "backbut")
					{
						// Returns to whichever screen opened the store.
						this.goToScene(lastState);
					}
					else if(var == "but1")
					{
	        			// Purchases complete asynchronously. Update's once-a-second poll picks up
	        			// the result and calls purchaseComplete, purchaseCancelled or
	        			// purchaseFailed.
	        			mobileIntegration.startPurchaseInApp( mobileIntegration.INAPP_COINS1 );
						
					}
					else if(var == "but2")
					{
	        			mobileIntegration.startPurchaseInApp( mobileIntegration.INAPP_COINS2 );
					}
					else if(var == "but3")
					{
	        			mobileIntegration.startPurchaseInApp( mobileIntegration.INAPP_COINS3 );
						
					}
					else if(var == "but4")
					{	
						// The 100 coins are granted and saved before the store page opens. The
						// flag and the disabled button make the reward one-time, and
						// updateStoreGUI disables it again on later loads.
						mobileIntegration.trackEvent("coins","income","rate_app",100);
						Globals.coins += 100;
						Globals.saveData();
						
						goToAppStore();
						
						updateCoinsGUI();
						Globals.setAppRated();
						store.FindElement("but4").enabled = false;
					}
					else if(var == "but5")
					{	
						mobileIntegration.trackEvent("coins","income","follow_twitter",100);
						Globals.coins += 100;
						Globals.saveData();
						
						goToTwitter();
						
						updateCoinsGUI();
						Globals.setTwitterFollow();
						store.FindElement("but5").enabled = false;
						
					}
					else if(var == "but6")
					{
						mobileIntegration.trackEvent("coins","income","like_facebook",100);
						Globals.coins += 100;
						Globals.saveData();
						
						goToFacebook();
						
						updateCoinsGUI();
						Globals.setFBLiked();
						store.FindElement("but6").enabled = false;
						
					}
					else if(var == "but7")
					{
						// With no video ready, an information alert is shown. A finished video is
						// credited through OnV4VCResult.
						if (AdColony.IsV4VCAvailable())
						{
							AdColony.ShowV4VC(false);
						}
						else
						{
							createInformation("VideoAd", "The video is not ready yet, try again later.", "OK", 0);
						}
					}
					else if(var == "but8")
					{
						TapjoyPlugin.ShowOffers();
					}
				}
				else if(parent_name == "GUIScore")
				{
					if(var == "backbut")
					{
						// The interstitial is skipped when CrossPromo.num_loads_main_menu is 1.
						if (CrossPromo.num_loads_main_menu != 1)
							mobileIntegration.showInterstitial();
						
						// Reloading the scene with b_replay false makes Start open the main menu.
						Application.LoadLevel(0);
					}
					else if(var == "replaybut")
					{
						// Records which mode to replay. Start reads these flags after the reload.
						Globals.b_replay = true;
						Globals.b_replay_3p = false;
						Globals.b_replay_levels = false;
						if(Globals.game_mode == GAMEMODE.THREE_POINTER)
							Globals.b_replay_3p = true;
						else if (Globals.game_mode == GAMEMODE.LEVELS || Globals.game_mode == GAMEMODE.COIN_RAMPAGE)
							Globals.b_replay_levels = true;
						
						if (CrossPromo.num_loads_main_menu != 1)
							mobileIntegration.showInterstitial();
						
						Application.LoadLevel(0);
					}
					else if(var == "rankbut")
					{
						if (CrossPromo.num_loads_main_menu != 1)	
							mobileIntegration.showInterstitial();
						this.goToScene(STATE.TOP);
					}
					else if(var == "logrobut")
					{
						if (CrossPromo.num_loads_main_menu != 1)		
							mobileIntegration.showInterstitial();
						
						this.goToScene(STATE.LOGROS);
					}
					else if(var == "gplus_login")
					{
						changeFacebookLogin();
					}
					else if (var == "share_button")
					{
						if (Globals.new_record)
							mobileIntegration.shareIntent("I've just got a new record!", "My new record in Swipe Basketball is " + DefaultGUI.formatNumber(Globals.last_points.ToString()) + " points! Can you beat me? http://goo.gl/y7BzSy");
						else
							mobileIntegration.shareIntent("I've just got a new great score!", "My new score in Swipe Basketball is " + DefaultGUI.formatNumber(Globals.last_points.ToString()) + " points! Can you beat me? http://goo.gl/y7BzSy");
					}
				}
				else if(parent_name == "GUIGame")
				{
					if(var == "pause")
					{
						OnApplicationPause();
					}
				}
				else if (parent_name == "GUIPause")
				{
					if(var == "resumebut")
					{
						// Undoes OnApplicationPause: restores the saved time scale, shows the game
						// panel and re-enables the net.
						Time.timeScale = this.last_time_scale;
						if (this.gamegui != null)
							this.gamegui.enabled = true;
						if (this.pausegui != null)
							this.pausegui.enabled = false;
						xarxa.enabled = true;
						Globals.state = STATE.GAME;
					}
					else if(var == "exitbut")
					{
						Time.timeScale = 1;
						
						Application.LoadLevel(0);
					}
				}
				else if (parent_name == "GUIExtraTime")
				{
					if(var == "yesbut")
					{	
						// Marks the basket as waiting, which stops OnApplicationPause from pausing
						// until a purchase result clears it.
						basket_script.waitforanswer = true;
						
						mobileIntegration.startPurchaseInApp(mobileIntegration.INAPP_EXTRATIME);
					}
				}
				else if (parent_name == "GUILogros")
				{
					if(var == "playbut")
					{
						// Application.LoadLevel takes effect at the end of the frame, so b_replay
						// set after it is still seen by the reloaded Start.
						Application.LoadLevel(0);
						Globals.b_replay = true;
					}
					else if(var == "storeBut")
					{
						this.goToScene(STATE.BUY_COINS);
					}
					else if(var == "backbut")
					{
						Application.LoadLevel(0);
					}
					else if (var == "btn1")
					{
						// The cell's payload holds the achievement id (set in loadLogros). Points
						// are added only if the achievement is unpaid, and the row's button is
						// disabled either way.
						DefaultGUI.GUIObjectData data_array = this.logrosgui.FindElement ("btn1").array_data [index];

						FBlogro logro = FacebookIntegration.achievements [data_array.payload];
						print (logro.paid);
						if (!logro.paid)
						{
							logro.pay();
							
							mobileIntegration.trackEvent("coins", "income", "achievement " + logro.title,logro.points);
							Globals.coins += logro.points;
							Globals.saveData();
						}
						
						data_array.enabled = false;
					}
				}
				else if (parent_name == "GUITop")
				{
					if(var == "playbut")
					{
						Application.LoadLevel(0);
						Globals.b_replay = true;
					}
					else if(var == "storeBut")
					{
						this.goToScene(STATE.BUY_COINS);
					}
					else if(var == "backbut")
					{
						Application.LoadLevel(0);
					}
					else if(var == "otherbut")
					{
						this.goToScene(STATE.TOPGLOBAL);
					}
				}
				else if (parent_name == "GUITopGlobal")
				{
					if(var == "prevbut")
					{
						// loadGlobalScores fetches the new page. The refreshed list reaches
						// loadGlobalScores here through reloadGUIGlobalScores, which also hides
						// "prev" on page 0 or below.
						FacebookIntegration.globalScoresPage--;
						facebook.loadGlobalScores();
					}
					else if (var == "nextbut")
					{
						FacebookIntegration.globalScoresPage++;
						facebook.loadGlobalScores();
					}
					else if(var == "backbut")
					{
						Application.LoadLevel(0);
					}
					else if(var == "butfriends")
					{
						this.goToScene(STATE.TOP);
					}
				}
				else if (parent_name == "GUIRequests")
				{
					if(var == "storeBut")
					{
					}
					else if (var == "countFriends")
					{
						showInvitedFriends();
					}
					else if(var == "backbut")
					{
						this.goToScene(STATE.MENU);
					}
					else if (var == "btn1")
					{
						
						// index matches FacebookIntegration.requests because loadRequests built
						// the rows in array order. Handling depends on the type: "request" replies
						// with a confirmation, "gift" credits 10 coins once deleted, and "invite"
						// confirms an invited friend once deleted.
						FBrequest request = FacebookIntegration.requests [index];
						
						string from_id = request.from_id.ToString();
						string from_name = request.from_name.ToString();
						
						
						if (request.type == "request")
						{
							
							string title = "Confirmation!";
							string body = "I have started playing Swipe Basketball!";
							
							facebook.invitationHandshake(request.from_id, title, body, request.id, null);
						}
						else if (request.type == "gift" )
						{
							facebook.deleteRequest(request.id, delegate() {
								mobileIntegration.trackEvent("coins", "income", "facebook_gift",10);
								Globals.coins += 10;
								Globals.saveData();
							});
						}
						else if (request.type == "invite")
						{
							facebook.deleteRequest(request.id, delegate() {
								// cont stays true, so the count goes up exactly when isok is still
								// true. isok turns false only if a matching friend was already
								// confirmed. A sender not in the invited list still counts.
								// Example: invitedFriends 1 becomes 2, and the alert reads "1
								// friends missing".
								bool cont = true;
								bool isok = true;
								if (Globals.invFriendsArr.Count > 0)
								{
									for (int i = 0; i < Globals.invFriendsArr.Count; i++)
									{
										if (Globals.invFriendsArr[i].id.ToString() == from_id)
										{
											if (Globals.invFriendsArr[i].confirmed == "0")
												Globals.invFriendsArr[i].confirmed = "1";
											else
											{
												createInformation("FOUND", "You already confirmed " + from_name + string.Empty, "OK", 0); 
												isok = false;
											}
											
										}
									}
								}
								
								if (isok == cont)
								{
									Globals.invitedFriends++;
									Globals.saveData();
									if (Globals.invitedFriends < 3)
										createInformation("ADDED " + from_name, (3 - Globals.invitedFriends) + " friends missing for a big reward!", "OK", 0);
									else
										createInformation("ADDED " + from_name, "Three friends invited! Claim your reward!", "OK", 0);
								}
								
								updateFriendsCount();	
								
							});
						}
						
						// The row is removed from all four parallel lists and from the array, so
						// later row indexes still match requests entries.
						this.requestgui.FindElement("bgbox1").array_data.RemoveAt(index);
						this.requestgui.FindElement("btn1").array_data.RemoveAt(index);
						this.requestgui.FindElement("info1").array_data.RemoveAt(index);
						this.requestgui.FindElement("icon1").array_data.RemoveAt(index);
						
						FacebookIntegration.requests = (FBrequest[]) RemoveAt(FacebookIntegration.requests, index);
						facebook.LoadAndPreloadFacebookData(false);
					}
				}
				else if (parent_name == "GUIFriendsGift")
				{
					if (var == "btnclose")
					{
						friendsgui.enabled = false;
					}
					else if (var == "btn1" || var == "btnicon")
					{
						inviteNewFriends();
					}
					else if (var == "claim")
					{
						// With three or more confirmed invites, every friend marked "1" becomes
						// "2" (claimed), 1000 coins are added and the counter restarts at 0.
						if (Globals.invitedFriends >= 3)
						{
						
							for (int i=0; i < Globals.invFriendsArr.Count; i++)
							{
								if (Globals.invFriendsArr[i].confirmed == "1")
								{
									Globals.invFriendsArr[i].confirmed = "2";
								}	
							}
							
							Globals.coins += 1000;
							Globals.invitedFriends = 0;
							Globals.saveData();
						}
						
						showInvitedFriends();
					}
				}
				else if (parent_name == "GUILevels")
				{
					if(var == "backbut")
					{
						// Back closes an open level popup first, and only a second press leaves
						// the screen.
						if (levels.FindElement("popupbg").visible)
							hideLevelPopup();
						else
							this.goToScene(STATE.MENU);
					}
					else if (var == "levelbutton")
					{
						// index is the clicked level. It is stored before showLevelPopup reads it.
						Levels.current_level = index;
						Globals.reloadMaxScore();
						showLevelPopup();
					}
					else if (var == "playbut")
					{
						this.goToScene(STATE.POWER_SELECTION);
					}
				}
			}
			
			// Alert buttons close the alert and record the time, then dispatch by the selected_id
			// set by whoever opened it.
			if(parent_name == "GUIAlerta")
			{
				if(var == "butno")
				{
					this.alerta.enabled = false;
					alerta_close_time = Time.realtimeSinceStartup;
					onPressedNo(selected_id);
				}
				else if(var == "butok")
				{
					this.alerta.enabled = false;
					alerta_close_time = Time.realtimeSinceStartup;
					onPressedOk(selected_id);
				}
				else if(var == "butyes")
				{
					this.alerta.enabled = false;
					alerta_close_time = Time.realtimeSinceStartup;
					onPressedYes(selected_id);
				}
			}	
		}
	}

	/// <summary>
	/// Removes thousands separators before parsing: "1,234" and "1.234" both become "1234". A
	/// decimal such as "12.5" would become "125".
	/// </summary>
	public static string cleanNumber(string n)
	{
		n = n.Replace(".","");
		n = n.Replace(",","");
		return n;
	}
	
	/// <summary>
	/// Finds the smallest friend score strictly above the given score and shows that friend as the
	/// next target. Example: friends 500, 800 and 1200 with score 700 give nextMax 800, and once
	/// the score reaches 800 the next call picks 1200. Lower scores than nextMax return early, and
	/// three-pointer mode is skipped.
	/// </summary>
	public virtual void setNextScorer(int score)
	{
		
		if (Globals.game_mode == GAMEMODE.THREE_POINTER)
			return;
		
		if (score < nextMax)
			return;
		
	  	nextMax = score;
	   
		if (FacebookIntegration.scores == null || FacebookIntegration.scores.Length <= 0)
	      return;
		
		int ind_max = -1;
		// Upper sentinel. A friend score of 999999999 or more is never chosen.
		int last_max = 999999999;
		
		for (int i = 0; i < FacebookIntegration.scores.Length; i++)
		{
			FBprofile friend = FacebookIntegration.scores[i];
			if (friend == null || friend.score == null)
				continue;
				
			// Scores arrive as formatted strings, so separators are removed before parsing.
			int friend_score = UnityBuiltins.parseInt(cleanNumber(friend.score));
			
			if (nextMax < friend_score && last_max > friend_score)
			{
				ind_max = i;
				last_max = friend_score;
			}
			
		}
		
		
		// No friend above the score: the target is reset to 0 and updateFriendGUI(-1) slides the
		// panel out.
		if (ind_max >= 0 && FacebookIntegration.scores[ind_max] != null)
		{
			FBprofile fbp = FacebookIntegration.scores[ind_max];
		    nextMax = last_max;
		    if (fbp.name != null)
				nextName = truncateUserName(fbp.name);
			else
				nextName = "Friend";
		    loadingImageLocation = fbp.picture;
			
				facebook.fetchImageGame (loadingImageLocation, delegate(Texture2D img) {
					loadImageFriendCallback(img);
				});
			
		    updateFriendGUI(ind_max);
		}
		else
			if (FacebookIntegration.scores.Length >= 1)
			{	
				
				nextMax = 0;
				nextName = string.Empty;
			    isLoadingImage = false;
			    updateFriendGUI(-1);
			}
	}
	
	/// <summary>
	/// Scales the friend's picture to 130 pixels on each axis.
	/// </summary>
	public virtual void loadImageFriendCallback(Texture2D img)
	{
	  friend_imagegui.setTexture(img);
	  
	  friend_imagegui.percentWidth = 130f / friend_imagegui.tex.width;
	  friend_imagegui.percentHeight = 130f / friend_imagegui.tex.height;
  	}
	
	/// <summary>
	/// Starts a Facebook login only when not already logged in. The profile refresh then arrives
	/// through FacebookIntegration.profileUpdated in Update.
	/// </summary>
	public virtual void changeFacebookLogin()
	{
		
		if (FB.IsLoggedIn)
			return;
		
		facebook.Login();
		
		
	}
	
	/// <summary>
	/// Secondary-click handler. Only the header's coin icon acts, opening the store, and not while
	/// the store is already shown or an alert is open.
	/// </summary>
	private void auxClicked(string s)
	{	
		string[] s_array = s.Split("!"[0]);
		string parent_name = s_array[0];
		string var = s_array[1];
		
		if(alerta != null)
	    {	
			if(!alerta.enabled)
			{
				if(Globals.state != STATE.BUY_COINS)
				{
					if(parent_name == "GUIHeader")
					{
						if(var == "gold")
						{
							this.goToScene(STATE.BUY_COINS);
							
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Called by the pause button and by goBack. It pauses only during GAME and not while an
	/// extra-time purchase is awaited. Time.timeScale is saved and set to 0, and the net is
	/// disabled.
	/// </summary>
	public virtual void OnApplicationPause()
	{
		if(Globals.state == STATE.GAME && !basket_script.waitforanswer)
		{
			xarxa.enabled = false;
			
			this.last_time_scale = Time.timeScale;
			
			Time.timeScale = 0;
			this.goToScene(STATE.PAUSE);
		}
	}
	
	/// <summary>
	/// Two-button dialog with both buttons enabled.
	/// </summary>
	private void createConfirmation(string title, string text, string yesText, string noText, int _id)
	{
		this.createConfirmation(title, text, yesText, noText, true, true, _id);
	}
	
	/// <summary>
	/// Shows Yes/No, hides OK and stores _id in selected_id so the alert handlers know which action
	/// the answer belongs to. isSelling is cleared so OK can't be taken as a sale.
	/// </summary>
	private void createConfirmation(string title, string text, string yesText, string noText, bool enabled_yes, bool enabled_no, int _id)
	{
		selected_id = _id;
		
		alerta.FindElement("box").text = title;
		alerta.FindElement("label").text = text;
		alerta.FindElement("butno").visible = true;
		alerta.FindElement("butyes").visible = true;
		alerta.FindElement("butno").enabled = true;
		alerta.FindElement("butyes").enabled = true;
		alerta.FindElement("butno").text = noText;
		alerta.FindElement("butyes").text = yesText;
		
		alerta.FindElement("butok").visible = false;
		alerta.enabled = true;
		
		isSelling = false;
	}
	
	/// <summary>
	/// Static, OK-only dialog. It disables the net until onPressedOk re-enables it, and it needs
	/// Awake to have set alerta_static and xarxa_static.
	/// </summary>
	public static void createInformation(string title, string text, string oktext, int _id)
	{
		selected_id = _id; 
		alerta_static.FindElement("box").text = title;
		alerta_static.FindElement("label").text = text;
		alerta_static.FindElement("butno").visible = false;
		alerta_static.FindElement("butyes").visible = false;
		
		alerta_static.FindElement("butok").text = oktext;
		alerta_static.FindElement("butok").visible = true;
		alerta_static.enabled = true;
		
		xarxa_static.enabled = false;
		
		isSelling = false;
	}
	
	/// <summary>
	/// Three-button dialog: Yes upgrades, No cancels and OK, labelled with sell_text, sells one
	/// level. Setting isSelling makes onPressedOk perform the sale.
	/// </summary>
	private void createBuySell(string title, string text, string yesText, string noText, string sell_text, int _id)
	{
		
		selected_id = _id; 
		alerta.FindElement("box").text = title;
		alerta.FindElement("label").text = text;
		alerta.FindElement("butno").visible = true;
		alerta.FindElement("butyes").visible = true;
		alerta.FindElement("butno").enabled = true;
		alerta.FindElement("butyes").enabled = true;
		alerta.FindElement("butno").text = noText;
		alerta.FindElement("butyes").text = yesText;
		alerta.FindElement("butok").visible = true;
		alerta.FindElement("butok").text = sell_text;
		alerta.enabled = true;
		
		isSelling = true;
	}
	
	//Id 0 = powerup à acheter, id 1 = powerup à upgrader
	public virtual void onPressedYes(int id)
	{
		// Unlock when affordable, otherwise open the store. Example: 500 coins and a 300 unlock
		// cost leave 200. The "ha_comprado" pref stops goToScene's "enough coins" hint.
		if (id == 0)
		{
			if (powerToUnlock != null)
			
				if (Globals.coins >= powerToUnlock.getUnlockCost() )
				{
					mobileIntegration.trackEvent("coins", "expense", "purchase powerup " + powerToUnlock.getName() + " " + powerToUnlock.getLevel(), powerToUnlock.getUnlockCost());
					Globals.coins -= powerToUnlock.getUnlockCost();
					powerToUnlock.unlock();
					Globals.saveData();
					
					if (Globals.checkChargedAchievement ())
					{
						mobileIntegration.sendAchievementGame(mobileIntegration.LOGRO_CHARGED);
					}

					PlayerPrefs.SetInt("ha_comprado",1);
					PlayerPrefs.Save();

				}
				else
				{
					this.goToScene(STATE.BUY_COINS);
				}
		}
		else if (id == 1)
		{
			// Level up only when affordable and below max. When coins are short, the store opens,
			// and at max level nothing happens.
			if (powerToLevelUp != null)
				if (Globals.coins >= powerToLevelUp.getLevelUpCost() && powerToLevelUp.getLevel() < powerToLevelUp.getMaxLevel() )
				{
					mobileIntegration.trackEvent("coins", "expense", "purchase powerup " + powerToLevelUp.getName() + " " + powerToLevelUp.getLevel(), powerToLevelUp.getLevelUpCost());
					Globals.coins -= powerToLevelUp.getLevelUpCost();
					powerToLevelUp.levelUp();
					Globals.saveData();
					
					if (Globals.checkSuperChargedAchievement ())
					{
						mobileIntegration.sendAchievementGame(mobileIntegration.LOGRO_SUPERCHARGED);
					}
					
					PlayerPrefs.SetInt("ha_comprado",1);
					PlayerPrefs.Save();
				}
			
				else if (Globals.coins < powerToLevelUp.getLevelUpCost() && powerToLevelUp.getLevel() < powerToLevelUp.getMaxLevel() )
				{
					this.goToScene(STATE.BUY_COINS);
				}
				
		}
		else if (id == 77)
		{
			string title = "Swipe gift!";
			string msg = "Here you have some coins!";
			
			facebook.sendHandshake(null,title,msg,null,null);
		}
		else if (id == 8) //video coins
		{
			this.goToScene(STATE.BUY_COINS);
		}
		
		
		// Every answer refreshes the power buttons and unlocks the scroll locked by
		// processPowerButtonPressed.
		this.updatePowersGUI();
		power_scroll_object.isScrollable = true;
	}
	
	/// <summary>
	/// Drops the pending power for the cancelled dialog and unlocks the scroll.
	/// </summary>
	public virtual void onPressedNo(int id)
	{	
		if (id == 0)
		{	
			powerToUnlock = null;
			
		}
		else if (id == 1)
		{
			powerToLevelUp = null;
		}
		
		power_scroll_object.isScrollable = true;
	}
	
	
	/// <summary>
	/// Re-enables the net and scroll closed by the dialog. Then -10 restores normal time, 78 starts
	/// a login, and any id of 0 or more during a buy/sell dialog sells one level: the current
	/// level's cost is refunded and the level drops by one.
	/// </summary>
	public virtual void onPressedOk(int id)
	{
		xarxa.enabled = true;
		power_scroll_object.isScrollable = true;
		
		if (id == -10)
			Time.timeScale = 1;
		else if (id == 78)
			changeFacebookLogin();
		else if (isSelling && id >=  0)
		{
			mobileIntegration.trackEvent("coins", "income", "sell powerup " + powerToLevelUp.getName() + " " + powerToLevelUp.getLevel(), powerToLevelUp.getCurrentLevelCost());
			Globals.coins += powerToLevelUp.getCurrentLevelCost();
			powerToLevelUp.levelDown();
			this.updatePowersGUI();
			
			Globals.saveData();
			
		}
	}
	
	/// <summary>
	/// Opens the dialog matching the power's level. Between 1 and max, the dialog offers a sale
	/// only when the current level has a nonzero cost. At max it shows information only, and at
	/// level 0 it offers an unlock. Both non-max cases lock the scroll until the dialog is
	/// answered.
	/// </summary>
	public virtual void processPowerButtonPressed(PowerUp p)
	{
		string info;
		
		if (p.getLevel() > 0)
		{
			this.powerToLevelUp = p;
			
			power_scroll_object.isScrollable = false;
			
			info = null;
			
			if (p.getLevel() < p.getMaxLevel() )
			{
				info = Globals.coins < p.getLevelUpCost() ? "" : "You have " + Globals.coins + " coins. Level up " + p.getName() + " for " + p.getLevelUpCost() + " coins?";
				
				if (p.getCurrentLevelCost() == 0)
					this.createConfirmation(p.getName(), getDescriptionForPower(p) + "\n\n", "UPGRADE", "CANCEL", 1);
				else
					this.createBuySell(p.getName(), getDescriptionForPower(p) + "\n\n", "UPGRADE", "CANCEL", "SELL", 1);
			}
			else if(p.getLevel() == p.getMaxLevel() )
			{
				info = "You have mastered " + p.getName() + ".";
				
				createInformation(p.getName(), getDescriptionForPower(p) + "\n\n" + info, "OK", 0);
			}	
		
		}
		else if (p.getLevel() == 0)
		{	
			
			this.powerToUnlock = p;
			
			power_scroll_object.isScrollable = false;
			
			info = Globals.coins < p.getUnlockCost() ? "" : "You have " + Globals.coins + " coins. Unlock for " + p.getUnlockCost() + "?";
			
				this.createConfirmation(p.getName(), getDescriptionForPower(p) + "\n\n", "UNLOCK", "CANCEL", 0);
			   
		}	
		
	}
	
	/// <summary>
	/// Opens the request dialog and reads the chosen recipient ids from the "to" array of the
	/// result JSON. A missing result or list ends the handling.
	/// </summary>
	public virtual void inviteNewFriends()
	{
		facebook.requestHandshakes("Check this!", "Come play Swipe Basketball with me", null, delegate (FBResult result) {
			Hashtable data = MyMiniJSON.jsonDecode(result.Text) as Hashtable;
			if (data == null)
				return;
			
			ArrayList tos = data["to"] as ArrayList;
			if (tos == null)
				return;
			
			for (int i = 0; i < tos.Count; i++)
			{
				// add ends true when the id is already in the invited list, so only new ids are
				// looked up.
				bool add = false;
				for (int j = 0; j < Globals.invFriendsArr.Count; j++)
				{
					if(Globals.invFriendsArr[j].id == tos[i].ToString())
						add = true;
				}
				
				if (!add)
					facebook.requestInfoById(tos[i].ToString(), delegate(FBResult res){
						
						// The lookup reply's friends.data[0] supplies id and name. The friend is
						// stored as "0" (pending), saved, and the friends panel is redrawn.
						Hashtable friends_data = MyMiniJSON.jsonDecode(res.Text) as Hashtable;
						Hashtable friends = friends_data["friends"] as Hashtable;
						ArrayList data_2 = friends["data"] as ArrayList;
						
						Hashtable friend_data = data_2[0] as Hashtable;
						string _id = friend_data["id"].ToString();
						string _name = truncateUserName(friend_data["name"].ToString());
						Globals.invFriendsArr.Add(FBprofile.FBinvitation(_id, _name, "0"));
						Globals.saveData(); 

						showInvitedFriends();
					});
			}
		
		});
	}
	
	/// <summary>
	/// Shows a countdown of five seconds from startingTime, rounded down: started at 10.2 and now
	/// 12.0 gives floor(3.2) = 3. Past five seconds the number goes negative.
	/// </summary>
	public virtual void extraTimeBehaviour(float startingTime, bool showOrHide)
	{
		if (showOrHide)
		{
			extratimegui.enabled = true;
			int temps = (int) Math.Floor(5 - (Time.realtimeSinceStartup - startingTime)); 
			DefaultGUI.GUIObject temps_object = extratimegui.FindElement("temps");
	
			temps_object.text = "" + temps + "";
		}
		else
			extratimegui.enabled = false;
	}
	
	/// <summary>
	/// Fills up to three slots. Confirmed ("1") friends come first, in list order and only when
	/// invitedFriends is above 0. Pending ("0") friends follow from the newest backwards, and
	/// claimed ("2") friends are skipped. At three or more invites, the counter is capped at 3 and
	/// the claim button is shown.
	/// </summary>
	public virtual void showInvitedFriends()
	{
		if (friendsFaces == null) 
			friendsFaces = new Hashtable();
		
		friendsgui.enabled = true;
		DefaultGUI.GUIObject box = friendsgui.FindElement("box");
		DefaultGUI.GUIObject btn1 = friendsgui.FindElement("btn1");
		DefaultGUI.GUIObject btnclose = friendsgui.FindElement("btnclose");
		DefaultGUI.GUIObject icon = friendsgui.FindElement("icon");
		DefaultGUI.GUIObject claim = friendsgui.FindElement("claim");
		DefaultGUI.GUIObject label = friendsgui.FindElement("label");
		DefaultGUI.GUIObject btnicon = friendsgui.FindElement("btnicon");
		
		claim.enabled = false;
		claim.visible = false;
		btnicon.array_data[0].visible = false;
		btnicon.array_data[1].visible = false;
		btnicon.array_data[2].visible = false;
		
		if (Globals.invitedFriends >= 3)
		{
			Globals.invitedFriends = 3;
			claim.enabled = true;
			claim.visible = true;
		}
		
		int cnt = 0;
		
		if (Globals.invFriendsArr.Count > 0)
		{
			if (Globals.invitedFriends > 0)
			{
				for (int i = 0; i < Globals.invFriendsArr.Count; i++)
				{
					
					if (cnt >= 3)
					{
						break;
					}
					
					if (Globals.invFriendsArr[i].confirmed == "1")
					{
						// The random "extra" parameter makes each URL distinct, so every slot gets
						// its own dictionary entry for the image callback to fill.
						string st_fb_img = Globals.invFriendsArr[i].picture + "&extra="+UnityEngine.Random.Range(100, 100000);
						friendsFaces[st_fb_img] = new DefaultGUI.GUIObjectData(true);
						facebook.fetchImageGame(st_fb_img, delegate(object t, object imageurl) {
						return	(friendsFaces[imageurl] as DefaultGUI.GUIObjectData).tex = (Texture2D) t;
						});
						
						
						DefaultGUI.GUIObjectData data = new DefaultGUI.GUIObjectData(true);
						data.text = Globals.invFriendsArr[i].name;
						data.tex = box.tex;
						
						box.array_data[cnt] = data;
						
						btn1.array_data[cnt].enabled = false;
						btn1.array_data[cnt].visible = false;
						label.array_data[cnt].text = "Friend invited!";
						// The icon cell is the same object the image callback fills, so the
						// picture appears once loaded.
						icon.array_data[cnt] = (DefaultGUI.GUIObjectData)friendsFaces[st_fb_img];
						
						cnt++;
					}
				}
			}
			
			
			
			
			for (int i = Globals.invFriendsArr.Count-1; i >= 0; i--)
			{
			
				if (cnt >= 3)
				{
					break;
				}
				
				if (Globals.invFriendsArr[i].confirmed == "0")
				{
					string st_fb_img = Globals.invFriendsArr[i].picture + "&extra="+UnityEngine.Random.Range(100, 100000);
					friendsFaces[st_fb_img] = new DefaultGUI.GUIObjectData(true);
					
					facebook.fetchImageGame(st_fb_img, delegate(object t, object imageurl2) {
						return (friendsFaces[imageurl2] as DefaultGUI.GUIObjectData).tex = (Texture2D) t;
					});
						
					
					DefaultGUI.GUIObjectData data = new DefaultGUI.GUIObjectData(true);
					data.text = Globals.invFriendsArr[i].name;
					// Pending friends use the pressed box texture and show the invite icon button.
					data.tex = box.tex_pressed;
					
					box.array_data[cnt] = data;
					btnicon.array_data[cnt].visible = true;
					btn1.array_data[cnt].text = "";
					label.array_data[cnt].text = "Confirmation Pending ...";
					icon.array_data[cnt] = (DefaultGUI.GUIObjectData)friendsFaces[st_fb_img];
					
					cnt++;
				}
			}
			
		}
		
		facebook.hasToShowInvitations = false;
	}
	
	/// <summary>
	/// Per-frame work, in this order: the delayed video offer, a queued score upload, the back key,
	/// the coin pulse, the coin label, a once-per-second purchase poll, reacting to a Facebook
	/// profile update, and updateAppState.
	/// </summary>
	public virtual void Update()
	{
		
		if (this.show_video_alert == true 
			&& Time.realtimeSinceStartup - this.show_video_alert_time > 2)
		{
		 	// The offer appears only if the player is still on the score screen two seconds later.
		 	// The flag is cleared either way.
		 	if (Globals.state == STATE.SCORE)
				createConfirmation("Get free coins!", "Do you want to watch a video to get free coins?", "YES", "NO", 8);
			
			show_video_alert = false;
		}
		
		if (upload_max_score && FB.IsLoggedIn)
		{
			
			// The flag and pref are set before sending, so the upload is tried once and never
			// repeated.
			upload_max_score = false;
			PlayerPrefs.SetInt("ScoreUploaded",1);
			PlayerPrefs.Save();
			facebook.sendScore(Globals.max_score, delegate() {
			});
			
			
		}
		
		// On Android the hardware back key arrives as KeyCode.Escape.
		if(UnityEngine.Input.GetKeyUp(KeyCode.Escape))
		{	
			goBack();
		}
		
			
		if (this.ct - this.last_scale_time >= gold_scale_pause_time)
	  	{
			b_gold_scale = true;
		}
		
		if (b_gold_scale)
		{
			
			if (gold_scale_growing)
			{
				
				gold_scale = gold_scale + gold_scale_speed * Time.deltaTime;
				
				if (gold_scale >= gold_scale_max)
				{
					gold_scale_growing = false;
					gold_scale = gold_scale_max;
				}
			}
			else
			{
				
				gold_scale = gold_scale - gold_scale_speed * Time.deltaTime;
				
				if (gold_scale <= gold_scale_min)
				{
					gold_scale_growing = true;
					gold_scale = gold_scale_min;
	
					b_gold_scale = false;
					last_scale_time = ct;
				}
				
			}
			
			
			coins_header.percentWidth = gold_scale;
			coins_header.percentHeight = gold_scale;
			coins_header.recalculate(header.findRectGUIObjectByName("head"));
		}
		
		updateCoinsGUI();
		
		this.ct += Time.deltaTime;
		
		
		
		
		
		// Runs when the whole second of real time changes: at 12.3 s after 11, it polls and stores
		// 12, and frames until 13.0 skip.
		if (Mathf.Floor(Time.realtimeSinceStartup) > previousTime)
		{
			previousTime = (int)Mathf.Floor(Time.realtimeSinceStartup);
			responseCode = mobileIntegration.getResponseState();
			skuCode = mobileIntegration.getSKU();
			
			switch (responseCode)
			{
				case STATE_PENDING:
					break;
				case STATE_COMPLETE_OK:
					// Acknowledging the message stops the same response from being handled on the
					// next poll.
					mobileIntegration.unityMessageRead();
					purchaseComplete(skuCode);
					break;
				case STATE_COMPLETE_CANCEL:
					mobileIntegration.unityMessageRead();
					purchaseCancelled(skuCode);
					break;
				case STATE_COMPLETE_FAIL:
					mobileIntegration.unityMessageRead();
					purchaseFailed(skuCode);
					break;
			}
			
			
		}
		
		// Set when a new Facebook profile is ready. It refreshes the name and picture, loads the
		// cloud save, may offer the gift dialog or the friends panel, and shows the logged-in
		// buttons.
		if (FacebookIntegration.profileUpdated)
		{
			header.FindElement("user").text = facebook.profile.name;
			loadUserImage();
		
		
			facebook.LoadFromCloud(loadCloudSaveGames);
			
			FacebookIntegration.profileUpdated = false;
			
			if(facebook.hasToShowSendGift)
			{	
				string gift_title = "Help your friends";
				string gift_msg = "Do you want to send some coins to your friends?";
				string gift_yes = "Yes!";
				string gift_no = "Nope";
				
				createConfirmation(gift_title,gift_msg,gift_yes,gift_no,true,true,77);
				
				facebook.hasToShowSendGift = false;
			}
			
			if (facebook.hasToShowInvitations)
			{
				showInvitedFriends();
			}
			
			
			
			if (facebook.loged)
			{
				scoregui.FindElement("gplus_login").visible = false;
				menugui.FindElement("gplus_login").visible = false;
				
				menugui.FindElement("rankingbut_android").visible = true;
				menugui.FindElement("logrosbut_android").visible = true;
				//icon
				menugui.FindElement("ranking_icon_android").visible = true;
				menugui.FindElement("logros_icon_android").visible = true;
				
				menugui.FindElement("invite_button").visible = true;
				menugui.FindElement("invite_icon").visible = true;
			}
			
		}
		
		updateAppState();
		
		
	}
	
	/// <summary>
	/// iTween update callback. It moves the background and recalculates the score and image against
	/// their parents so they follow.
	/// </summary>
	public virtual void onUpdateOffXFriend( float newValue)
	{
	  friend_bggui.offx = (int) newValue;
	  friend_bggui.recalculate(gamegui.findRectGUIObjectByName(friend_bggui.parent));
	  friend_scoregui.recalculate(gamegui.findRectGUIObjectByName(friend_scoregui.parent));
	  friend_imagegui.recalculate(gamegui.findRectGUIObjectByName(friend_imagegui.parent));
	}
	
	public virtual void onCompleteOffXOutFriend()
	{
	  b_friend = false;
	  b_transitioning = false;
	}
	
	public virtual void onCompleteOffXInFriend()
	{
	  b_friend = true;
	  b_transitioning = false;
	}
	
	/// <summary>
	/// Completion callback of the slide-out started by updateFriendGUI. It writes the new target's
	/// score and name, then slides the panel back in. Time.timeScale is ignored, so the slide still
	/// runs while the game is paused or slowed.
	/// </summary>
	public virtual void showFriendAndChangeData( int n)
	{
		
		b_friend = false;
		
		Texture2D img = null;
		
		
		friend_scoregui.text = DefaultGUI.formatNumber(string.Empty + nextMax);
		friend_bggui.text = nextName;
		if (img != null)
		{
			friend_imagegui.tex = img;
			friend_imagegui.percentWidth = friend_bggui.getRect().width * 0.98f/img.width;
			friend_imagegui.percentHeight = friend_imagegui.percentWidth;
		}
		Hashtable args = new Hashtable();
		args["from"] = -146;
		args["to"] = 11;
		
		args["easetype"] = iTween.EaseType.easeOutExpo;
		args["onupdatetarget"] = this.gameObject;
		args["ignoretimescale"] = true;
		
		args["onupdate"] = "onUpdateOffXFriend";
		args["time"] = 0.65f;
		args["oncompletetarget"] = this.gameObject;
		args["oncomplete"] = "onCompleteOffXInFriend";
		iTween.ValueTo(this.gameObject, args);
	}
	
	/// <summary>
	/// n = -1 slides the panel out if it is shown. If the panel is hidden, the new data is written
	/// and the panel slides in. If it is already shown, it slides out and showFriendAndChangeData
	/// brings it back with the new data. While a tween runs, a new request is dropped.
	/// </summary>
	public virtual void updateFriendGUI(int n)
	{
		if (n == -1)
		{
			if (b_friend && ! b_transitioning) 
			{
				b_transitioning = true;
				
				Hashtable args = new Hashtable();
				args["from"] = 11;
				args["to"] = -146;
				args["onupdatetarget"] = this.gameObject;
				args["onupdate"] = "onUpdateOffXFriend";
				args["time"] = 0.65f;
				args["easetype"] = iTween.EaseType.easeOutExpo;
				args["ignoretimescale"] = true;
				
				args["oncompletetarget"] = this.gameObject;
				args["oncomplete"] = "onCompleteOffXOutFriend";
			  	iTween.ValueTo(this.gameObject, args);
			}
		
		}
		else if (! b_friend) //nesun amic per defecte
		{
			Texture2D img = null;
			friend_scoregui.text = DefaultGUI.formatNumber(string.Empty + nextMax);
			friend_bggui.text = nextName;
			if (img != null)
			{
			  friend_imagegui.tex = img;
			  friend_imagegui.percentWidth = 130f / img.width;
			  friend_imagegui.percentHeight = 130f / img.height;
			}
			
			if (! b_transitioning)
			{
				b_transitioning = true;
				
				Hashtable args = new Hashtable();
				args["from"] = -146;
				args["to"] = 11;
				args["onupdatetarget"] = this.gameObject;
				args["onupdate"] = "onUpdateOffXFriend";
				args["time"] = 0.65f;
				args["easetype"] = iTween.EaseType.easeOutExpo;
				args["oncompletetarget"] = this.gameObject;
				args["ignoretimescale"] = true;
				args["oncomplete"] = "onCompleteOffXInFriend";
				
				
				iTween.ValueTo(this.gameObject, args);
			}
		}
		else
		{
			if (! b_transitioning)
			{
				b_transitioning = true;
				
				Hashtable args = new Hashtable();
				args["from"] = 11;
				args["to"] = -146;
				args["onupdatetarget"] = this.gameObject;
				args["onupdate"] = "onUpdateOffXFriend";
				args["time"] = 0.6f;
				args["easetype"] = iTween.EaseType.easeOutExpo;
				args["oncompletetarget"] = this.gameObject;
				args["oncompleteparams"] = n;
				args["ignoretimescale"] = true;
				args["oncomplete"] = "showFriendAndChangeData";
				
				iTween.ValueTo(this.gameObject, args);
			}
		}
		
		gamegui.Recalculate();
	}
	  
	  
	public virtual void OnGUI()
	{
	}
	
	/// <summary>
	/// Fills the three coin-pack price labels from the store's formatted prices and keeps a fixed
	/// fallback text when a product is missing.
	/// </summary>
	public virtual void productsRequestLoaded()
	{
		inApp.getProducts();
		
		
		inAppProduct coins1 = inApp.getProductForId(mobileIntegration.INAPP_COINS1);
		string infoCoins1 = null;
		if (coins1 != null)
			infoCoins1 = "(" + inApp.getProductForId(mobileIntegration.INAPP_COINS1).price_formatted + ")";
		else 
			infoCoins1 = "(0.89€)";
		
		store.FindElement("infobut1").text = infoCoins1;
		
		inAppProduct coins2 = inApp.getProductForId(mobileIntegration.INAPP_COINS2);
		string infoCoins2 = null;
		if (coins2 != null)
			infoCoins2 = "(" + inApp.getProductForId(mobileIntegration.INAPP_COINS2).price_formatted + ")";
		else 
			infoCoins2 = "(1.79€)";
		
		store.FindElement("infobut2").text = infoCoins2;
		
		inAppProduct coins3 = inApp.getProductForId(mobileIntegration.INAPP_COINS3);
		string infoCoins3 = null;
		if (coins3 != null)
			infoCoins3 = "(" + inApp.getProductForId(mobileIntegration.INAPP_COINS3).price_formatted + ")";
		else 
			infoCoins3 = "(2.69€)";
		
		store.FindElement("infobut3").text = infoCoins3;
	}
	
	/// <summary>
	/// Failure and cancellation both stop the basket from waiting for the extra-time answer.
	/// </summary>
	private void purchaseFailed(string name)
	{
		Debug.Log ("FAILED - NAME IS: " + name);
		basket_script.waitforanswer = false;
	}
	
	private void purchaseCancelled(string name)
	{
		Debug.Log ("CANCELED - NAME IS: " + name);
		basket_script.waitforanswer = false;
		
	}
	
	/// <summary>
	/// Coin packs add 2000, 5000 or 8000 coins and save. Extra time only flags the basket and ends
	/// its wait. An unknown id just refreshes the label.
	/// </summary>
	private void purchaseComplete(string name)
	{

		
		if (name == mobileIntegration.INAPP_COINS1)
		{
				mobileIntegration.trackEvent("coins", "income", "IAP 2000",2000);
		       	Globals.coins += 2000;
				Globals.saveData();
		}
		else if (name == mobileIntegration.INAPP_COINS2)
		{
			mobileIntegration.trackEvent("coins", "income", "IAP 5000",5000);
	       	Globals.coins += 5000;
			Globals.saveData();
		}
		else if (name == mobileIntegration.INAPP_COINS3)
		{
			mobileIntegration.trackEvent("coins", "income", "IAP 8000",8000);
	       	Globals.coins += 8000;
			Globals.saveData();
		}
		else if (name == mobileIntegration.INAPP_EXTRATIME)
		{
			basket_script.haspurchasedExtraTime = true;
			basket_script.waitforanswer = false;
		}
	
		updateCoinsGUI();

	}
	
	/// <summary>
	/// Builds the dialog text by power id. Each power has three forms: at level 0 it shows level 1,
	/// between 1 and max it shows current and next level, and at max it shows the current level. An
	/// unknown id gives " ". Each branch casts p to that power's class for the figures.
	/// </summary>
	public virtual string getDescriptionForPower( PowerUp p)
	{
		int id = p.getId();
		
		
		
		return id == Globals.BONUS ? "Increases your base score for a fixed time.\n\n" + ( p.getLevel() == 0 ? "Next level (" + 1 + ") : x" + ((PowerUpBonusScore)p).getScoreBaseIn(1) + " base score." : 
				( p.getLevel() !=  p.getMaxLevel() ? "Current level (" + p.getLevel() + ") : x" + ((PowerUpBonusScore)p).getScoreBaseIn(p.getLevel()) + " base score.\n" +
				"Next level (" + (p.getLevel()+1) + ") : x" + ((PowerUpBonusScore)p).getScoreBaseIn(1 + p.getLevel()) + " base score." :
				"Current level (" + p.getMaxLevel() + ") : x" + ((PowerUpBonusScore)p).getScoreBaseIn(p.getLevel()) + " base score."	) )
				: (id == Globals.FREE_THROW ? (p.getLevel() == 0 ? "Shoot from the free throw line.\n\n" + "Next level (1) : Free throw line for " + ((PowerUpFreeThrow)p).getDurationGUI(1) + " seconds." : 
				"Shoot from the free throw line for a fixed time.\n\n" + (p.getLevel() != p.getMaxLevel() ? "Current level (" + p.getLevel() + ") : +" + (((PowerUpFreeThrow)p).getDeltaDistance(p.getLevel()) / 80 * 100) + "% closer for " + ((PowerUpFreeThrow)p).getDurationGUI(p.getLevel()) + " seconds.\n" + 
				"Next level (" + (p.getLevel()+1) + ") : +" + (((PowerUpFreeThrow)p).getDeltaDistance(p.getLevel() + 1) / 80 * 100) + "% closer for " + ((PowerUpFreeThrow)p).getDurationGUI(p.getLevel() + 1) + " seconds." :
				"Current level (" + p.getMaxLevel() + ") : +" + (((PowerUpFreeThrow)p).getDeltaDistance(p.getMaxLevel()) / 80 * 100) + "% closer for " + ((PowerUpFreeThrow)p).getDurationGUI(p.getLevel()) + " seconds." ) )
				: (id == Globals.PRECISION ? "Increase your precision for a fixed time.\n\n" + (p.getLevel() == 0 ? "Next level (1) : +"+ ((PowerUpPrecision)p).getPercentAim(1)+"% aim." :
				(p.getLevel() != p.getMaxLevel() ? "Current level (" + p.getLevel() + ") : +"+ ((PowerUpPrecision)p).getPercentAim(p.getLevel()) + "% aim.\n" +
				"Next level (" + (p.getLevel()+1) + ") : +"  + ((PowerUpPrecision)p).getPercentAim(p.getLevel()+1) + "% aim." : 
				"Current level (" + p.getMaxLevel() + ") : +" + ((PowerUpPrecision)p).getPercentAim(p.getMaxLevel()) + "% aim." ) ) 
				: (id == Globals.EXTRA ? "Gives you extra time.\n\n" + (p.getLevel() == 0 ? "Next level (1) : +" + ((PowerUpExtraTime)p).getExtraTime(1) + " seconds." :
				(p.getLevel() != p.getMaxLevel() ? "Current level (" + p.getLevel() + ") : +" + ((PowerUpExtraTime)p).getExtraTime(p.getLevel()) + " seconds.\n" + 
				"Next level (" + (p.getLevel()+1) + ") : +" + ((PowerUpExtraTime)p).getExtraTime(p.getLevel()+1) + " seconds." :
				"Current level (" + p.getMaxLevel() + ") : +" + ((PowerUpExtraTime)p).getExtraTime(p.getMaxLevel()) + " seconds." ) )
				: (id == Globals.BULLET_TIME ? "Slows down time.\n\n" + (p.getLevel() == 0 ? "Next level (1) : " + ((PowerUpBulletTime)p).getBulletTimeScale(1) + "% slower for " + ((PowerUpBulletTime)p).getRealtimeDuration(1) + " seconds." : 
				(p.getLevel() != p.getMaxLevel() ? "Current level (" + p.getLevel() + ") : " + ((PowerUpBulletTime)p).getBulletTimeScale(p.getLevel()) + "% slower for " + ((PowerUpBulletTime)p).getRealtimeDuration(p.getLevel()) + " seconds.\n" + 
				"Next level (" + (p.getLevel()+1) + ") : " + ((PowerUpBulletTime)p).getBulletTimeScale(p.getLevel()+1) + "% slower for " + ((PowerUpBulletTime)p).getRealtimeDuration(p.getLevel()+1) + " seconds." :
				"Current level (" + p.getLevel() + ") : " + ((PowerUpBulletTime)p).getBulletTimeScale(p.getLevel()) + "% slower for " + ((PowerUpBulletTime)p).getRealtimeDuration(p.getLevel()) + " seconds." ) )
				: (id == Globals.RAMPAGE ? "You are on fire and score every basket you shoot.\n\n" + (p.getLevel() == 0 ? "Next level (1) : "+ ((PowerUpRampage)p).getDuration(1) + " seconds duration." : 
				(p.getLevel() != p.getMaxLevel() ? "Current level (" + p.getLevel() + ") : +" + ((PowerUpRampage)p).getDuration(p.getLevel()) + " seconds duration.\n" + 
				"Next level (" + (p.getLevel()+1) + ") : +" + ((PowerUpRampage)p).getDuration(p.getLevel()+1) + " seconds duration." :
				"Current level (" + p.getMaxLevel() + ") : +" + ((PowerUpRampage)p).getDuration(p.getLevel()) + " seconds duration." ) ) 
				: " " ) ) ) ) );
	}
	
	
	/// <summary>
	/// n is the power's 1-based position in Globals.powers and names the "bgbox", "icon" and "star"
	/// elements. Buttons and price labels are indexed by getId(), so both orders must match the
	/// panel layout. Texture 1 marks an owned power, texture 2 a locked one, and the star count
	/// equals the level.
	/// </summary>
	public virtual void updatePowersGUI()
	{
		int n = 1;
		foreach (PowerUp p in Globals.powers)
		{
			
			if ( p.getLevel() > 0 )
			{
				if (p.getLevel() < p.getMaxLevel() )
				{
					
          			power_price_labels[p.getId()].text_padding.top = 40;
					
					power_buttons[p.getId()].text_padding.top = -26;
					power_buttons[p.getId()].text = "LEVEL " + p.getLevel() +"\nUPGRADE";
					power_price_labels[p.getId()].text = DefaultGUI.formatNumber(string.Empty + p.getLevelUpCost()) + " COINS";
					
					power_price_labels[p.getId()].recalculate(powerselgui.findRectGUIObjectByName(power_price_labels[p.getId()].parent));
					power_buttons[p.getId()].recalculate(powerselgui.findRectGUIObjectByName(power_buttons[p.getId()].parent));
				}
				else
				{
					power_buttons[p.getId()].text_padding.top = 0;
					power_buttons[p.getId()].text = "MAX";
					power_price_labels[p.getId()].text = "";
					power_price_labels[p.getId()].recalculate(powerselgui.findRectGUIObjectByName(power_price_labels[p.getId()].parent));
					power_buttons[p.getId()].recalculate(powerselgui.findRectGUIObjectByName(power_buttons[p.getId()].parent));
				}
				
				powerselgui.FindElement("bgbox" + n).setTexture(1);
				powerselgui.FindElement("icon" + n).setTexture(1);
				
				powerselgui.FindElement("star" + n).array_num = p.getLevel();
				
	
			}
			else if (p.getLevel() == 0)
			{
				power_price_labels[p.getId()].text_padding.top = 20;
				
				power_buttons[p.getId()].text_padding.top = -26;
				power_buttons[p.getId()].text = "UNLOCK";
				power_price_labels[p.getId()].text = DefaultGUI.formatNumber(string.Empty + p.getUnlockCost()) + " COINS";
				
				power_price_labels[p.getId()].recalculate(powerselgui.findRectGUIObjectByName(power_price_labels[p.getId()].parent));
				power_buttons[p.getId()].recalculate(powerselgui.findRectGUIObjectByName(power_buttons[p.getId()].parent));
				
				powerselgui.FindElement("bgbox" + n).setTexture(2);
				powerselgui.FindElement("icon" + n).setTexture(2);
				
				powerselgui.FindElement("star" + n).array_num = 0;
				
			}
			
			
			
			n++;
		}
	}
	
	/// <summary>
	/// Rebuilds the level list from the "StarsLevel_n" prefs. A level is enabled when the level
	/// before it has at least one star, and the first is always enabled. Example: stars 2, 0, 0
	/// enable levels 1 and 2 and disable level 3.
	/// </summary>
	public virtual void createLevels()
	{
		DefaultGUI.GUIObject box_button = this.levels.FindElement("levelbutton");
      	DefaultGUI.GUIObject box_stars1 = this.levels.FindElement("levelstars1");
      	DefaultGUI.GUIObject box_stars2 = this.levels.FindElement("levelstars2");
      	DefaultGUI.GUIObject box_stars3 = this.levels.FindElement("levelstars3");
      	box_button.array_data.Clear();
      	box_stars1.array_data.Clear();
      	box_stars2.array_data.Clear();
      	box_stars3.array_data.Clear();
      	
		int length = Levels.levels.Length;
		int n;
      	int previous_stars = 3;
      	n = 0;
      	
		for (;n < length; ++n)
      	{
			DefaultGUI.GUIObjectData button_cell = new DefaultGUI.GUIObjectData(true);
        		button_cell.text = ((n + 1)).ToString();
        		if (previous_stars > 0)
        		{
          			button_cell.enabled = true;
        		}
        		else
        		{
         			button_cell.enabled = false;
        		}
        		
        		box_button.array_data.Add(button_cell);
        		
			  	int stars = PlayerPrefs.GetInt ("StarsLevel_" + n, 0);
			  	previous_stars = stars;
			  	DefaultGUI.GUIObjectData stars1_cell = new DefaultGUI.GUIObjectData(true);
        		if (stars < 1)
        		{
          			stars1_cell.visible = false;
        		}
        		box_stars1.array_data.Add(stars1_cell);

			  	DefaultGUI.GUIObjectData stars2_cell = new DefaultGUI.GUIObjectData(true);
        		if (stars < 2)
        		{
          			stars2_cell.visible = false;
        		}
        		box_stars2.array_data.Add(stars2_cell);

			  	DefaultGUI.GUIObjectData stars3_cell = new DefaultGUI.GUIObjectData(true);
        		if (stars < 3)
        		{
          			stars3_cell.visible = false;
        		}
   				box_stars3.array_data.Add(stars3_cell);
      }
   }
	
	/// <summary>
	/// Shows the chosen level's target points, time as mm:ss and ball count, where -1 reads
	/// "Unlimited". Best stars and score show only for a completed level. All level buttons are
	/// disabled under the popup, and hideLevelPopup restores them.
	/// </summary>
	public virtual void showLevelPopup()
	{
		levels.FindElement("popupbg").visible = true;
	    levels.FindElement("level_name").visible = true;
	    levels.FindElement("level_points").visible = true;
	    levels.FindElement("level_time").visible = true;
	    levels.FindElement("level_balls").visible = true;
	    levels.FindElement("playbut").visible = true;
	    levels.FindElement("points_label").visible = true;
	    levels.FindElement("time_label").visible = true;
	    levels.FindElement("balls_label").visible = true;
	    levels.FindElement("completestar").visible = true;
	    levels.FindElement("completepoints").visible = true;
	    levels.FindElement("powerups").visible = true;
		
		levels.FindElement("level_name").text = "Level " + (Levels.current_level + 1);
		levels.FindElement("level_points").text = "" + Levels.levels[Levels.current_level].points;
		int temps = Levels.levels[Levels.current_level].time;
		// Example: 95 seconds gives mins 1 and secs 35, shown as "01:35".
		int mins = (int)Mathf.Floor(Mathf.Ceil(temps)/60);
    	int secs = (int)(Mathf.Ceil(temps)%60);
	    levels.FindElement("time_label").text = "" + (mins >= 10 ? "" : "0") + mins + ":" + (secs >= 10 ? "" : "0") + secs;
		
		if (Levels.levels[Levels.current_level].balls == -1)
	      	levels.FindElement("balls_label").text = "Unlimited";
	   	else
	      	levels.FindElement("balls_label").text = "" + Levels.levels[Levels.current_level].balls + " balls";
		
		DefaultGUI.GUIObject box_label = levels.FindElement("levelbutton");
		
	    levels.FindElement("completestar").array_num = PlayerPrefs.GetInt ("StarsLevel_" + Levels.current_level, 0);
	    
	    if (levels.FindElement("completestar").array_num > 0)
	    	levels.FindElement("completepoints").text = DefaultGUI.formatNumber(string.Empty + Globals.getScoreLevel(Levels.current_level));
		else
			levels.FindElement("completepoints").visible = false;
		
		int length = Levels.levels.Length;
		int n;
		for (n = 0; n < length; ++n)
			box_label.array_data[n].enabled = false;

	}
	      
	      
	/// <summary>
	/// Logs the page view, refreshes offer-wall points, closes the alert unless going to SCORE,
	/// hides all panels and records the previous state before setting up the new one.
	/// </summary>
	public virtual void goToScene(STATE s)
	{
		
		
		mobileIntegration.trackPageView(s.ToString());
		
		
		TapjoyPlugin.GetTapPoints();
		
		if (s != STATE.SCORE)
			if(alerta != null)
				alerta.enabled = false;
		
		if (s != STATE.SCORE)
			if(alerta != null)
				alerta.enabled = false;
				
		gamegui.enabled = false;
   		header.enabled = false;
    	menugui.enabled = false;
    	powerselgui.enabled = false;
    	store.enabled = false;
    	scoregui.enabled = false;
		logrosgui.enabled = false;
		topgui.enabled = false;
		topglobalgui.enabled = false;
		requestgui.enabled = false;
		levels.enabled = false;
		pausegui.enabled = false;
		
		friendsgui.enabled = false;
		extratimegui.enabled = false;
		
		this.lastState = Globals.state;
		Globals.state = s;
		// Enables only powers with a level above 0, destroys leftover "Ball" objects, starts the
		// gameplay scripts and spawns the first ball.
		if (s == STATE.GAME)
		{
			foreach (PowerUp p in Globals.powers)
			{
				if (p.getLevel() > 0)
				{
					p.setEnabled (true);
				}
				else
				{
					p.setEnabled (false);
				}
			}
			foreach (GameObject ball in GameObject.FindGameObjectsWithTag("Ball"))
			{
				UnityEngine.Object.Destroy(ball);
			}
			
			
			if(this.cam_script != null)
				cam_script.startGame();
			
			if(this.basket_script != null)
				basket_script.startGame();
		
			if(this.plus != null)
				plus.startGame();
			
			
			GameObject obj_ball = UnityEngine.Object.Instantiate(ball_object, Vector3.zero, Quaternion.identity)  as GameObject;
			BasketballController _ball_script = obj_ball.GetComponent<BasketballController>();
				
			_ball_script.firstBall = true;
			
			gamegui.enabled = true;
		}
		else if (s == STATE.MENU)
		{
			
			foreach (GameObject ball in GameObject.FindGameObjectsWithTag("Ball"))
			{
				UnityEngine.Object.Destroy(ball);
			}
			
			if (num_logros_unpaid >= 1)
	  		{
				
	  			menugui.FindElement("logrosbut_android").featured = true;
	  		}
	       	else
			{
				
	         	menugui.FindElement("logrosbut_android").featured = false;
			}
			
			header.enabled = true;
			menugui.enabled = true;
		}
		else if (s == STATE.POWER_SELECTION)
		{
			DefaultGUI.GUIObject scrollbox = powerselgui.FindElement("scrollbox");
			
			scrollbox.scrollPositionY.y = -200f;
			
			// On the first power selection before any game, an introduction is shown. Later visits
			// say coins are enough for a new power until the first purchase sets "ha_comprado".
			if (Globals.games_played == 0 && first_time)
			{
				createInformation("POWERUPS", "These are the powerups you have enabled. You can purchase new powerups or upgrade the current ones to increase your power.", "OK" ,0);
				first_time = false;
			}
			else
			{
				int min_cost = Globals.getMinCost();
				if (Globals.coins >= min_cost) {
				
					int new_bougth = PlayerPrefs.GetInt("ha_comprado", 0);
					if (new_bougth == 0)
						createInformation("POWERUPS", "You have enough coins to unlock new powers!", "OK", 0);
				}
			}
			
			header.enabled = true;
			powerselgui.enabled = true;
		}
		else if (s == STATE.BUY_COINS)
		{
			header.enabled = true;
			store.enabled = true;
		}
		else if (s == STATE.SCORE)
		{
			scoregui.enabled = true;
			
			
			
			if (facebook.loged)
			{
				scoregui.FindElement("gplus_login").visible = false;
				facebook.LoadAndPreloadFacebookData(false);
			}
			
			
			
			foreach (GameObject ball in GameObject.FindGameObjectsWithTag("Ball"))
			{
				UnityEngine.Object.Destroy(ball);
			}
			
			if (num_logros_unpaid >= 1)
	  		{
				scoregui.FindElement("logrobut").featured = true;
	  		}
	       	else
			{
	        	scoregui.FindElement("logrobut").featured = false;
	        
			}
			scoregui.FindElement("replay_icon").visible = true;
			scoregui.FindElement("replaybut").text = "";
			
			if (Globals.game_mode == GAMEMODE.LEVELS && Levels.current_level_stars > 0 || Globals.game_mode == GAMEMODE.COIN_RAMPAGE)
			{
				scoregui.FindElement("replay_icon").visible = false;
				scoregui.FindElement("replaybut").text = ">";
			}
			
		// See show_video_alert_count: 0 plus an available video schedules the offer and resets the
		// count to 2. Otherwise the count goes down.
		if (show_video_alert_count == 0)
			{
				if (AdColony.IsV4VCAvailable())
				{
		
					show_video_alert = true;
					show_video_alert_time = Time.realtimeSinceStartup;
					
					show_video_alert_count = 2;
				}
			}
			else
			{
				show_video_alert_count--;
			}
		}
		else if (s == STATE.PAUSE)
		{
			pausegui.enabled = true;
		}
		else if (s == STATE.LOGROS)
		{
			// Screens that need Facebook data fall back to the menu. The information alert is
			// created after that goToScene call because goToScene closes the alert.
			if (FacebookIntegration.achievements.Count > 0)
			{
				loadLogros();
				
				
				header.enabled = true;
				logrosgui.enabled = true;
			}
			else
			{
				this.goToScene(STATE.MENU);
				createInformation("ACHIEVEMENTS", "You must be logged in to facebook to see the achievements", "OK" ,0);
			}
			
			
			
		}
		else if (s == STATE.TOP)
		{
			if (FacebookIntegration.scores != null)
			{
				loadScores();
				
				header.enabled = true;
				topgui.enabled = true;
			}
			else
			{
				this.goToScene(STATE.MENU);
				createInformation("TOP SCORES","You must be logged in to facebook to see the top scores", "OK", 0);
			}
		}
		else if (s == STATE.TOPGLOBAL)
		{
			if (FacebookIntegration.globalScores != null)
			{
				
				header.enabled = true;
				topglobalgui.enabled = true;
			}
			else
			{
				
				this.goToScene(STATE.MENU);
				createInformation("TOP SCORES","You must be logged in to facebook to see the top scores", "OK", 0);
			}
		}
		else if (s == STATE.REQUESTS)
		{
			if (facebook.loged)
			{

				loadRequests();
				
				header.enabled = true;
				requestgui.enabled = true;
			}
			else
			{
				this.goToScene(STATE.MENU);
				createInformation("FRIENDS","You must be logged in to facebook to see friends' interaction", "OK", 0);	
			}
		}
		else if (s == STATE.LEVELS)
		{
			hideLevelPopup();
			createLevels();
			
			levels.enabled = true;
			header.enabled = true;
		}
	}
	
	/// <summary>
	/// Hides the popup and enables level buttons with the same star rule as createLevels. It only
	/// enables buttons, so buttons disabled by createLevels stay disabled.
	/// </summary>
	public virtual void hideLevelPopup()
	{
		levels.FindElement("popupbg").visible = false;
		levels.FindElement("level_name").visible = false;
		levels.FindElement("level_points").visible = false;
		levels.FindElement("level_time").visible = false;
		levels.FindElement("level_balls").visible = false;
		levels.FindElement("playbut").visible = false;
		levels.FindElement("points_label").visible = false;
		levels.FindElement("time_label").visible = false;
		levels.FindElement("balls_label").visible = false;
		levels.FindElement("completestar").visible = false;
		levels.FindElement("completepoints").visible = false;
		levels.FindElement("powerups").visible = false;
		
		int n;
		DefaultGUI.GUIObject box_label = levels.FindElement("levelbutton");
      	int previous_stars = 3;
      	
      	for (n = 0; n < box_label.array_data.Count; ++n)
      	{
        	 if (previous_stars > 0)
        	{
				box_label.array_data[n].enabled = true;
        	}
        	previous_stars = PlayerPrefs.GetInt("StarsLevel_" + n, 0);
      	}
      	

	}
	
	/// <summary>
	/// Uses DefaultGUI.formatNumber on the coin count. Update calls this every frame.
	/// </summary>
	public virtual void updateCoinsGUI()
	{
		coins_guiobject.text = "Coins: " + DefaultGUI.formatNumber(string.Empty + Globals.coins);
	}
	
	/// <summary>
	/// Disables the one-time reward buttons already claimed, as recorded in Globals.
	/// </summary>
	public virtual void updateStoreGUI()
	{
		if (Globals.b_app_rated)
			store.FindElement("but4").enabled = false;
		if (Globals.b_twitter_follow)
			store.FindElement("but5").enabled =false;
		if (Globals.b_fb_liked)
			store.FindElement("but6").enabled =false;
	}
	
	public virtual void Main()
	{
	}

	/// <summary>
	/// Back key by state: the game pauses, the menu quits the app, power selection and score return
	/// to the menu, and the store returns to the previous screen. Other states, pause included,
	/// ignore it.
	/// </summary>
	public virtual void goBack()
	{
		STATE state = Globals.state;
		if (state == STATE.GAME)
		{
			OnApplicationPause();
		}
		else if (state== STATE.MENU)
		{
			mobileIntegration.trackStop();
			
			Application.Quit();
		}
		else if (state == STATE.POWER_SELECTION)
		{
			this.goToScene(STATE.MENU);
		}
		else if (state== STATE.BUY_COINS)
		{
			this.goToScene(lastState);
		}
		else if (state == STATE.SCORE)
		{
			this.goToScene(STATE.MENU);
		}
		else if (state == STATE.PAUSE)
		{
			
		}
	}
	
	/// <summary>
	/// Builds four parallel lists with one row per achievement. Achieved ones use the pressed box
	/// texture and show likes and comments. The points button carries the achievement id as payload
	/// and is disabled when paid or not achieved.
	/// </summary>
	public virtual void loadLogros()
	{
		int n = 1;
		DefaultGUI.GUIObject box_group = logrosgui.FindElement("bgbox1");
      	DefaultGUI.GUIObject box_points = logrosgui.FindElement("btn1");
      	DefaultGUI.GUIObject box_info = logrosgui.FindElement("info1");
      	DefaultGUI.GUIObject box_image = logrosgui.FindElement("icon1");
      	box_group.array_data.Clear();
      	box_points.array_data.Clear();
      	box_info.array_data.Clear();
      	box_image.array_data.Clear();
      	foreach (String s in FacebookIntegration.achievements.Keys)
      	{
        	FBlogro fBlogro = FacebookIntegration.achievements[s];
        	DefaultGUI.GUIObjectData group_cell = new DefaultGUI.GUIObjectData(true);
        	group_cell.text = fBlogro.title;
        	if (fBlogro.achieved())
        	{
          		group_cell.tex = box_group.tex_pressed;
        	}
        	box_group.array_data.Add(group_cell);
        	DefaultGUI.GUIObjectData points_cell = new DefaultGUI.GUIObjectData(true);
        	points_cell.text = fBlogro.points + string.Empty;
        	points_cell.payload = fBlogro.id  + string.Empty; 
        	if (fBlogro.checkAlreadyPaid() || !fBlogro.achieved())
        	{
          	points_cell.enabled =false;
        	}
        	
        	box_points.array_data.Add(points_cell);
        	DefaultGUI.GUIObjectData info_cell = new DefaultGUI.GUIObjectData(true);
        	info_cell.text = fBlogro.description;
        	if (fBlogro.achieved())
        	{
          		if (fBlogro.likes > 0)
          		{
            		info_cell.text = info_cell.text + ","  + fBlogro.likes + " likes";
          		}
          		if (fBlogro.comments > 0)
          		{
            		info_cell.text = info_cell.text + ","  + fBlogro.comments + " comments";
          		}
        	}
        	box_info.array_data.Add(info_cell);
        	DefaultGUI.GUIObjectData image_cell = new DefaultGUI.GUIObjectData(true);
        	image_cell.tex = fBlogro.image;
        	box_image.array_data.Add(image_cell);
        	++n;
      }
      DefaultGUI.GUIObject scrollbox = logrosgui.FindElement("scrollbox");
      // n starts at 1, so the height covers one row more than the count: five achievements give
      // six row offsets.
      scrollbox.scrollbox_height = box_group.array_offy * n;
	}
	
	/// <summary>
	/// Counts achievements that are achieved but unpaid, stores the count and features the
	/// achievements button on the menu or score screen. Other screens are left alone.
	/// </summary>
	public virtual int getNumLogrosUnpaid()
	{
		int result = 0;

		if (facebook != null && FacebookIntegration.achievements != null)
		{
			foreach (String id in FacebookIntegration.achievements.Keys)
					{
						FBlogro logro = FacebookIntegration.achievements[id];
						if (logro.achieved() && !logro.checkAlreadyPaid() )
						{
							result++;
						}
		  			}
		}
		
		num_logros_unpaid = result;
		
		if (Globals.state == STATE.MENU)
		{
			if (num_logros_unpaid >= 1)
	  		{
	  			menugui.FindElement("logrosbut_android").featured = true;
	  		}
	       	else
			{
	         	menugui.FindElement("logrosbut_android").featured = false;
			}
		}
		else if (Globals.state == STATE.SCORE)
		{
			if (num_logros_unpaid >= 1)
	  		{
	  			scoregui.FindElement("logrobut").featured = true;
	  		}
	       	else
			{
	         	scoregui.FindElement("logrobut").featured = false;
			}
		}
		
			
		return result;
	}
	
	/// <summary>
	/// Lists friends' scores with rank as position + 1. An icon cell is added only for friends with
	/// a picture, and its texture arrives later through friendsFaces.
	/// </summary>
	public virtual void loadScores()
	{
		if (friendsFaces == null) 
			friendsFaces = new Hashtable();
		
		DefaultGUI.GUIObject box_group = topgui.FindElement("bgbox1");
      	DefaultGUI.GUIObject box_rank = topgui.FindElement("btn1");
      	DefaultGUI.GUIObject box_score = topgui.FindElement("info1");
      	DefaultGUI.GUIObject box_image = topgui.FindElement("icon1");
		
      	box_group.array_data.Clear();
      	box_rank.array_data.Clear();
      	box_score.array_data.Clear();
      	box_image.array_data.Clear();
		
      	int n = 0;
      	for (;n < FacebookIntegration.scores.Length; ++n)
      	{
	          FBprofile fBprofile = FacebookIntegration.scores[n];
	          DefaultGUI.GUIObjectData group_cell = new DefaultGUI.GUIObjectData(true);
	          group_cell.text = fBprofile.name;
	          box_group.array_data.Add(group_cell);
	          DefaultGUI.GUIObjectData rank_cell = new DefaultGUI.GUIObjectData(true);
	          rank_cell.text = "" + (n + 1);
	          box_rank.array_data.Add(rank_cell);
	          DefaultGUI.GUIObjectData score_cell = new DefaultGUI.GUIObjectData(true);
	          score_cell.text = fBprofile.score;
	          box_score.array_data.Add(score_cell);
	  		
	          if (fBprofile.picture != null && fBprofile.picture != string.Empty)
	          {
				
				string st_fb_img = fBprofile.picture + "&extra="+UnityEngine.Random.Range(100, 100000);
				friendsFaces[st_fb_img] = new DefaultGUI.GUIObjectData(true);
				
	            box_image.array_data.Add((DefaultGUI.GUIObjectData)friendsFaces[st_fb_img]);
				
				facebook.fetchImageGame(st_fb_img, delegate(object t, object imageurl) {
					return (friendsFaces[imageurl] as DefaultGUI.GUIObjectData).tex = (Texture2D) t;
				});
	          }
	    }
      	
      	DefaultGUI.GUIObject scrollbox = topgui.FindElement("scrollbox");
      	  
      	scrollbox.scrollbox_height = box_group.array_offy * n;
	}
	
	/// <summary>
	/// Lists a page of global scores, skipping entries without an id. "Next" shows when the page
	/// has 10 or more entries, and "prev" when the page is above 0. The bottom row shows the
	/// player's own name, global rank and Globals.max_score.
	/// </summary>
	public virtual void loadGlobalScores()
	{
		if (friendsFaces == null) 
			friendsFaces = new Hashtable();
		
		DefaultGUI.GUIObject box_group = topglobalgui.FindElement("bgbox1");
      	DefaultGUI.GUIObject box_rank = topglobalgui.FindElement("btn1");
      	DefaultGUI.GUIObject box_score = topglobalgui.FindElement("info1");
      	DefaultGUI.GUIObject box_image = topglobalgui.FindElement("icon1");
		
      	box_group.array_data.Clear();
      	box_rank.array_data.Clear();
      	box_score.array_data.Clear();
      	box_image.array_data.Clear();
		
      	int n = 0;
      	for (;n < FacebookIntegration.globalScores.Length; ++n)
      	{
	          FBprofile fBprofile = FacebookIntegration.globalScores[n];
			  
			  if (fBprofile.id == null || fBprofile.id == string.Empty)
				continue;
			  
	          DefaultGUI.GUIObjectData group_cell = new DefaultGUI.GUIObjectData(true);
	          group_cell.text = fBprofile.name;
	          box_group.array_data.Add(group_cell);
	          DefaultGUI.GUIObjectData rank_cell = new DefaultGUI.GUIObjectData(true);
	          rank_cell.text = fBprofile.globalRank;
	          box_rank.array_data.Add(rank_cell);
	          DefaultGUI.GUIObjectData score_cell = new DefaultGUI.GUIObjectData(true);
	          score_cell.text = fBprofile.score;
	          box_score.array_data.Add(score_cell);
	  		
	          if (fBprofile.picture != null && fBprofile.picture != string.Empty)
	          {
				
				string st_fb_img = fBprofile.picture + "&extra="+UnityEngine.Random.Range(100, 100000);
				friendsFaces[st_fb_img] = new DefaultGUI.GUIObjectData(true);
				
	            box_image.array_data.Add((DefaultGUI.GUIObjectData)friendsFaces[st_fb_img]);
				
				facebook.fetchImageGame(st_fb_img, delegate(object t, object imageurl) {
					return (friendsFaces[imageurl] as DefaultGUI.GUIObjectData).tex = (Texture2D) t;
				});
	          }
	    }
      	
      	DefaultGUI.GUIObject scrollbox = topglobalgui.FindElement("scrollbox");
      	  
      	// n counts every entry, skipped ones included.
      	scrollbox.scrollbox_height = box_group.array_offy * n;
		  
		if (FacebookIntegration.globalScores.Length >= 10)
		{
			topglobalgui.FindElement("nextbut").visible = true;
		}
		else
		{
			topglobalgui.FindElement("nextbut").visible = false;
		}
		  
		if (FacebookIntegration.globalScoresPage <= 0)
		{
			topglobalgui.FindElement("prevbut").visible = false;
		}
		else
		{
			topglobalgui.FindElement("prevbut").visible = true;
		}
		  
		topglobalgui.FindElement("bgboxME").text = facebook.profile.name;
		topglobalgui.FindElement("btnME").text = facebook.profile.globalRank;
		topglobalgui.FindElement("infoME").text = DefaultGUI.formatNumber(Globals.max_score + string.Empty);
		
		  
		  
		if (facebook.profile.picture != null && facebook.profile.picture != string.Empty)
	    {
				
				string st_fb_img = facebook.profile.picture + "&extra="+UnityEngine.Random.Range(100, 100000);
				
				facebook.fetchImageGame(st_fb_img, delegate(object t, object mimageurl) {
					return (topglobalgui.FindElement("iconME")).tex = (Texture2D) t;
				});
		}
	}
	
	/// <summary>
	/// Resets the scroll, then builds one row per pending request. The button and info text depend
	/// on the type, "request" rows use the pressed texture, and a placeholder text shows when there
	/// are none. Row order is what menButtonClicked's index relies on.
	/// </summary>
	public virtual void loadRequests()
	{
		updateFriendsCount();
		
		if (requestsFaces == null) 
			requestsFaces = new Hashtable();
		
		DefaultGUI.GUIObject box_group = requestgui.FindElement("bgbox1");
      	DefaultGUI.GUIObject box_button = requestgui.FindElement("btn1");
      	DefaultGUI.GUIObject box_info = requestgui.FindElement("info1");
      	DefaultGUI.GUIObject box_image = requestgui.FindElement("icon1");
		
		DefaultGUI.GUIObject scrollbox = requestgui.FindElement("scrollbox");
		
		scrollbox.scrollPositionY.y = -100f;
		
      	box_group.array_data.Clear();
      	box_button.array_data.Clear();
      	box_info.array_data.Clear();
      	box_image.array_data.Clear();
		
		DefaultGUI.GUIObject inviteText = requestgui.FindElement("inviteText");
		
		if (FacebookIntegration.requests.Length > 0)
		{
			inviteText.visible = false;
		}
		else
		{
			inviteText.visible = true;
		}
		
		int n;
      	for (n = 0; n < FacebookIntegration.requests.Length; ++n)
      	{
	          FBrequest fBrequest = FacebookIntegration.requests[n];
	          DefaultGUI.GUIObjectData group_cell = new DefaultGUI.GUIObjectData(true);
	          group_cell.text = fBrequest.from_name;
	          if (fBrequest.type == "request")
	          {
	            group_cell.tex = box_group.tex_pressed;
	          }
	          box_group.array_data.Add(group_cell);
	          DefaultGUI.GUIObjectData button_cell = new DefaultGUI.GUIObjectData(true);
	          
	          if (fBrequest.type == "request")
	          {
	            button_cell.text = "Yes";
	          }
	          else if (fBrequest.type == "gift")
	          {
	            button_cell.text = "OK!";
	          }
	          else if (fBrequest.type == "invite")
	          {
	            button_cell.text = "+1";
	          }
	          
	          box_button.array_data.Add(button_cell);
	          DefaultGUI.GUIObjectData info_cell = new DefaultGUI.GUIObjectData(true);
	          
	          if (fBrequest.type == "request")
	          {
	            info_cell.text = "is the one who invited you to play Swipe Basketball";
	          }
	          else if (fBrequest.type == "gift")
	          {
	            info_cell.text = "has sent you 10 coins, do you accept them?";
	          }
	          else if (fBrequest.type == "invite")
	          {
	            info_cell.text = "has started playing Swipe Basketball!";
	          }
	          
	          box_info.array_data.Add(info_cell);
	          if (fBrequest.picture != null && fBrequest.picture != string.Empty)
	          {
				
				string st_fb_img = fBrequest.picture + "&extra="+UnityEngine.Random.Range(100, 100000);
				requestsFaces[st_fb_img] = new DefaultGUI.GUIObjectData(true);
				
	            box_image.array_data.Add((DefaultGUI.GUIObjectData)requestsFaces[st_fb_img]);
				
				facebook.fetchImageGame(st_fb_img, delegate(object t, object imageurl) {
					return (requestsFaces[imageurl] as DefaultGUI.GUIObjectData).tex = (Texture2D) t;
				});
	          }
	      	}
      	
     	scrollbox = requestgui.FindElement("scrollbox");
      	
      	scrollbox.scrollbox_height = box_group.array_offy * FacebookIntegration.requests.Length;
	}
	
	/// <summary>
	/// Shows "Friends 2 / 3" style progress below three invites, and "Claim!" at three or more.
	/// </summary>
	private void updateFriendsCount()
	{
		DefaultGUI.GUIObject box_invite = requestgui.FindElement("countFriends");
		
		if (Globals.invitedFriends < 3) 
			box_invite.text = "Friends " + Globals.invitedFriends + " / " + "3" + "";
		else
			box_invite.text = "Claim!";
	}
	
	/// <summary>
	/// Static and nestable: each call raises refreshcount and restarts the watchdog timer used by
	/// updateAppState.
	/// </summary>
	public static void loading()
	{
		DefaultGUI.GUIObject box = refresh_static.FindElement("box");
		box.enabled = true;
		box.visible = true;
		box.rotate (360);
		refreshcount++;
		
		lastRefreshStart = (int) Time.timeSinceLevelLoad;
	}
	
	/// <summary>
	/// The spinner hides only when the count reaches 0. Two loading calls need two stopLoading
	/// calls, and the count never stays below 0.
	/// </summary>
	public static void stopLoading()
	{
		refreshcount--;
		
		if (refreshcount <= 0)
		{
			DefaultGUI.GUIObject box = refresh_static.FindElement("box");
			box.rotate (0);
			box.enabled = false;
			box.visible = false;
			refreshcount = 0;
		}
	}
	
	/// <summary>
	/// Every 3 seconds it features the request button when friend requests are pending. It also
	/// acts as a watchdog: 8 s after lastRefreshStart, one stopLoading runs and the timer restarts,
	/// so a count left raised is lowered by one every 8 s.
	/// </summary>
	private void updateAppState()
	{
		updateAppStateTime -= Time.deltaTime;
		
		if (updateAppStateTime < 0)
		{
			updateAppStateTime = 3;
			if (MainMenu.numfriendRequests > 0)
				menugui.FindElement("request_button").featured = true;
			else
				menugui.FindElement("request_button").featured = false;
		}
		
		
		if (lastRefreshStart + refreshMaxTime < Time.timeSinceLevelLoad)
			{
				stopLoading();
				lastRefreshStart = (int) Time.timeSinceLevelLoad;
			}
	}
	
	/// <summary>
	/// Returns a new array of the same element type without the item at index: [a, b, c] with index
	/// 1 gives [a, c]. The cast needs a reference element type. An index outside the array makes
	/// the last copy land past the end and throw, and an empty array fails at the length of -1.
	/// </summary>
	public static object[] RemoveAt(object[] array, int index)
	{
		object[] newArray = (object[]) Array.CreateInstance(array.GetType().GetElementType(), array.Length-1);
    	int skipped = 0;
    	for (int i=0; i<array.Length;i++)
    	{
      		if (i != index)
        		newArray[i-skipped] = array[i];
      		else
        		skipped++;
    	}
    	return newArray;
	}
	
}
