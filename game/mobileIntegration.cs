/*
 * Gathers the game's calls to phone services in one static class. Ad calls go to AdMob, and
 * notifications, tracking and sharing are only recorded through Phone.Record. startPurchaseInApp
 * starts a purchase, and the store's callback writes the answer into the shared response_state and
 * response_sku. The caller polls these with getResponseState and getSKU, then clears them with
 * unityMessageRead. sendAchievementGame posts an achievement to Facebook and queues its URL in
 * pending_achievements, which LogrosManager drains.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// The game's bridge to the phone: store, achievements, ads, notifications and tracking.
/// </summary>
public static class mobileIntegration
{
	public const string INAPP_COINS1 = "coins1";
	public const string INAPP_COINS2 = "coins2";
	public const string INAPP_COINS3 = "coins3";
	public const string INAPP_EXTRATIME = "extratime";
	public const string PRODUCT_ID = "1";
	public const string APP_STORE_URL = "market://details?id=com.example.basketball";

	/// <summary>
	/// An achievement is known by its URL: sendAchievementGame and LogrosManager match these
	/// against FBlogro.url.
	/// </summary>
	public const string LOGRO_10POINTS = "http://www.promo-server.example/achievements/10points.html";
	public const string LOGRO_25POINTS = "http://www.promo-server.example/achievements/25points.html";
	public const string LOGRO_50POINTS = "http://www.promo-server.example/achievements/50points.html";
	public const string LOGRO_100POINTS = "http://www.promo-server.example/achievements/100points.html";
	public const string LOGRO_500POINTS = "http://www.promo-server.example/achievements/500points.html";
	public const string LOGRO_2ON2 = "http://www.promo-server.example/achievements/2on2.html";
	public const string LOGRO_3ON3 = "http://www.promo-server.example/achievements/3on3.html";
	public const string LOGRO_3CLEANNET = "http://www.promo-server.example/achievements/3cleannet.html";
	public const string LOGRO_6CLEANNET = "http://www.promo-server.example/achievements/6cleannet.html";
	public const string LOGRO_9CLEANNET = "http://www.promo-server.example/achievements/9cleannet.html";
	public const string LOGRO_3INAROW = "http://www.promo-server.example/achievements/3inarow.html";
	public const string LOGRO_6INAROW = "http://www.promo-server.example/achievements/6inarow.html";
	public const string LOGRO_9INAROW = "http://www.promo-server.example/achievements/9inarow.html";
	public const string LOGRO_12INAROW = "http://www.promo-server.example/achievements/12inarow.html";
	public const string LOGRO_BADSHOOTER = "http://www.promo-server.example/achievements/badshooter.html";
	public const string LOGRO_BUZZERBEATER = "http://www.promo-server.example/achievements/buzzerbeater.html";
	public const string LOGRO_SUPERBUZZERBEATER = "http://www.promo-server.example/achievements/superbuzzerbeater.html";
	public const string LOGRO_CHARGED = "http://www.promo-server.example/achievements/charged.html";
	public const string LOGRO_SUPERCHARGED = "http://www.promo-server.example/achievements/supercharged.html";
	public const string LOGRO_CONSTANTSUP = "http://www.promo-server.example/achievements/constantsup.html";
	public const string LOGRO_GOHOME = "http://www.promo-server.example/achievements/gohome.html";
	public const string LOGRO_HOTHAND = "http://www.promo-server.example/achievements/hothand.html";
	public const string LOGRO_LUCKYSHOT = "http://www.promo-server.example/achievements/luckyshot.html";
	public const string LOGRO_ONFIRE = "http://www.promo-server.example/achievements/onfire.html";
	public const string LOGRO_QUICKDRAW = "http://www.promo-server.example/achievements/quickdraw.html";
	public const string LOGRO_QUIETBALL = "http://www.promo-server.example/achievements/quietball.html";
	public const string LOGRO_STARCOLLECTOR = "http://www.promo-server.example/achievements/starcollector.html";
	public const string LOGRO_TRIPLECONTEST = "http://www.promo-server.example/achievements/triplecontest.html";

	/// <summary>
	/// Achievements just earned, waiting for LogrosManager to show them.
	/// </summary>
	public static List<string> pending_achievements = new List<string>();

	/// <summary>
	/// Written by the purchase callback and read by the pollers. STATE_PENDING means no answer is
	/// waiting.
	/// </summary>
	private static int response_state = MainMenu.STATE_PENDING;
	private static string response_sku = string.Empty;

	public static int bannerHeight
	{
		get { return (int)AdMob.getBannerHeight(); }
	}

	public static int getAdHeight()
	{
		return bannerHeight;
	}

	public static void inicializar(string key, bool debug)
	{
		Phone.Record("inicializar");
	}

	public static void showAd()
	{
		AdMob.showAd();
	}

	public static void showInterstitial()
	{
		AdMob.showInterstitial();
		Phone.Record("interstitial");
	}

	public static void createNotification(string title, string text, long delay_ms, string id)
	{
		Phone.Record("notification " + id + " in " + delay_ms + " ms: " + title + " - " + text);
	}

	public static void trackEvent(string category, string action, string label, int value)
	{
		Phone.Record("event " + category + " " + action + " " + label + " " + value);
	}

	public static void trackPageView(string page)
	{
		Phone.Record("page " + page);
	}

	public static void trackStop()
	{
		Phone.Record("stop");
	}

	public static void shareIntent(string subject, string text)
	{
		Phone.Record("share " + subject + " " + text);
	}

	/// <summary>
	/// Returns a JSON object of product id to price text, or an empty string when the store has none
	/// of them. Only then is the store set up in Globals.im.
	/// </summary>
	public static string initInapps(string skuList, string itemTypeList)
	{
		// skuList must be a JSON array of strings such as ["coins1","extratime"]. Malformed JSON
		// throws JsonException.
		List<inAppProduct> got = inApp.requestProducts(JsonSerializer.Deserialize<string[]>(skuList));
		// If nothing is offered, any earlier Globals.im stays in place.
		if (got.Count == 0)
			return string.Empty;
		Globals.im = new inApp(got);
		Dictionary<string, string> prices = new Dictionary<string, string>();
		foreach (inAppProduct p in got)
			prices[p.id] = p.price_formatted;
		return JsonSerializer.Serialize(prices);
	}

	/// <summary>
	/// The state stays STATE_PENDING until the store answers, then holds the answer and its sku
	/// until unityMessageRead.
	/// </summary>
	public static void startPurchaseInApp(string sku)
	{
		// Set before calling the store, so an answer that arrives during purchase is not
		// overwritten afterwards.
		response_state = MainMenu.STATE_PENDING;
		response_sku = sku;
		inApp.purchase(sku, delegate(bool paid) {
			response_state = paid ? MainMenu.STATE_COMPLETE_OK : MainMenu.STATE_COMPLETE_CANCEL;
			// Taken from the closure, so the answer names its own sku even if another purchase has
			// started meanwhile.
			response_sku = sku;
		});
	}

	public static int getResponseState()
	{
		return response_state;
	}

	public static string getSKU()
	{
		return response_sku;
	}

	/// <summary>
	/// Until this is called, getResponseState keeps returning the same answer.
	/// </summary>
	public static void unityMessageRead()
	{
		response_state = MainMenu.STATE_PENDING;
		response_sku = string.Empty;
	}

	/// <summary>
	/// Posts an achievement of the game's Facebook app once, and queues it for the pop-up.
	/// </summary>
	public static void sendAchievementGame(string url)
	{
		if (!FB.IsLoggedIn)
			return;
		foreach (FBlogro logro in FacebookIntegration.achievements.Values)
		{
			// Only a known URL that is not yet achieved and not already queued is posted, and only
			// its first match. The queue check stops a repeat call from posting it again while it
			// waits to show, and an unknown URL does nothing.
			if (logro.url == url && !logro.achieved() && !pending_achievements.Contains(url))
			{
				FacebookIntegration.postAchievement(url);
				pending_achievements.Add(url);
				return;
			}
		}
	}
}
