/*
 * Fetches one cross-promotion banner from a server and shows it in a menu GUI. CustomStart counts
 * menu loads and calls GetCrossPromotion on the second one, which parses the JSON reply into
 * static fields and starts an asynchronous PNG download. The completion handler only stores the
 * bytes and sets the static loading flag, which CustomUpdate polls to build the texture, fill the
 * GUI and show it. The click handler hides the GUI and may open the url.
 */
using System;
using System.Net;
using fastJSON;
using UnityEngine;
using System.Collections.Generic;

public class CrossPromo : DefaultGUIController {
	//UI
	public DefaultGUI cross_promo_gui;
	
	//logic
	public static string id_banner = string.Empty;
	public static string titulo = string.Empty;
	public static string descripcion = string.Empty;
	public static string url = string.Empty;
	private static bool loading = false;
	private static WebClient wc;
	private static Texture2D tex;
	private static byte[] raw;
	public static int num_loads_main_menu = 0;
	
	
	//Method to be changed for the name of the platform necessary for the API
	public static string GetCrossPromotionPlatform()
	{
		if (GlobalData.isAmazon)
			return "amazon";
		return Application.platform.ToString().ToLower();
	}
	
	public static void GetCrossPromotion()
	{
		try {
			//Previously shown banners (backed in PlayerPrefs)
			string banners_shown = PlayerPrefs.GetString("CrossPromoShown", string.Empty);
			banners_shown = string.Empty;
			
			// Make the request
			string datos = HTTPRequest.getResponse("http://www.promo-server.example/banner_server.php?id_producto="+mobileIntegration.PRODUCT_ID+"&accion=impresion&platform="+GetCrossPromotionPlatform()+"&vistos="+banners_shown);
			bool success = false;
			Dictionary<string, object> res = (Dictionary<string, object>)JsonParser.JsonDecode(datos, ref success);
			// Fields are read only when parsing succeeded and codigo is "1"; a missing key throws
			// and lands in the catch.
			if(success && res["codigo"] !=null && res["codigo"].ToString()=="1"){
				//Image banner
				id_banner = res["id_banner"].ToString();
				titulo = res["titulo"].ToString();
				descripcion = res["descripcion"].ToString();
				url = res["url"].ToString();
			
				//Save as viewed
				if(banners_shown != string.Empty) banners_shown = banners_shown + ",";
				banners_shown = banners_shown + string.Empty + id_banner;
				PlayerPrefs.SetString("CrossPromoShown", banners_shown);
			
				//Download the banner
				wc = new WebClient();
        		wc.DownloadDataCompleted += DownloadDataCompleted;
        		wc.DownloadDataAsync(new Uri("http://www.promo-server.example/images/banners/banner" + id_banner + ".png"));
			}
		}
		catch(Exception e) {
			// Any failure clears id_banner and starts no download.
			id_banner = string.Empty;
		}
	}
	private static void DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e) {
			// On cancel or error the loading flag stays false, so the banner is never shown.
			if (e.Cancelled || e.Error != null)
				return;
			raw = e.Result;
			loading = true;
	}

	//Control load
	public override void CustomStart ()
	{
		// The counter is static, so it counts across instances; the request fires only when it
		// equals exactly 2.
		++num_loads_main_menu;
		
		//Hide it always
		cross_promo_gui.enabled = false;
		
		//Trigger the request only in the second load
		if(num_loads_main_menu == 2)
		{
			//Init the request
			GetCrossPromotion();
		}
	}
	
	
	
	//Control display
	public override void CustomUpdate ()
	{
		//Image just loaded and displayed
		if(loading) {
			loading = false;
			// LoadImage resizes the texture to the PNG's own size, so 400x280 is only a starting
			// size.
			tex = new Texture2D(400, 280);
			tex.LoadImage(raw);
			
			//title,description,picture		
			cross_promo_gui.FindElement("title").text = titulo;
			cross_promo_gui.FindElement("description").text = descripcion;
			cross_promo_gui.FindElement("picture").setTexture(tex);
			
			//Show it
			cross_promo_gui.enabled = true;
		}
	}
	
	
	//Button actions
	public override void OnClickListener(string gameobj, string element, int index)
	{
		if(element == "cancel") 
		{
			cross_promo_gui.enabled = false;
		}
		else if(element == "picture" || element == "accept")
		{
			cross_promo_gui.enabled = false;
			// STORE and CLOSE only hide the GUI; any other value is opened as a URL.
			if(url == "STORE")
			{
			}
			else if(url == "CLOSE")
			{
			}
			else //Open URL
			{
				Application.OpenURL(url);
			}
		}
		
	}
	
	
	public override void OnAuxClickListener(string gameobj, string element)
	{
	}
	
}
