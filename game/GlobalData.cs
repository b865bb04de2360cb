/*
 * Holds process-wide static state: achievement counts keyed by string, friend textures and friend
 * names keyed by string, and an isAmazon flag that starts false.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalData {

	public static  Dictionary<string,  int> achievements = new Dictionary<string, int> ();
	public static  Dictionary<string,  Texture2D> friends = new Dictionary<string, Texture2D> ();
	public static  Dictionary<string,  string> friends_names = new Dictionary<string, string> ();
	public static  bool isAmazon = false;
}
