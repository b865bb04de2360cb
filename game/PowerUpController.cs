/*
 * Runs the in-game power-up lottery and the lifetime of the powers it awards. startGame sets up
 * one slot per enabled power in parallel arrays, and each slot is free (-2), rolling (-1) or
 * holding a power id. startPowerUpSorteo raises a flag, and Update turns that flag into a rolling
 * slot. sorteoFinishedUpdate ticks the roll in real time and, once it has slowed enough, picks an
 * inactive enabled power, applies its effect and starts it. powerUpdate counts active powers down,
 * undoes their effects, then frees and compacts their slots, while OnGUI draws one icon per slot
 * that is not free.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerUpController : MonoBehaviour {
	public GameObject camara;
	
	private float time;
	public Texture[] textures;
	public Texture backgroundTexture;
	
	private Rect powerup_rect_1;

	public GUIStyle style;

	public AudioClip audio_ding;


	/// <summary>
	/// Enabled powers copied from Globals.powers in their original order; the lottery draws only
	/// from these.
	/// </summary>
	private PowerUp[] enabled_powers;
	private GlowEffect glowCamera;

	private bool b_animGlow;
	private bool b_animGlowEnd;


	/// <summary>
	/// Tint read from the glow effect in Awake, put back when the fade-out in Update finishes.
	/// </summary>
	private Color originalGlowTint;
	private float powerup_tex_size;
	private bool b_powerIfBasket;
	/// <summary>
	/// Slot count equals the number of enabled powers, so with none enabled there are zero slots;
	/// setBeforeGameStart is called on every power, enabled or not.
	/// </summary>
	public virtual void startGame () {
		this.count=0;
		foreach (PowerUp a in Globals.powers) {
			if(a.isEnabled()) this.count++;
			a.setBeforeGameStart();
		}

		this.enabled_powers=new PowerUp[this.count];
		this.power_textures= new int[this.count];
		this.a_sorteo_time=new float[this.count];
		this.a_sorteo_time_interval=new float[this.count];
		this.a_sorteo_index=new int[this.count];

		int i=0;
		foreach (PowerUp a in Globals.powers) {
			if(a.isEnabled())
			{
				this.enabled_powers[i]=a;
				i++;
			}
		}

		// Any value from zero up is a power id, so ids must not be negative to stay apart from the
		// -1 and -2 markers.
		for (int index=0;index<this.power_textures.Length;index++) {this.power_textures[index]=-2;}
		for (int index=0;index<this.a_sorteo_time.Length;index++) {	this.a_sorteo_time[index]=0;}
		for (int index=0;index<this.a_sorteo_time_interval.Length;index++) {	this.a_sorteo_time_interval[index]=0;}
		for (int index=0;index<this.a_sorteo_index.Length;index++) {	this.a_sorteo_index[index]=0;}

		this.b_powerIfBasket=false;

		this.b_animGlow=false;
		this.b_animGlowEnd=false;
	}
	public virtual void Awake () {
		this.renderer.enabled=false;
		this.time=4;
		this.particleSystem.Stop();

		// Icon size is 12% of screen width; for example, a width of 1000 gives 120, which places
		// powerup_rect_1 at x 868, y 200.
		powerup_tex_size=Screen.width*0.12f;

		powerup_rect_1=new Rect(Screen.width-powerup_tex_size*1.1f,Screen.width*0.2f,powerup_tex_size,powerup_tex_size);

		// camara must carry a GlowEffect component.
		this.glowCamera=this.camara.GetComponent<GlowEffect>();
		this.originalGlowTint=this.glowCamera.glowTint;
	}

	private int[] power_textures;
	/// <summary>
	/// Per-slot roll state: when the slot last ticked, how long to wait before the next tick, and a
	/// counter that chooses the rolling icon.
	/// </summary>
	private float[] a_sorteo_time;
	private float[] a_sorteo_time_interval;
	private int[] a_sorteo_index;
	private int count;

	public DefaultGUI game_gui;
	private DefaultGUI.GUIObject powerup_bg;
	private DefaultGUI.GUIObject[] powerup_icons;
	private DefaultGUI.GUIObject time_bonus;
	private DefaultGUI.GUIObject powerup_alert;
	private bool startSorteo;
	public virtual void Start(){
		// Only indices 0 to 5 are filled by name, but OnGUI touches every entry up to MAX_POWERS,
		// so MAX_POWERS must be 6.
		powerup_icons = new DefaultGUI.GUIObject[Globals.MAX_POWERS];
		
		powerup_bg=game_gui.FindElement("powerup_bg");
		powerup_bg.array_num=0;
		powerup_icons[0]=game_gui.FindElement("powerup1");
		powerup_icons[1]=game_gui.FindElement("powerup2");
		powerup_icons[2]=game_gui.FindElement("powerup3");
		powerup_icons[3]=game_gui.FindElement("powerup4");
		powerup_icons[4]=game_gui.FindElement("powerup5");
		powerup_icons[5]=game_gui.FindElement("powerup6");
		
		powerup_icons[0].visible=false;
		powerup_icons[1].visible=false;
		powerup_icons[2].visible=false;
		powerup_icons[3].visible=false;
		powerup_icons[4].visible=false;
		powerup_icons[5].visible=false;
		
		
		powerup_alert=game_gui.FindElement("powerup_alert");
		powerup_alert.visible=false;
		
		time_bonus=game_gui.FindElement("time_bonus");
		time_bonus.visible=false;
		
	}
	/// <summary>
	/// Rebuilds the icon row on every GUI call: all icons are hidden first, then array_num counts
	/// the slots drawn, so icons fill from the first position with no gaps. Nothing is shown
	/// outside STATE.GAME.
	/// </summary>
	public virtual void OnGUI(){

		powerup_bg.visible=false;
		powerup_bg.array_num=0;
		for (int i=0;i<Globals.MAX_POWERS; i++) {
			powerup_icons[i].visible=false;
		}
		
		
		if(Globals.state==STATE.GAME)
		{
			for (int i=0;i<count;i++)
			{
				if(this.power_textures[i]==-1)
				{
					powerup_bg.array_num++;
					// A rolling slot steps through textures by its tick counter, with the modulo
					// wrapping the counter around.
					powerup_icons[powerup_bg.array_num-1].setTexture((Texture2D)this.textures[a_sorteo_index[i]%this.textures.Length]);
					powerup_icons[powerup_bg.array_num-1].visible=true;
					powerup_icons[powerup_bg.array_num-1].text=string.Empty;
				}
				if(this.power_textures[i]>=0)
				{
					powerup_bg.array_num++;
					// textures is indexed by power id, so its order must match the ids.
					powerup_icons[powerup_bg.array_num-1].setTexture((Texture2D)this.textures[power_textures[i]]);
					powerup_icons[powerup_bg.array_num-1].visible=true;
					// The label is getTime() divided by timeScale and rounded up, with a zero or
					// negative scale treated as 1; for example, 2.5 at scale 0.5 shows 5.
					powerup_icons[powerup_bg.array_num-1].text=string.Empty+Mathf.Ceil(Globals.getPower(power_textures[i]).getTime()/(Time.timeScale<=0? 1 : Time.timeScale));
					
				}
			}
		}
	}

	/// <summary>
	/// Uses realtimeSinceStartup, so bullet time does not slow the roll. Each tick advances the
	/// icon counter and multiplies the wait by 1.5. Starting from 0.0001, the wait first passes 0.4
	/// on tick 21 (0.0001×1.5^21≈0.499), after about one second of waits, and that tick and every
	/// later one try to pick a power.
	/// </summary>
	private void sorteoFinishedUpdate()
	{
		for (int i=0;i<count;i++) {	
			if(this.power_textures[i]==-1)
			{
				if(Time.realtimeSinceStartup>=this.a_sorteo_time[i]+this.a_sorteo_time_interval[i])
				{
					
					a_sorteo_index[i]++;
					this.a_sorteo_time_interval[i]=this.a_sorteo_time_interval[i]*1.5f;
					this.a_sorteo_time[i]=Time.realtimeSinceStartup;

				
					if(this.a_sorteo_time_interval[i]>0.4f)
					{
						PowerUp power_available=null;
						//buscar power up disponibles... los que no esten activados
						PowerUp[] powers_available=null;

						int countx=0;
						// Uses two passes: the first counts the inactive enabled powers, the
						// second copies them. If all of them are active, the slot keeps rolling
						// and retries on later ticks.
						foreach( PowerUp powerAux in this.enabled_powers)
						{
							if(!powerAux.getActive()) countx++;
						}
						powers_available=new PowerUp[countx];
						countx=0;
						foreach( PowerUp powerAux in this.enabled_powers)
						{
							if(!powerAux.getActive()) 
							{
								powers_available[countx]=powerAux;
								countx++;
							}
						}
						if(countx>0)
						{
							power_available=powers_available[UnityEngine.Random.Range(0,powers_available.Length)];
							this.power_textures[i]=power_available.getId();
							
							powerup_alert.visible=true;
							powerup_alert.text=power_available.getName().ToUpper();
							powerup_alert.Fade(0.5f,1.5f);
							powerup_alert.Grow(1.2f,2f);
							
							if(power_available.getId()==Globals.RAMPAGE) powerup_alert.text+="\nTap fast!";
							else if(power_available.getId()==Globals.PRECISION) powerup_alert.text+="\nEasier to score!";
							
							switch(power_available.getId())
							{
							case Globals.EXTEND_ARROW_1 : case Globals.EXTEND_ARROW_2:
								
								break;
							case Globals.EXTRA:
								
								float timebonus=((PowerUpExtraTime)Globals.getPower(Globals.EXTRA)).getExtraTime();
								// The bonus is added only while the basket timer is still running,
								// but the +bonus label is shown either way.
								if( basket.time > 0 )
								{
									basket.time+=timebonus;
								}
								time_bonus.visible=true;
								time_bonus.Fade(3);
								time_bonus.Grow(3,3);
								time_bonus.text="+"+timebonus;
								
								
								break;
							case Globals.BULLET_TIME:
								
								Time.timeScale = ((PowerUpBulletTime)Globals.getPower(Globals.BULLET_TIME)).getBulletTimeScale();
								//fisica no tan rapido
								Debug.Log("time scale = "+Time.timeScale);
								// Scaling the physics step with timeScale keeps the physics rate
								// per real second the same; for example, a scale of 0.5 gives
								// 0.01, which is still 50 steps per real second.
								Time.fixedDeltaTime = Time.timeScale * 0.02f;
								break;
							case Globals.RAMPAGE:
								
								Globals.b_rampage=true;
								break;
							}
							
							
							Globals.getPower(power_available.getId()).start(false);
						}
						
					}
				}
			}
		}
		 
	}
	/// <summary>
	/// Counts each active enabled power down by the scaled frame time. When decreaseTimeBy returns
	/// true, the power is stopped, its slots are freed, its effect is undone and power_chance is
	/// set to a per-power value.
	/// </summary>
	private void powerUpdate()
	{
		foreach (PowerUp power in Globals.powers) 
		{
			if(power.getActive() && power.isEnabled())
			{
				if(power.decreaseTimeBy(Time.deltaTime))
				{
					
					power.stop();
					for (int i=0;i<count;i++) {	
						
						if(this.power_textures[i]==power.getId())
						{
							this.power_textures[i]=-2;
						}
					}
					switch(power.getId())
					{
					case Globals.EXTEND_ARROW_1 :
						
						Globals.power_chance=10;
						break;
					case Globals.EXTEND_ARROW_2:
						
						break;
					case Globals.EXTRA:
						
						Globals.power_chance=15;
						break;
					case Globals.BULLET_TIME:
						// Restores the normal time scale and physics step changed by bullet time.
						Time.timeScale=1;
						Time.fixedDeltaTime=0.02f;
						Globals.power_chance=5;
						
						
						break;
					case Globals.RAMPAGE:
						Globals.b_rampage=false;
						Globals.power_chance=12;
						break;
					}	
					
					//move array
					
					//clean what we did before
					for (int i=0;i<count;i++) {	
						// Moves the first slot at or after i that is not free into i; for example,
						// [3,-2,-1] becomes [3,-1,-2]. Only power_textures is marked free at the
						// old position, while the other arrays keep their old values there.
						if(this.power_textures[i]==-2)
						{
							
							//rotate array (elements move left)
							
							for (int ii=i;ii<count;ii++) {	
								if(this.power_textures[ii]>=-1)
								{
									//iterate after removed position
									
									//move array to deleted power position
									this.power_textures[i]=this.power_textures[ii];
									this.a_sorteo_time[i]=this.a_sorteo_time[ii];
									this.a_sorteo_time_interval[i]=this.a_sorteo_time_interval[ii];
									this.a_sorteo_index[i]=this.a_sorteo_index[ii];
									//erase last position
									this.power_textures[ii]=-2;
									break;
								}
							}
						}
					
					}
					power.stop();
					
					
					
					
					
				}
			}
		}
	}

	/// <summary>
	/// Rolling and expiry run before a new roll is opened, so a roll requested this frame makes its
	/// first tick on the next frame. If no slot is free, the request is dropped, because
	/// startSorteo is cleared anyway.
	/// </summary>
	public virtual void Update () {
		if(Globals.state==STATE.GAME)
		{
			this.sorteoFinishedUpdate();
			this.powerUpdate();

			if(this.startSorteo)
			{
				this.startSorteo=false;
				//find field to mix
				for (int i=0;i<count;i++) {	
					if(this.power_textures[i]==-2)
					{
						this.power_textures[i]=-1;
						this.a_sorteo_time[i]=Time.realtimeSinceStartup;
						// The tiny first wait makes the early ticks fire once per frame until the
						// 1.5 growth stretches them out.
						this.a_sorteo_time_interval[i]=0.0001f;
						break;
					}
				}
				
			}

			if(b_animGlow)
			{
				
				// Dividing by timeScale keeps the fade speed steady under bullet time; the fade
				// stops and snaps to 0.4 once the intensity falls below 0.43.
				glowCamera.glowIntensity=Mathf.Lerp(glowCamera.glowIntensity,0.4f,Time.deltaTime/Time.timeScale*5);
				
				if(glowCamera.glowIntensity>=0.43f)
				{
				}
				else{
					this.b_animGlow=false;
					glowCamera.glowIntensity=0.4f;
				}
			}
			if(b_animGlowEnd)
			{
				// Only the red channel is checked. Once it drops below 0.02, the original tint and
				// full intensity are restored and the glow component is switched off.
				glowCamera.glowTint=Color.Lerp(glowCamera.glowTint,Color.black,Time.deltaTime/Time.timeScale*4);
				
				if(glowCamera.glowTint.r>=0.02f)
				{
				}
				else{
					this.b_animGlowEnd=false;
					glowCamera.glowTint=this.originalGlowTint;
					glowCamera.glowIntensity=1;
					glowCamera.enabled=false;
				}
			}
		}
	}
	
	/// <summary>
	/// Only raises a flag; Update opens the slot.
	/// </summary>
	public virtual void startPowerUpSorteo(){
		AudioSource.PlayClipAtPoint(this.audio_ding,this.transform.position,0.5f);
		this.startSorteo=true;
	
	}
	/// <summary>
	/// Returns true when at least one slot is free, and false when there are no slots. It needs
	/// startGame to have run first, because power_textures is created there.
	/// </summary>
	public virtual bool canSetFire(){
		bool isPossible=false;
		foreach (int index in this.power_textures) 
		{			
			if( index == -2)
			{
				isPossible=true;
				break;
			}
		}
		return isPossible;
	}
}
