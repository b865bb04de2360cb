/*
 * Exposes a static ad interface in which the init, show, hide, disable and interstitial calls do
 * nothing; getIsThereAd reports hay_ad, which starts false, and getBannerHeight always returns 0.
 */
using UnityEngine;

public class AdMob : MonoBehaviour {

	public const string	ADMOB_INTERSTITIAL = "ADMOB_INTERSTITIAL_ID";
	public static float		ad_height;

	public static bool hay_ad = false;

	public static void initAds (){
	}

	public static void showAd(){
	}

	public static void autoHideAd(float time_hidden){
	}

	public static void hideAd(){
	}
	
	public static void disableAds(){
	}
	
	public static bool getIsThereAd() {
		return hay_ad;
	}

	public static float getBannerHeight() {
		return 0;
	}

	public static void showInterstitial () {

	}
}
