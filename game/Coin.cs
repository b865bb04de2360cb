/*
 * Keeps one coin hidden until fireAnim shows it at its starting pose and runs a three-second fade,
 * rise and spin. The object and pose are static, so Start must run before fireAnim, and they hold
 * whichever instance started last.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable()]
public class Coin : MonoBehaviour
{
	static GameObject gobj;
	static Vector3 default_pos;
	static Quaternion default_rot;

	public virtual void  Start (){
		gobj = this.gameObject;
		default_pos = transform.position;
		default_rot = transform.rotation;
		var color = gobj.renderer.material.color;
		color.a = 0;
		gobj.renderer.material.color = color;
	}
	
	public virtual void  Update (){
	}
	
	public static void  fireAnim (){
		
		
		// Alpha 0 means the coin is hidden or its fade has finished, so calls made mid-animation
		// do nothing.
		if (gobj.renderer.material.color.a == 0) {
			var color = gobj.renderer.material.color;
			color.a = 1;
			gobj.renderer.material.color = color;
			
			gobj.transform.position = default_pos;
			gobj.transform.rotation = default_rot;
			
			iTween.FadeTo(gobj, 0, 3);
			iTween.MoveBy(gobj, new Vector3(0, 30, 0), 3);
			iTween.RotateBy(gobj, new Vector3(0, 2, 0), 3);
		}
	}
}
