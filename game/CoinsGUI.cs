/*
 * Draws the coin shop while Globals.state is BUY_COINS, with three purchase buttons in a column
 * and a back button. Each label shows the store's formatted price when inApp returns the product,
 * and a fixed fallback price otherwise. A click starts a purchase only when the product list and
 * the product both exist. showCoins opens the screen and stores the state that the back button
 * restores.
 */
using System;using System.Diagnostics;using System.Reflection;
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable()]
public class CoinsGUI : MonoBehaviour
{
	
	
	
	public GUISkin skin;
	
	Rect rect_1;
	Rect rect_2;
	Rect rect_3;
	Rect rect_back;
	
	public virtual void  Start ()
	{
		var width = Screen.width * 0.7f;
		// Height scales 143 px against a 1024 px reference height. On a 768 px screen this gives
		// 143 * 768 / 1024 = 107.25.
		var height = 143f * Screen.height / 1024;
	
		this.rect_1 = new Rect(Screen.width / 2 - width / 2, Screen.height * 0.2f, width, height);
		
		this.rect_2 = this.rect_1;
		// Rect is a struct, so shifting the copy leaves rect_1 unchanged. The gap uses integer
		// division; on a 768 px screen, 40 * 768 / 1024 = 30.
		this.rect_2.y += height + 40 * Screen.height / 1024;
		
		this.rect_3 = this.rect_2;
		this.rect_3.y += height + 40 * Screen.height / 1024;
		
		var back_size = Screen.width * 0.08f;
		// The back button is a square sized at 8% of screen width, inset 3 px from the bottom-left
		// corner.
		this.rect_back = new Rect(3, Screen.height - 3 - back_size, back_size, back_size);
	}
	
	public virtual void  OnGUI (){
			if(Globals.state == STATE.BUY_COINS){
			this.skin.button.fontSize = (int)(Screen.height * 0.015f);
			GUI.skin = this.skin;
			
			GUI.Box(rect_1, string.Empty);
			var product = inApp.getProductForId(mobileIntegration.INAPP_COINS1);
			string text_1 = null;
			if (product != null)
				text_1 = "2000 Coins\n" +
																				"(" +
						((inApp.getProductForId(mobileIntegration.INAPP_COINS1).price_formatted)) +
						")";
			else
				text_1 = "2000 Coins (0.89€)";
			// The fallback label still draws, but clicking it does nothing until the product has
			// loaded.
			if(GUI.Button(rect_1, text_1 ) && inApp.products != null && product != null)
				{
				mobileIntegration.startPurchaseInApp(inApp.getProductForId(mobileIntegration.INAPP_COINS1).id);
				}
				
				
			GUI.Box(rect_2, string.Empty);
			product = inApp.getProductForId(mobileIntegration.INAPP_COINS2);
			string text_2 = null;
			if (product != null)
				text_2 = "5000 Coins\n" +
																				"(" +
						((inApp.getProductForId(mobileIntegration.INAPP_COINS2).price_formatted)) +
						")";
			else
				text_2 = "5000 Coins (1.79€)";
			if(GUI.Button(rect_2, text_2 ) && inApp.products != null && product != null)
				{
				mobileIntegration.startPurchaseInApp(inApp.getProductForId(mobileIntegration.INAPP_COINS2).id);
				}
				
			GUI.Box(rect_3, string.Empty);
			product = inApp.getProductForId(mobileIntegration.INAPP_COINS3);
			string text_3 = null;
			if (product != null)
				text_3 = "8000 Coins\n" +
																				"(" +
						((inApp.getProductForId(mobileIntegration.INAPP_COINS3).price_formatted)) +
						")";
			else
				text_3 = "8000 Coins (2.69€)";
			if(GUI.Button(rect_3, text_3 ) && inApp.products != null && product != null)
				{
				mobileIntegration.startPurchaseInApp(inApp.getProductForId(mobileIntegration.INAPP_COINS3).id);
				}
			
			if(GUI.Button(rect_back, "<")){
					Globals.state = lastState;
				}
			
			}
	}	
	
	
	/// <summary>
	/// Shared between the static showCoins and the back button of every instance.
	/// </summary>
	static STATE lastState;
	public static void showCoins(STATE _lastState){
		Globals.state = STATE.BUY_COINS;
		lastState = _lastState;
	}
}
