/*
 * Runs one round of the basketball game in a Unity scene. It counts the clock down, spawns balls,
 * scores each ball that leaves the hoop trigger while moving down, and ends the round by saving
 * results and opening the score screen. Much of the round state is static (points, time, endGame,
 * multiplier, streak counters), so other scripts and the static newBall can reach it without a
 * reference. startGame resets a round; Update then drives the clock and spawning, OnTriggerExit
 * adds points, and OnGUI rebuilds the HUD and the multiplier each frame. When the clock hits zero,
 * the end is staged: buzzer, an optional extra-time offer, then a three-second real-time wait
 * before the end-of-round bookkeeping.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class basket : MonoBehaviour {
	[System.NonSerialized]
	public static int points;
	[System.NonSerialized]
	public static bool endGame;
	public GameObject coin_rampage;
	public PowerUpController plus;
	public MainMenu main;
	public DefaultGUI scoregui;
	private DefaultGUI.GUIObject score_score_label;
	public GameObject particle_emiter;
	public GameObject particle_emiter2;
	public GUIStyle time_style;
	public GUIStyle points_style;
	public GUIStyle result_style;
	public GUIStyle bonus_style;
	private Rect time_rect;
	private Rect points_rect;
	private Rect full_rect;
	private Rect bottom_rect;
	private Rect endicon_rect;
	public Texture marcador_tex;
	public Texture full_tex;
	private Rect marcador_rect;
	[System.NonSerialized]
	private static float end_time;
	public GameObject ballPrefab;
	[System.NonSerialized]
	private static bool new_ball;
	private bool scoresend;
	public Texture signin_tex;
	private Rect signin_rect;
	public Texture leader_tex;
	private Rect leader_rect;
	public Texture achieve_tex;
	private Rect achieve_rect;
	public GUIStyle butstyle;
	[System.NonSerialized]
	public static int baskets_in_a_row;
	[System.NonSerialized]
	public static int baskets_clean_in_a_row;
	private bool logro_showing;
	/// <summary>
	/// Real time at which the current banner started; showLogro measures its one-second life from
	/// here.
	/// </summary>
	private float logro_time;
	private string logro_text = string.Empty;
	public AudioClip audio_buzzer;
	public AudioClip audio_net;
	private Rect bonus_rect;
	public Texture backgroundTexture;
	private HudText hud;
	[System.NonSerialized]
	public static int coins;
	public int last_coins;
	public int last_coins_points;
	/// <summary>
	/// Points scored in normal mode with 10 seconds or less left. It is pushed to -10000 once the
	/// quickdraw achievement is sent, so the threshold of 20 cannot be reached again.
	/// </summary>
	private int f_quickdrawPoints;
	public GameObject time_3d_text;
	public GameObject score_3d_text;
	/// <summary>
	/// True while the extra-time offer can still be shown this round; cleared when the offer
	/// closes.
	/// </summary>
	private bool yetToBuyExtraTime = true;
	public bool haspurchasedExtraTime;
	[System.NonSerialized]
	private static float time_to_buy;
	/// <summary>
	/// While true, Update stays in the extra-time branch even after yetToBuyExtraTime is cleared,
	/// so the round cannot end.
	/// </summary>
	public bool waitforanswer;
	private bool hasPlayedSound;
	private TextMesh tm_time;
	private TextMesh tm_score;
	public DefaultGUI game_gui;
	public DefaultGUI alerta;
	public DefaultGUI pause_gui;
	private DefaultGUI.GUIObject time_gui;
	private DefaultGUI.GUIObject score_gui;
	private DefaultGUI.GUIObject coins_gui;
	private DefaultGUI.GUIObject multiplier_gui;
	private DefaultGUI.GUIObject pause_score_gui;
	private bool new_record_achieved;
	private bool b_oneTimeLoadScores;
	public FacebookIntegration facebook;
	private bool b_oneTimeCalculateFriendScore;
	private int n_last_result = -1;

	[System.NonSerialized]
	public static float time = Globals.game_time;

	[System.NonSerialized]
	public static int multiplier = 1;

	/// <summary>
	/// Caches the text meshes and GUI elements used every frame, and sizes the rects from the
	/// screen width so the layout scales.
	/// </summary>
	public void Start () {
		new_record_achieved = false;
		tm_time = time_3d_text.GetComponent<TextMesh>();
		tm_score = score_3d_text.GetComponent<TextMesh>();
		time_gui = game_gui.FindElement("time");
		score_gui = game_gui.FindElement("score");
		multiplier_gui = game_gui.FindElement("multiplier_points");
		coins_gui = game_gui.FindElement("coins");
		pause_score_gui = pause_gui.FindElement("punt");
		scoregui.FindElement("new_record").visible = false;
		scoregui.FindElement("share_button").visible = false;
		scoregui.FindElement("share_icon").visible = false;
		multiplier_gui.visible = false;
		score_gui.text = "0";
		time_gui.text = "00:00";
		coins_gui.text = string.Empty;
		hud = GetComponentInChildren<HudText>();
		// Height keeps the texture's aspect ratio at full screen width.
		marcador_rect = new Rect(0,0,Screen.width,Screen.width*marcador_tex.height/marcador_tex.width); 
		float l = Screen.width*0.35f;
		float margin = Screen.width*0.06f;
		// Integer division truncates here: with a screen 800 wide, x is 800*154/1024 = 120.
		time_rect = new Rect(Screen.width*154/1024,Screen.width*13/1024,Screen.width*233.0f/1024.0f,Screen.width*120/1024);
		time_style.fontSize = (int)(Screen.width*0.1f);
		signin_rect = new Rect((Screen.width-l)/2, margin, l, l*signin_tex.height/signin_tex.width);
		points_rect = new Rect(Screen.width*648/1024,Screen.width*13/1024,Screen.width*233.0f/1024.0f,Screen.width*120/1024);
		points_style.fontSize = (int)(Screen.width*0.1f);
		full_rect = new Rect(0,0,Screen.width,Screen.height); 
		// Raised by the banner height so the help text is not covered by it.
		bottom_rect = new Rect(0,Screen.height*0.65f-mobileIntegration.bannerHeight,Screen.width,Screen.height*0.30f);
		endicon_rect = new Rect(Screen.width*0.2f,Screen.height*0.5f,Screen.width*0.6f,Screen.width*0.6f);
		result_style.fontSize = (int)(Screen.width*0.4f);
		butstyle.fontSize = (int)(Screen.width*0.1f);	
		l = Screen.width*0.2f;
		leader_rect = new Rect(Screen.width/2-margin/2-l, Screen.height/2+l+margin, l, l*leader_tex.height/leader_tex.width);
		achieve_rect = new Rect(Screen.width/2+margin/2, Screen.height/2+l+margin, l, l*achieve_tex.height/achieve_tex.width);
		l = Screen.width*0.2f;
		bonus_rect = new Rect(l*0.1f,Screen.width*0.2f+l*1.1f,l,l);
		bonus_style.fontSize = (int)(Screen.width*0.08f);
		score_score_label = scoregui.FindElement("punt");
		scoresend = false;
		endGame = false;
		points = 0;
		facebook = GameObject.Find("mobileIntegration").GetComponent<FacebookIntegration>();
	}

	/// <summary>
	/// Starts the one-second banner that showLogro draws. The two leading newlines push the text
	/// down inside full_rect, which covers the whole screen.
	/// </summary>
	public void newLogro( string t ) {
		logro_showing = true;
		logro_time = Time.realtimeSinceStartup;
		logro_text = "\n\n" + t;

	}

	/// <summary>
	/// Called from OnGUI every frame. Alpha rises as t*4 during the first 0.25 s and falls as
	/// (1-t)*4 during the last 0.25 s; for example, t = 0.9 gives alpha 0.4.
	/// </summary>
	public void showLogro() {

		if( logro_showing == false ) {
			return;
		}
		
		float t = Time.realtimeSinceStartup - logro_time;
		if( t > 1 ) {
			logro_showing = false;
		} else {
			if(  t < 0.25f ) {
				float c = t * 4;
				Color col = GUI.color;
				col.a = c;
				GUI.color = col;
			} else if( t > 0.75f ) {
				float f = (1 - t)*4;
				Color col2 = GUI.color;
				col2.a = f;
				GUI.color = col2;	
			}
		
			// The matrix translates to the screen centre, rotates and scales, then translates
			// back, so the text turns about the centre. Scale grows from 0.7 to 1.4, and the angle
			// goes from 4 degrees to -4 over the second.
			GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width/2,Screen.height/2,0),Quaternion.identity, Vector3.one*(1+t)*0.7f) * 
					  Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(-(t-0.5f)*8,new Vector3(0,0,1)),Vector3.one)  * 
					  Matrix4x4.TRS(new Vector3(-Screen.width/2,-Screen.height/2,0),Quaternion.identity, Vector3.one);
		
			showText(full_rect,logro_text,butstyle,new Color(1,0.788f,0,1));
		
			// GUI.color and GUI.matrix are global to the GUI pass, so they are restored here.
			// Otherwise later OnGUI drawing would be faded or transformed.
			Color col3 = GUI.color;
			col3.a = 1;
			GUI.color = col3;
			GUI.matrix = Matrix4x4.identity;
		}
	}

	/// <summary>
	/// Same fade scheme as showLogro, but it lasts 2 seconds and is driven by
	/// Globals.help_in_game_time: t = 1.9 gives alpha (2-1.9)*4 = 0.4. The text is drawn at half
	/// scale about the centre of bottom_rect, with no rotation.
	/// </summary>
	public void showHelpInGame() {

		if( Globals.help_in_game_showing == false ) {
			return;
		}
		
		float t = Time.realtimeSinceStartup - Globals.help_in_game_time;
		if( t >= 2 ) {
			Globals.help_in_game_showing = false;
		} else {
			if(  t < 0.25f ) {
				float c = t * 4;
				Color col = GUI.color;
				col.a = c;
				GUI.color = col;
			} else if( t > 1.75f ) {
				float f = (2 - t)*4;
				Color col2 = GUI.color;
				col2.a = f;
				GUI.color = col2;	
			}		
		
			GUI.matrix =Matrix4x4.TRS(new Vector3((bottom_rect.xMin+bottom_rect.xMax)/2,(bottom_rect.yMin+bottom_rect.yMax)/2,0),Quaternion.identity, Vector3.one*0.5f) * 
					  Matrix4x4.TRS(new Vector3(-(bottom_rect.xMin+bottom_rect.xMax)/2,-(bottom_rect.yMin+bottom_rect.yMax)/2,0),Quaternion.identity, Vector3.one);
		
			showText(bottom_rect,Globals.help_in_game_text,butstyle,new Color(1,1,1,1));
		
			Color col3 = GUI.color;
			col3.a = 1;
			GUI.color = col3;
			GUI.matrix = Matrix4x4.identity;
		}
	}

	/// <summary>
	/// In three-pointer mode, once Globals.intentos reaches 25 the round is ended by zeroing the
	/// clock instead of asking for another ball.
	/// </summary>
	public static void newBall() {
		if( Globals.intentos >= 25 && Globals.game_mode == GAMEMODE.THREE_POINTER ) {
			time = 0;
		} else {
			new_ball = true;
		}
	}

	public void startGame() {
		// A game can start without the scene being loaded again (back from the results), so what
		// Start and the last game's end set is reset here too.
		new_record_achieved = false;
		scoregui.FindElement("new_record").visible = false;
		hasPlayedSound = false;
		yetToBuyExtraTime = true;
		endGame = false;
		points = 0;
		Levels.first_success = false;
		CoinRandom.coins_random = 0;
		last_coins = 0;
		last_coins_points = 0;
		Globals.aciertos = 0;
		Globals.intentos = 0;
		scoregui.FindElement("aciertos").text = string.Empty;
		f_quickdrawPoints = 0;
		Globals.b_hothand = true;
		Globals.b_atleastOnein = false;
		Globals.b_2on2 = true;
		Globals.b_atleastOne2in = false;
		Globals.b_3on3 = true;
		Globals.b_atleastOne3in = false;
		scoresend = false;
		end_time = 0; 
		time_to_buy = 0;
		baskets_in_a_row = 0; 
		game_gui.enabled = true;
		game_gui.FindElement("pause").visible = true;
		game_gui.FindElement("pause_icon").visible = true;
		game_gui.FindElement("time_bonus").visible = false;
		b_oneTimeCalculateFriendScore = true;
		time = Globals.game_time;
		game_gui.FindElement("levelstar1").visible = false;
		game_gui.FindElement("levelstar2").visible = false;
		game_gui.FindElement("levelstar3").visible = false;
		game_gui.FindElement("levelstarpoints").visible = false;
		game_gui.FindElement("ballslefticon").visible = false;
		game_gui.FindElement("ballsleft").visible = false;
		// Mode-specific clocks replace the default Globals.game_time set just above.
		if( Globals.game_mode == GAMEMODE.THREE_POINTER ) {
			time = 30;
		} else if( Globals.game_mode == GAMEMODE.COIN_RAMPAGE ) {
			time = 20;
			// Spawns 200 copies of coin_rampage for this mode.
			for( int i = 0; i < 200; i++ ) {
				Instantiate(coin_rampage);
			}
		} else if( Globals.game_mode == GAMEMODE.LEVELS ) {
			time = Levels.levels[ Levels.current_level ].time;
			Levels.remaining_balls = Levels.levels[ Levels.current_level ].balls;	
			Levels.current_level_stars = 0;
			Levels.calculateNextStarPoints();
			game_gui.FindElement("levelstar1").visible = true;
			game_gui.FindElement("levelstar2").visible = true;
			game_gui.FindElement("levelstar3").visible = true;
			game_gui.FindElement("levelstarpoints").visible = true;
			game_gui.FindElement("levelstarpoints").text = DefaultGUI.formatNumber(Levels.current_level_next_star.ToString());
			// remaining_balls of -1 means unlimited, so the balls-left counter stays hidden.
			if( Levels.remaining_balls != -1 ) {
				game_gui.FindElement("ballslefticon").visible = true;
				game_gui.FindElement("ballsleft").visible = true;
				game_gui.FindElement("ballsleft").text = string.Empty+Levels.remaining_balls;
			}
			// first_success is set for levels whose index % 6 is 5 (such as 5 or 11) that have no
			// saved stars.
			if( PlayerPrefs.GetInt("StarsLevel_"+Levels.current_level,0) == 0 && (Levels.current_level%6) == 5 ) {
				Levels.first_success = true;
			}
		}
		Globals.reloadMaxScore();
		// Restores normal time scale in case the game was paused.
		Time.timeScale = 1;
	}

	public void Update () {
		if( Globals.state == STATE.GAME ) {
			if( Application.platform == RuntimePlatform.Android) { 
				if (Input.GetKeyUp(KeyCode.Escape)) {
			      Application.Quit();
			    }
			}
			// While a scene is loading, neither the clock nor the spawning runs.
			if( Application.isLoadingLevel == true ) {
				return;
			}
			if( MainMenu.b_scoreLoadFinish == true ) {
				// The one-time flag makes the friend score be computed once per round, as soon as
				// the menu reports that scores have loaded.
				if( b_oneTimeCalculateFriendScore ) {
					b_oneTimeCalculateFriendScore=false;
					calculateNextFriendScore();
				}
			}
			
			if( Globals.game_mode == GAMEMODE.LEVELS && Levels.remaining_balls != -1 ) {
				game_gui.FindElement("ballsleft").text = string.Empty+Levels.remaining_balls;
			}

			if( new_ball ) {
				// Outside Levels mode a ball is always spawned. In Levels mode one needs balls
				// left, or -1 for unlimited.
				if( Globals.game_mode != GAMEMODE.LEVELS || Levels.remaining_balls > 0 || Levels.remaining_balls == -1 ) {
					new_ball = false;
					GameObject pelota = Instantiate(ballPrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
					if( Globals.game_mode != GAMEMODE.THREE_POINTER ) {
						if( plus.canSetFire() ) {
							// Fire chance in percent: it grows by 3 per ball unless rampage or
							// free throw is active. Bullet time forces 0 and rampage forces 3, and
							// the result is clamped to 0..20. With a chance of 9, the ball is on
							// fire when f falls in (0, 9].
							float f = Random.Range(0.0f,100f);
							if( Globals.powers[Globals.RAMPAGE].getActive() == false &&
								Globals.getPower(Globals.FREE_THROW).getActive() == false ) {
								Globals.power_chance += 3;
							}
							if( Globals.powers[Globals.BULLET_TIME].getActive() ) {
								Globals.power_chance = 0;
							}
							if( Globals.powers[Globals.RAMPAGE].getActive() ) {
								Globals.power_chance = 3;
							}
							Globals.power_chance = Mathf.Clamp(Globals.power_chance, 0,20);
							if( f > 0 && f <= Globals.power_chance ) {
								pelota.GetComponent<BasketballController>().setFuego(true);
							}
						}
					}
				}
			} 
			
			
			if( Globals.game_mode == GAMEMODE.LEVELS && Levels.remaining_balls == 0 ) {
				time = 0;
			}

			// The clock uses scaled deltaTime, while the end-of-round delays below use
			// realtimeSinceStartup, so those delays ignore the time scale.
			time -= Time.deltaTime; 
			if( time < 0 ) {
			 	time = 0;
			 	if( endGame ) {
			 		// After the round has ended, this only retries sending the best score, for as
			 		// long as it has not been sent.
			 		if( scoresend == false && Globals.game_mode == GAMEMODE.NORMAL ) {
				 		if( FB.IsLoggedIn ) {
				 			scoresend = true;
				 			facebook.sendScore(Globals.max_score, r => { print("new score sent: "+Globals.max_score); });
				 		}
			 		}
			 	} else if( end_time == 0 ) {
			 		// hasPlayedSound keeps the buzzer to one play per clock expiry; a purchase of
			 		// extra time clears it again.
			 		if( hasPlayedSound == false ) {
				 		AudioSource.PlayClipAtPoint(audio_buzzer,transform.position);
				 		hasPlayedSound = true;
			 		}
			 		// While the extra-time offer is open, main.extraTimeBehaviour runs every
			 		// frame. If Globals.im is null, the offer is closed at once. Either way it
			 		// closes after 5 real seconds, and the early return keeps end_time unset in
			 		// the meantime.
			 		if( (yetToBuyExtraTime && Globals.game_mode==GAMEMODE.NORMAL) || waitforanswer == true ) {
			 			if( time_to_buy == 0 ) {
			 				time_to_buy = Time.realtimeSinceStartup;
			 			}
			 			if( Globals.im != null) {
							main.extraTimeBehaviour(time_to_buy,true);	
						} else {
							main.extraTimeBehaviour(time_to_buy,false);
							yetToBuyExtraTime=false;
						}
						if( Time.realtimeSinceStartup - time_to_buy >  5 ) {
							main.extraTimeBehaviour(time_to_buy,false);
							yetToBuyExtraTime=false;
						}
			 			return;
			 		} else if( haspurchasedExtraTime ) {
			 			time = 30;
			 			hasPlayedSound = false;
			 			haspurchasedExtraTime = false;
			 			return;
			 		}
					// Marks the start of the 3-second wait and calls setCT(0) on any active
					// bullet-time or rampage power.
					end_time = Time.realtimeSinceStartup;
					foreach( PowerUp p in Globals.powers) {
						if( (p.getActive() && p.getId()==Globals.BULLET_TIME)  || 
						    (p.getActive() && p.getId()==Globals.RAMPAGE) ) {
						    p.setCT(0);
						}
					}
				} else if( Time.realtimeSinceStartup - end_time > 3 ) {
					// Setting endGame first sends later frames into the branch above, so the rest
					// of this block runs once per round.
					endGame = true;
					facebook.checkBestOfFriends(points);	
					foreach( PowerUp q in Globals.powers ) {
						q.setCT(0);
					}
					isNewRecord();
			 		if( scoresend == false && Globals.game_mode == GAMEMODE.NORMAL ) {
				 		if( FB.IsLoggedIn ) {
				 			
				 			scoresend = true;
				 			facebook.sendScore(Globals.max_score, r => { });
				 		}
			 		}
					Globals.games_played++;
					// Coins earned are the score-tier coins plus the coins collected from fire
					// balls.
					last_coins = last_coins_points + CoinRandom.coins_random;
					Globals.coins += last_coins;
					// save the star result
					if( Globals.game_mode == GAMEMODE.LEVELS && Levels.current_level_stars > 0 ) {
						if( Levels.current_level_stars > PlayerPrefs.GetInt("StarsLevel_"+Levels.current_level,0) ) {
							PlayerPrefs.SetInt("StarsLevel_"+Levels.current_level, Levels.current_level_stars);
						}
						int old_result = PlayerPrefs.GetInt("PointsLevel_"+Levels.current_level,0);
						if( points > old_result ) {
							PlayerPrefs.SetInt("PointsLevel_"+Levels.current_level, points);
						}
						PlayerPrefs.Save();
					} else {
						Levels.first_success = false;
					}
					Globals.saveData();
					mobileIntegration.trackEvent("coins","income","game coins",last_coins);
					bool found = false;
					// The star-collector achievement is sent only when at least one power is
					// enabled and every enabled power reports getUsed.
					foreach( PowerUp o in Globals.powers ) {
						if( o.isEnabled() ) {
							found = true;
							break;
						}
					}
					if( found ) {
						bool found_not_used = true;
						foreach( PowerUp p in Globals.powers ) {				
							if( p.isEnabled() ) {
								if( !p.getUsed() ) {
									found_not_used = false;
									break;
								}
							}
						}
						if( found_not_used ) {
							mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_STARCOLLECTOR );
						}
					}
					// Each of these flags starts true in startGame. The achievement also needs at
					// least one basket of that kind this round.
					if( Globals.b_hothand && Globals.b_atleastOnein ) {
						mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_HOTHAND );
					}
					if( Globals.b_2on2 && Globals.b_atleastOne2in ) {
						mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_2ON2 );
					}
					if( Globals.b_3on3 && Globals.b_atleastOne3in ) {
						mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_3ON3 );
					}
					if( Globals.b_atleastOne3in == false ) {
						mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_BADSHOOTER );
					}
					if( points < 10 ) {
						mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_GOHOME );
					}
					GameObject.Find("Main Camera/particles end").GetComponent<particle_win>().StartPlaying();
					GameObject.Find("Main Camera/particles end2").GetComponent<particle_win>().StartPlaying();
					game_gui.FindElement("pause").visible = false;
					game_gui.FindElement("pause_icon").visible = false;
					score_score_label.text = DefaultGUI.formatNumber(points.ToString());
					scoregui.FindElement("coins").text = string.Empty+last_coins;
					if( Globals.intentos > 0 ) {
						// Accuracy is floored: 7 of 9 gives floor(77.7) = 77, shown as "77%
						// (7/9)". The else branch avoids dividing by zero.
						scoregui.FindElement("aciertos").text = string.Empty+Mathf.Floor( ((Globals.aciertos+0.0f)*100.0f)/(Globals.intentos+0.0f) )+"% ("+Globals.aciertos+"/"+Globals.intentos+")";
					} else {
						scoregui.FindElement("aciertos").text = "0% (0/0)";
					}
					Globals.last_points = points;
					// Three-pointer rounds never show the new-record badge. Players not logged in
					// to Facebook also get a dialog pointing them to the ranking.
					if( Globals.game_mode != GAMEMODE.THREE_POINTER ) {
						if( new_record_achieved ) {
						    scoregui.FindElement("new_record").visible = true;
						    scoregui.FindElement("new_record").Fade(3);
						    scoregui.FindElement("new_record").Grow(3,3);
						    if( FB.IsLoggedIn == false ) {
						    	createInformation("NEW RECORD!!!","Great! You beat yourself!!! Share your score with the world, tap on RANKING!","OK",78);
						    }
						} 
					}
					Globals.new_record = new_record_achieved;
					scoregui.FindElement("share_button").visible = true;
					scoregui.FindElement("share_icon").visible = true;
					
					mobileIntegration.trackEvent("game","game_end","points",points);
					mobileIntegration.trackEvent("game","game_end","total_coins",Globals.coins);
					mobileIntegration.trackEvent("game","game_end","games_played",Globals.games_played);
					
					multiplier_gui.visible = false;
					main.goToScene(STATE.SCORE);
				}
			}
		}
	}

	/// <summary>
	/// Turns the alerta GUI into a single-button dialog. The id goes to MainMenu.selected_id for
	/// whatever handles the OK press.
	/// </summary>
	private void createInformation(string title, string text, string oktext, int _id) {
		MainMenu.selected_id = _id;
		alerta.FindElement("box").text = title;
		alerta.FindElement("label").text = text;
		alerta.FindElement("butno").visible = false;
		alerta.FindElement("butyes").visible = false;
		alerta.FindElement("butok").text = oktext;
		alerta.FindElement("butok").visible = true;

		alerta.enabled = true;
	}

	/// <summary>
	/// A score above the session best raises the consecutive counter, and the third consecutive
	/// rise sends an achievement; anything else resets the counter to 0. Returns true, and updates
	/// Globals.max_score, only when the all-time best is beaten.
	/// </summary>
	public bool isNewRecord() {
		if( points > Globals.session_max_score ) {
			Globals.n_consecutive_new_record++;
			if( Globals.n_consecutive_new_record >= 3 ) {
				mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_CONSTANTSUP );
			}
			Globals.session_max_score = points;
		} else {
			Globals.n_consecutive_new_record = 0;
		}
		if( points > Globals.max_score ) {
			Globals.max_score = points;
			return true;
		}
		return false;
	}

	public void OnTriggerExit( Collider other) {
		if( Globals.state == STATE.GAME ) {
			if( other.name == "ball" || other.name == "ball(Clone)" ) {
				// Only a ball moving down as it leaves the trigger counts, and is_basket stops the
				// same ball from scoring twice.
				if( other.rigidbody.velocity.y < 0 ) {
					BasketballController ball_script = other.transform.GetComponent<BasketballController>();			
					if( ball_script.is_basket == false ) {
						AudioSource.PlayClipAtPoint(audio_net,transform.position);
						Globals.b_atleastOnein = true;
						if( ball_script.tauler == 1 ) {
							mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_LUCKYSHOT );
						}
						ball_script.is_basket = true;
						int shot_points = ball_script.points;
						if( shot_points == 2 && Globals.b_atleastOne2in == false ) {
							Globals.b_atleastOne2in = true;
						}
						if( shot_points == 3 && Globals.b_atleastOne3in == false ) {
							Globals.b_atleastOne3in = true;
						}
						if( Globals.isPowerActive(Globals.BONUS ) ) {
							particle_emiter.particleSystem.Clear();
							particle_emiter2.particleSystem.Clear();
							particle_emiter.particleSystem.Play();
							particle_emiter2.particleSystem.Play();
							// With the bonus power active, the base 2 or 3 is replaced by the
							// power's inside or outside score.
							if( shot_points == 2 ) {
								shot_points = (Globals.getPower(Globals.BONUS) as PowerUpBonusScore).getScoreBaseIn();
							}else if( shot_points == 3 ) {
								shot_points = (Globals.getPower(Globals.BONUS) as PowerUpBonusScore).getScoreBaseOut();
							}
						} else if( Globals.isPowerActive(Globals.RAMPAGE ) ) {
							particle_emiter.particleSystem.Clear();
							particle_emiter2.particleSystem.Clear();
							particle_emiter.particleSystem.Play();
							particle_emiter2.particleSystem.Play();

							particle_emiter.particleSystem.Play();
							particle_emiter2.particleSystem.Play();
						}
						if( Globals.game_mode != GAMEMODE.THREE_POINTER ) {
							if( ball_script.is_clean ) {
								// A clean basket adds 1 before the multiplier and extends the
								// clean streak, with achievements at exactly 3, 6 and 9.
								newLogro("Clean!!!\n+1");
								shot_points++;
								baskets_clean_in_a_row++;
								if( baskets_clean_in_a_row == 3 ) {
									mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_3CLEANNET );
								} else if( baskets_clean_in_a_row == 6 ) {
									mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_6CLEANNET );
								} else if( baskets_clean_in_a_row == 9 ) {
									mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_9CLEANNET );
								}
							} else {
								baskets_clean_in_a_row = 0;
							}
						}
						// Example: a clean 3-pointer at x3 gives (3+1)*3 = 12 points. That reaches
						// the 10-point tier, and only the highest tier reached is sent.
						float p = shot_points * multiplier;
						points = (int)(points + p);
						Globals.aciertos++;
						if(  p >= 500 ) {
							mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_500POINTS );
						} else if(  p >= 100 ) {
							mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_100POINTS );
						} else if(  p >= 50 ) {
							mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_50POINTS );
						} else if(  p >= 25 ) {
							mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_25POINTS );
						} else if(  p >= 10 ) {
							mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_10POINTS );
						}
						if( Globals.game_mode == GAMEMODE.THREE_POINTER && points >= 30 ) {
							mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_TRIPLECONTEST );
						}
						if( MainMenu.b_scoreLoadFinish == true ) {
							calculateNextFriendScore();
						}
						hud.addLabel("+"+p.ToString());
						baskets_in_a_row++;
						if(Globals.game_mode == GAMEMODE.NORMAL ) {
							// The message uses the multiplier that takes effect from the next
							// frame: at 6 in a row it reads x3, matching 6/3+1.
							if( (baskets_in_a_row%3) == 0 ) {
								newLogro(baskets_in_a_row+" in a row!!!\nx"+((baskets_in_a_row/3)+1));
							}
							if( baskets_in_a_row == 3 ) {
								mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_3INAROW );
							} else if( baskets_in_a_row == 6 ) {
								mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_6INAROW );
							} else if( baskets_in_a_row == 9 ) {
								mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_9INAROW );
							} else if( baskets_in_a_row == 12 ) {
								mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_12INAROW );
							} else if( baskets_in_a_row == 15 ) {
								mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_ONFIRE );
							} 
							if( time <= 10 ) {
								f_quickdrawPoints = (int)(f_quickdrawPoints + p);
								if( f_quickdrawPoints >= 20 ) {
									f_quickdrawPoints = -10000; // so this only triggers once
									mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_QUICKDRAW );
								}
							} 
							// The clock can already be 0 while a ball is still in the air, and
							// such a basket still scores as long as the state is GAME.
							if( time <= 0 ) {
								mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_BUZZERBEATER );
								if( points > Globals.max_score ) {
									mobileIntegration.sendAchievementGame( mobileIntegration.LOGRO_SUPERBUZZERBEATER );
								}
							}
						}
						// Because this compares against Globals.max_score before isNewRecord
						// updates it at round end, the banner appears on the first basket that
						// passes the old best.
						if( new_record_achieved == false ) {
							if( points > Globals.max_score ) {
								newLogro("New record!!!");
								new_record_achieved = true;
							}
						}
						int coins_points = getCoinsPoints(points);
						// getCoinsPoints never falls as the score rises, so last_coins_points only
						// grows, and the coin animation plays once per tier reached.
						if( coins_points > last_coins_points ) {
							last_coins_points = coins_points;
							Coin.fireAnim();
						}
						if( ball_script.isOnFire() ) {
							// A fire ball grants a coin and starts a power-up draw only before the
							// clock runs out.
							if( time > 0 ) {
								CoinRandom.coins_random++;
								Coin.fireAnim();
								ball_script.setFuego(false);
								plus.startPowerUpSorteo();
							}
						}
						last_coins = last_coins_points + CoinRandom.coins_random;
						// para niveles comprobamos si ha pasado de nivel estrella:
						if( Globals.game_mode == GAMEMODE.LEVELS ) {
							// At most one star can be gained per basket; a basket that jumps two
							// thresholds earns the second star on the next basket.
							if( Levels.current_level_stars < 3 ) {
								if( points >= Levels.current_level_next_star ) {
									Levels.current_level_stars++;
									Levels.calculateNextStarPoints();
									game_gui.FindElement("levelstarpoints").text = DefaultGUI.formatNumber(Levels.current_level_next_star.ToString());
									game_gui.FindElement("levelstar"+Levels.current_level_stars).setTexture(2);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps a total score to tiered coins: below 5 gives 0, 37 gives 4, 120 gives 12 and 10000 or
	/// more gives 100.
	/// </summary>
	public int getCoinsPoints( int p ) {
		int coins_points = 0;
		if( p >= 5 && p < 10 ) {
			coins_points = 1;
		} else if( p >= 10 && p < 20 ) {
			coins_points = 2;
		} else if( p >= 20 && p < 30 ) {
			coins_points = 3;
		} else if( p >= 30 && p < 40 ) {
			coins_points = 4;
		} else if( p >= 40 && p < 50 ) {
			coins_points = 5;
		} else if( p >= 50 && p < 60 ) {
			coins_points = 6;
		} else if( p >= 60 && p < 70 ) {
			coins_points = 7;
		} else if( p >= 70 && p < 80 ) {
			coins_points = 8;
		} else if( p >= 80 && p < 90 ) {
			coins_points = 9;
		} else if( p >= 90 && p < 100 ) {
			coins_points = 10;
		} else if( p >= 100 && p < 150 ) {
			coins_points = 12;
		} else if( p >= 150 && p < 250 ) {
			coins_points = 15;
		} else if( p >= 250 && p < 500 ) {
			coins_points = 20;
		} else if( p >= 500 && p < 1000 ) {
			coins_points = 30;
		} else if( p >= 1000 && p < 10000 ) {
			coins_points = 50;
		} else if( p >= 10000 ) {
			coins_points = 100;
		} 
		
		return coins_points;
	}

	public void OnGUI() {
		if( Application.isLoadingLevel == true ) {
			return;
		}
		if( Globals.state == STATE.GAME  ) {
			if( endGame ) { } else {
				
				// The clock is shown rounded up, so 61.2 seconds reads "01:02" and 0.3 reads
				// "00:01" until it reaches zero.
				int m = (int)Mathf.Floor(Mathf.Ceil(time) / 60);
				int s = (int)(Mathf.Ceil(time)%60);
				tm_time.text = string.Empty+((m<10)?"0":"")+m+":"+((s<10)?"0":"")+s;	
				
				time_gui.text = tm_time.text;

				score_gui.text = DefaultGUI.formatNumber(string.Empty+points);
				pause_score_gui.text = score_gui.text;
				last_coins = last_coins_points + CoinRandom.coins_random;
				tm_score.text = string.Empty+points;
				coins_gui.text = string.Empty + last_coins;
				// Outside three-pointer mode the multiplier follows the streak; three-pointer mode
				// always uses 1.
				if( Globals.game_mode != GAMEMODE.THREE_POINTER ) {	
					multiplier = (baskets_in_a_row / 3) + 1;
					if( multiplier > 1 ) {
						multiplier_gui.text = "x"+multiplier;
						multiplier_gui.visible = true;
					} else {
						multiplier_gui.visible = false;
					}
				} else {
					multiplier_gui.visible = false;
					multiplier = 1;
				}
			}
			// The banners are drawn even after endGame, so a banner that is still fading finishes.
			showLogro();
			showHelpInGame();
		}
	}

	public static void showText( Rect r, string t, GUIStyle s ) {
		showText(r,t,s,Color.white);
	}

	/// <summary>
	/// Draws outlined text: four black copies offset by fontSize*0.025 right, down, left and up,
	/// then the coloured text at the original spot. A 40-point font gives a 1-pixel outline. The
	/// style is left with colour c, and the caller's rect is not moved because Rect is a struct.
	/// </summary>
	public static void showText( Rect r, string t, GUIStyle s, Color c ) {
		
		float width = s.fontSize * 0.025f;
		s.normal.textColor = Color.black;
		r.x += width;
		GUI.Label(r,t,s);
		r.x -= width;
		r.y += width;
		GUI.Label(r,t,s);
		r.x -= width;
		r.y -= width;
		GUI.Label(r,t,s);
		r.x += width;
		r.y -= width;
		GUI.Label(r,t,s);
		r.y += width;
		s.normal.textColor = c;
		GUI.Label(r,t,s);
	}

	public void calculateNextFriendScore() {
		// Hands the current score to main.setNextScorer. Update calls this once after scores load,
		// and OnTriggerExit calls it after every basket.
		main.setNextScorer(points);
	}
}
