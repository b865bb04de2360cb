/*
 * In normal game mode, cycles one coin between hidden and visible phases. After more than 4 s
 * hidden during play, it reappears at a random height and side, spins, blinks after 4 s and hides
 * after 5 s. A ball hit while visible adds two to the shared coins_random count and hides it.
 * time_last marks the start of each phase and is pushed ahead by a random delay whenever the coin
 * hides.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;
using Boo.Lang;

[System.Serializable()]
public class CoinRandom : MonoBehaviour
{	
	public static int coins_random;
	float time_last;
	bool ready;
	Vector3 default_pos;
	Quaternion default_rot;
	
	public virtual void  Start ()
	{
		// The first appearance waits more than 5 s after Start, because the hidden check needs
		// over 4 s past a time_last that is already one second ahead.
		time_last = Time.time + 1;
		ready = false;
		
		var color = this.renderer.material.color;
		color.a = 0;
		this.renderer.material.color = color;
		
		default_pos = transform.position;
		default_rot = transform.rotation;
	}
	
	public virtual void  Update (){
		
		
		if(Globals.game_mode == GAMEMODE.NORMAL){
		
		if (!ready) { //Se tiene que mostrar
			if (Time.time - this.time_last >
					4 && Globals.state == STATE.GAME) {
				transform.position = (default_pos);
				transform.rotation = (default_rot);
				
				var color = this.renderer.material.color;
				color.a = 1;
				this.renderer.material.color = color;
				
				var position = transform.position;
				// Range(0, 2) on ints gives 0 or 1, so the sign is -1 or +1. For example, 1 and 20
				// give z = 20, while 0 and 20 give z = -20.
				position.z = (UnityEngine.Random.Range(0, 2) * 2 - 1) * UnityEngine.Random.Range(12, 32);
				position.y = UnityEngine.Random.Range(75, 100);
				transform.position = position;
				this.time_last = Time.time;
				this.ready = true;
			}
		}
		else { //Si esta visible
			this.transform.Rotate(0, 1, 0);
			if (Time.time - this.time_last >
					5) { //Desapareces
				var color = this.renderer.material.color;
				color.a = 0;
				this.renderer.material.color = color;
				
				this.time_last = Time.time + UnityEngine.Random.Range(0, 3);
				this.ready = false;
			}
			else if (Time.time - this.time_last >
					4) {  //Parpadeas
				var t = Time.time - this.time_last - 4;
				// Alpha toggles every 0.1 s. At t = 0.25, floor(2.5) = 2 and 2 % 2 = 0, so the
				// coin is hidden. At t = 0.35, 3 % 2 = 1, so it is shown.
				var a = Mathf.Floor(t * 10) % 2;
				var color = this.renderer.material.color;
				color.a = a;
				this.renderer.material.color = color;
			}
		}
		}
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
		coins_random+=2;
		
		this.time_last = Time.time + UnityEngine.Random.Range(0, 3);
		this.ready = false;
	}
}
