/*
 * Sets up a power-up selection screen and starts a game round from it. Start sizes and places the
 * screen rectangles against a 768x1024 reference and loads the ball prefab. onPressedYes and
 * onPressedNo act on a pending unlock or level-up: on yes, the cost is taken from Globals.coins,
 * the power is changed and the data is saved. startGame turns on only the powers held in the three
 * Globals.selected_powers slots, tells the camera, basket and power-up scripts to start, and
 * spawns the ball, so Start must have run first.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PowerSeletion : MonoBehaviour
{
	public GUISkin coolskin;

	public camera cam_script;

	public basket basket_script;

	public PowerUpController plus;

	public Texture[] tex_powers;

	/// <summary>
	/// Filled by Start from the "ball" resource and cloned once in each startGame call.
	/// </summary>
	private UnityEngine.Object ball_object;

	private Rect rect_start;

	private Rect rect_power_original;

	private Rect rect_power;

	private Rect rect_power_original_1;

	private Rect rect_power_1;

	/// <summary>
	/// Rows in the scroll list are laid out from rect_power_original_1, with rect_select,
	/// rect_update, rect_plabel and rect_pinfo placed against it.
	/// </summary>
	private int n_selected;

	private float btn_power_width;

	private float btn_power_height;

	public float button_offset;

	public float power_offsetY;

	public float power_width;

	public float power_height;

	public Rect tex_rect;

	public float powertex_width;

	public float powertex_height;

	public float icon_tex_offset_x;

	public float icon_tex_offset_y;

	public Rect rect_select;

	public Rect rect_select_original;

	public float select_width;

	public float select_height;

	public Rect rect_update;

	public Rect rect_update_original;

	public float update_width;

	public float update_height;

	public Rect rect_back;

	public Rect rect_plabel_original;

	public Rect rect_plabel;

	public Rect rect_pinfo_original;

	public Rect rect_pinfo;

	private int casellaSelected;

	public int state;

	public float ratio;

	private PowerUp powerToUnlock;

	private PowerUp powerToLevelUp;

	/// <summary>
	/// Set back to true after each yes or no answer, whatever the id.
	/// </summary>
	private bool b_enabled;

	private Rect rect_coins;

	private Vector2 scrollViewVector;

	private Rect rect_scrollScreenView;

	private Rect rect_scrollTotal;

	private bool scrolling;

	private float scrollStart;

	private float scroll_speed;

	/// <summary>
	/// Sizes are scaled from a 768-wide, 1024-high reference layout, so a value like 300 at width
	/// 768 stays 300 and grows with the screen.
	/// </summary>
	public virtual void Start()
	{
		powerToUnlock = null;
		powerToLevelUp = null;
		b_enabled = true;
		ratio = (float)Screen.width / Screen.height;
		ball_object = Resources.Load("ball");
		// The product and division here are integer math, truncated before becoming float: at
		// width 1080, 300*1080/768 gives 421, not 421.875.
		float start_width = 300 * Screen.width / 768;
		float start_height = 100 * Screen.height / 1024;
		rect_start = new Rect(Screen.width / 2 - start_width / 2f, Screen.height * 0.8f, start_width, start_height);
		btn_power_width = 180f * Screen.width / 768;
		btn_power_height = 100f * Screen.width / 1024;
		button_offset = 30f * Screen.width / 768;
		power_offsetY = 0f;
		// Puts the button one button width plus button_offset left of a centred button; at width
		// 768 that is 384 - 90 - 30 - 180 = 84.
		rect_power_original = new Rect(Screen.width / 2 - btn_power_width / 2f - button_offset - btn_power_width, Screen.height * 0.5f, btn_power_width, btn_power_height);
		power_width = Screen.width - 18;
		power_height = 270 * Screen.height / 1024;
		rect_power_original_1 = new Rect(0f, 0f, power_width, power_height);
		powertex_width = power_height * 0.3f;
		powertex_height = powertex_width;
		icon_tex_offset_x = 0f;
		icon_tex_offset_y = 0f;
		select_width = 100 * Screen.width / 768;
		select_height = power_height * 0.5f;
		rect_select_original = new Rect(rect_power_original_1.x + power_width - select_width, rect_power_original_1.y, select_width, select_height);
		rect_select = rect_select_original;
		update_width = 100 * Screen.width / 768;
		update_height = power_height * 0.5f;
		rect_update_original = new Rect(rect_power_original_1.x + power_width - select_width, rect_power_original_1.y + select_height, update_width, update_height);
		rect_update = rect_select_original;
		tex_rect = default(Rect);
		float back_size = Screen.width * 0.08f;
		rect_back = new Rect(3f, Screen.height - 3f - back_size, back_size, back_size);
		float plabel_height = 30f * Screen.height / 1024;
		rect_plabel_original = new Rect(rect_power_original_1.x, rect_power_original_1.y + powertex_height + 2f, powertex_width, plabel_height);
		float pinfo_width = power_width - powertex_width - icon_tex_offset_x - select_width - 10f;
		float pinfo_height = power_height * 0.8f;
		rect_pinfo_original = new Rect(rect_power_original_1.x + powertex_width + icon_tex_offset_x + 15f, rect_power_original_1.y + 20f * Screen.height / 1024, pinfo_width, pinfo_height);
		rect_coins = new Rect(0f, 0f, Screen.width, Screen.height * 0.0399f);
		rect_scrollScreenView = new Rect(0f, Screen.height * 0.05f, Screen.width, Screen.height - Screen.height * 0.15f);
		// The scrollable content is one row of power_height plus power_offsetY for each of the
		// Globals.MAX_POWERS powers.
		rect_scrollTotal = new Rect(0f, 0f, power_width, (power_height + power_offsetY) * Globals.MAX_POWERS);
		state = 0;
	}

	/// <summary>
	/// Id 0 confirms an unlock and id 1 confirms a level-up. The achievement checks run even when
	/// no power is pending.
	/// </summary>
	public virtual void onPressedYes(int id)
	{
		if (id == 0)
		{
			if (powerToUnlock != null)
			{
				// Coins are taken before the power changes, and saveData then stores both the new
				// coin count and the power state.
				Globals.coins -= powerToUnlock.getUnlockCost();
				powerToUnlock.unlock();
				Globals.saveData();
			}
			if (Globals.checkChargedAchievement())
			{
				Debug.Log("charged unlocked");
				mobileIntegration.sendAchievementGame(mobileIntegration.LOGRO_CHARGED);
			}
		}
		else if (id == 1)
		{
			if (powerToLevelUp != null)
			{
				Globals.coins -= powerToLevelUp.getLevelUpCost();
				powerToLevelUp.levelUp();
				Globals.saveData();
			}
			if (Globals.checkSuperChargedAchievement())
			{
				Debug.Log("super charged unlocked");
				mobileIntegration.sendAchievementGame(mobileIntegration.LOGRO_SUPERCHARGED);
			}
		}
		b_enabled = true;
	}

	/// <summary>
	/// Clears only the pending power for the given id, so a later yes with that id changes nothing
	/// until a new power is set.
	/// </summary>
	public virtual void onPressedNo(int id)
	{
		if (id == 0)
		{
			powerToUnlock = null;
		}
		else if (id == 1)
		{
			powerToLevelUp = null;
		}
		b_enabled = true;
	}

	public virtual void onPressedOk(int id)
	{
	}

	/// <summary>
	/// Picks the text by power id first, then by level. Levels 1 and 2 show the current and next
	/// effect, level 3 shows only the current effect, and any other level, such as a
	/// not-yet-unlocked power, shows only the first-level effect. An id that matches none of the
	/// six constants gives null.
	/// </summary>
	public virtual string getDescriptionForPower(PowerUp p)
	{
		int id = p.getId();
		// For BONUS the points are 3 to the power of the level: at level 2 the text reads current
		// +9 and next +27.
		return id == Globals.BONUS
			? p.getLevel() == 1
				? "Improves your base points for a fixed time.\n\nCurrent level : +" + Mathf.Pow(3f, p.getLevel()) + " base points.\nNext level : +" + Mathf.Pow(3f, p.getLevel() + 1) + " base points."
				: p.getLevel() == 2
					? "Improves your base points for a fixed time.\n\nCurrent level : +" + Mathf.Pow(3f, p.getLevel()) + " base points.\nNext level : +" + Mathf.Pow(3f, p.getLevel() + 1) + " base points."
					: p.getLevel() == 3
						? "Improves your base points for a fixed time.\n\nCurrent level : +" + Mathf.Pow(3f, p.getLevel()) + " base points."
						: "Improves your base points for a fixed time.\n\nNext level : +" + Mathf.Pow(3f, 1f) + " bonus points."
			: id == Globals.FREE_THROW
				? p.getLevel() == 1
					? "Shoot from the free throw line for a fixed time.\n\nCurrent level : free throw.\nNext level : 1 meter closer."
					: p.getLevel() == 2
						? "Shoot from the free throw line for a fixed time.\n\nCurrent level : 1 meter closer.\nNext level : 2 meter closer."
						: p.getLevel() == 3
							? "Shoot from the free throw line for a fixed time.\n\nCurrent level : 2 meter closer."
							: "Shoot from the free throw line for a fixed time.\n\nNext level : free throw."
				: id == Globals.PRECISION
					? p.getLevel() == 1
						? "Increase your precision for a fixed time.\n\nCurrent level : +25% aim.\nNext level : +60% aim."
						: p.getLevel() == 2
							? "Increase your precision for a fixed time.\n\nCurrent level : +60% aim.\nNext level : +95% aim."
							: p.getLevel() == 3
								? "Increase your precision for a fixed time.\n\nCurrent level : +95% aim."
								: "Increase your precision for a fixed time.\n\nNext level : 25% aim."
					: id == Globals.EXTRA
						? p.getLevel() == 1
							? "Gives you extra time.\n\nCurrent level : +8 seconds.\nNext level : +12 seconds."
							: p.getLevel() == 2
								? "Gives you extra time.\n\nCurrent level : +12 seconds.\nNext level : +15 seconds."
								: p.getLevel() == 3
									? "Gives you extra time.\n\nCurrent level : +15 seconds."
									: "Gives you extra time.\n\nNext level : +8 seconds."
						: id == Globals.BULLET_TIME
							? p.getLevel() == 1
								? "Slows down time.\n\nCurrent level : slows time for 5 seconds.\nNext level : slows even more time for 10 seconds."
								: p.getLevel() == 2
									? "Slows down time.\n\nCurrent level : slows even more time for 10 seconds.\nNext level : almost freezes time for 30 seconds."
									: p.getLevel() == 3
										? "Slows down time.\n\nCurrent level : almost freezes time for 30 seconds."
										: "Slows down time.\n\nNext level : slows time for 5 seconds."
							: id == Globals.RAMPAGE
								? p.getLevel() == 1
									? "You are on fire and score every basket you shoot.\n\nCurrent level : 2 second duration.\nNext level : 4 second duration."
									: p.getLevel() == 2
										? "You are on fire and score every basket you shoot.\n\nCurrent level : 4 second duration.\nNext level : 8 second duration."
										: p.getLevel() == 3
											? "You are on fire and score every basket you shoot.\n\nCurrent level : 8 second duration."
											: "You are on fire and score every basket you shoot.\n\nNext level : 2 second duration."
								: null;
	}

	/// <summary>
	/// Every power is disabled first, so a power left on from an earlier round stays off unless it
	/// is in a slot now.
	/// </summary>
	public virtual void startGame()
	{
		foreach (PowerUp p in Globals.powers)
		{
			p.setEnabled(false);
		}
		// Only three slots are read, and empty (null) slots are skipped.
		for (int i = 0; i < 3; i++)
		{
			if (Globals.selected_powers[i] != null)
			{
				// The slot entry is looked up again by id, so the enabled flag lands on the
				// matching object in Globals.powers.
				Globals.getPower(Globals.selected_powers[i].getId()).setEnabled(true);
			}
		}
		Globals.state = STATE.GAME;
		cam_script.startGame();
		basket_script.startGame();
		plus.startGame();
		Globals.state = STATE.GAME;
		// The ball is spawned at the world origin after the other scripts have started.
		Instantiate(ball_object,Vector3.zero,Quaternion.identity);
	}

	/// <summary>
	/// True when any of the three selection slots holds a power with this id; empty slots never
	/// match.
	/// </summary>
	private bool isPowerAssigned(int id)
	{
		for (int i = 0; i < 3; i++)
		{
			if (Globals.selected_powers[i] != null && Globals.selected_powers[i].getId() == id)
			{
				return true;
			}
		}
		return false;
	}
}
