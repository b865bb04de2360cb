/*
 * Places a coin at a random spot within a fixed box and spins it at 180 degrees per second. The
 * first trigger by an object whose name starts with "ball" plays the fade, rise and spin animation
 * and adds one to the shared CoinRandom.coins_random count.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;

[System.Serializable()]
public class CoinRampage : MonoBehaviour
{
	bool ready;
		
	public virtual void  Start ()
	{
		ready = true;
		var position = transform.position;
		position.x = UnityEngine.Random.Range(-370, -280);
		position.y = UnityEngine.Random.Range(20, 120);
		position.z = UnityEngine.Random.Range(-80, 80);
		transform.position = position;
		
		this.transform.Rotate(0, UnityEngine.Random.Range(0, 180), 0);
	}
	
	public virtual void  Update ()
	{
		this.transform.Rotate(0, 180 * Time.deltaTime, 0);
	}
	
	public virtual void  OnTriggerEnter (Collider other)
	{
		if (!ready)
			return ;
		if (other.gameObject.name.StartsWith("ball"))
			this.fireAnim();
	}
		
	public virtual void  fireAnim ()
	{
		iTween.FadeTo(this.gameObject, 0, 3);
		iTween.MoveBy(this.gameObject, new Vector3(0, 30, 0), 3);
		iTween.RotateBy(this.gameObject, new Vector3(0, 2, 0), 3);
		CoinRandom.coins_random++;
		
		// Cleared so that later contacts, during or after the fade, add nothing more to the count.
		ready = false;
	}
}
