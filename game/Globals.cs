/*
 * Holds the game's shared state as static fields and moves it between memory, encrypted
 * PlayerPrefs entries and a pipe-separated cloud string. loadData fills the fields and rebuilds
 * the six-entry powers list, which must happen before getPower, encodeAppState or the save methods
 * run, since they read that list. saveData writes every part locally and then either pushes
 * encodeAppState to the cloud or, when resolving a conflict, sends it through ResolveToCloud.
 * decodeAppState merges a cloud string into local state, keeping the larger values, and saves
 * again when anything changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Globals : MonoBehaviour
{
	[NonSerialized]
	public static bool b_rampage;

	[NonSerialized]
	public static bool debug_jordan;

	/// <summary>
	/// Game length, read elsewhere; 120 is its starting value.
	/// </summary>
	[NonSerialized]
	public static float game_time = 120;

	[NonSerialized]
	public static STATE state = STATE.MENU;

	[NonSerialized]
	public static GAMEMODE game_mode = GAMEMODE.NORMAL;

	[NonSerialized]
	public static int BONUS;

	[NonSerialized]
	public static int session_max_score;

	[NonSerialized]
	public static int max_score;

	[NonSerialized]
	public static int coins;

	[NonSerialized]
	public static int last_points;

	[NonSerialized]
	public static bool b_replay;

	[NonSerialized]
	public static bool b_replay_3p;

	[NonSerialized]
	public static bool b_replay_levels;

	[NonSerialized]
	public static int games_played;

	[NonSerialized]
	public static int n_consecutive_new_record;

	[NonSerialized]
	public static bool b_hothand;

	[NonSerialized]
	public static bool b_atleastOnein;

	[NonSerialized]
	public static bool b_2on2;

	[NonSerialized]
	public static bool b_atleastOne2in;

	[NonSerialized]
	public static bool b_3on3;

	[NonSerialized]
	public static bool b_atleastOne3in;

	[NonSerialized]
	public static Vector3 lastBallSpawnPos = Vector3.zero;

	[NonSerialized]
	public static float power_chance = 20;

	/// <summary>
	/// Three slots that start out null; nothing here fills them.
	/// </summary>
	[NonSerialized]
	public static PowerUp[] selected_powers = new PowerUp[3];

	/// <summary>
	/// Rebuilt as six PowerUp objects by loadData and by decodeAppState when the cloud copy wins;
	/// getPower and the other lookups search it by id, so list order only affects iteration.
	/// </summary>
	[NonSerialized]
	public static List<PowerUp> powers = new List<PowerUp>();

	/// <summary>
	/// Power ids passed to getPower and PowerUp.getTotalCostLevel; they must match the ids the
	/// PowerUp subclasses report through getId.
	/// </summary>
	[NonSerialized]
	public static int FREE_THROW = 1;

	[NonSerialized]
	public static int PRECISION = 2;

	[NonSerialized]
	public const int EXTRA = 3;

	[NonSerialized]
	public const int BULLET_TIME = 4;

	[NonSerialized]
	public const int RAMPAGE = 5;

	[NonSerialized]
	public static int MAX_POWERS = 6;

	public const int EXTEND_ARROW_1 = 100;

	public const int EXTEND_ARROW_2 = 101;

	[NonSerialized]
	public static inApp im;

	[NonSerialized]
	public static bool b_fakeShadow = true;

	[NonSerialized]
	public static bool b_app_rated;

	[NonSerialized]
	public static bool b_fb_liked;

	[NonSerialized]
	public static bool b_twitter_follow;
	[NonSerialized]
	public static int invitedFriends;
	[NonSerialized]
	public static int invFriendsCount;
	[NonSerialized]
	public static List<FBprofile> invFriendsArr = new List<FBprofile>();

	[NonSerialized]
	public static bool tutorial_shown;

	[NonSerialized]
	public static bool help_fire_shown;

	[NonSerialized]
	public static bool new_record;

	[NonSerialized]
	public static int intentos;

	[NonSerialized]
	public static int aciertos;

	/// <summary>
	/// Loaded by loadData from the "timestamp" key, falling back to the current time when that key
	/// is absent.
	/// </summary>
	[NonSerialized]
	private static string timestamp = string.Empty;

	[NonSerialized]
	public static bool help_in_game_showing;

	[NonSerialized]
	public static float help_in_game_time;

	[NonSerialized]
	public static string help_in_game_text = string.Empty;

	/// <summary>
	/// The start time comes from Time.realtimeSinceStartup, which keeps running when Time.timeScale
	/// is changed, so any expiry measured against it ignores slow motion.
	/// </summary>
	public static void showHelpInGame(string text)
	{
		help_in_game_text = text;
		help_in_game_time = Time.realtimeSinceStartup;
		help_in_game_showing = true;
	}

	/// <summary>
	/// Builds fields 0-2 as flags, 3 max score, 4 coins, 5 games played, 6-11 power levels, 12 paid
	/// achievement ids, 13 local time, 14 stars per level; e.g.
	/// "1|0|0|350|120|7|2|1|0|3|0|0|a:b:|…|3:2:0". decodeAppState reads these positions, so their
	/// order must stay in step.
	/// </summary>
	public static string encodeAppState()
	{
		string result = string.Empty;
		result += ((b_app_rated == false ? "0" : "1") + "|");
		result += ((b_fb_liked == false ? "0" : "1") + "|");
		result += ((b_twitter_follow == false ? "0" : "1") + "|");
		result += (max_score + "|");
		result += (coins + "|");
		result += (games_played + "|");
		// getPower returns null for an id missing from powers, so loadData must have built the
		// list before this runs.
		result += (getPower(BONUS).getLevel() + "|");
		result += (getPower(FREE_THROW).getLevel() + "|");
		result += (getPower(PRECISION).getLevel() + "|");
		result += (getPower(EXTRA).getLevel() + "|");
		result += (getPower(BULLET_TIME).getLevel() + "|");
		result += (getPower(RAMPAGE).getLevel() + "|");
		if (FacebookIntegration.achievements != null)
		{
			string logros = string.Empty;
			// Each paid id is followed by a colon, so the field ends in ':' and an empty id
			// appears when decodeAppState splits it.
			foreach (FBlogro logro in FacebookIntegration.achievements.Values)
			{
				if (logro.paid)
					logros += logro.id + ":";
			}
			result += (logros + "|");
		}
		else
		{
			result += "|";
		}
		result += DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
		result += "|";
		// Stars are read straight from PlayerPrefs, one colon-separated value per entry in
		// Levels.levels, with 0 for levels never played.
		for (int i = 0; i < Levels.levels.Length; i++)
		{
			int stars = PlayerPrefs.GetInt("StarsLevel_" + i, 0);
			if (i > 0) result += ":";
			result += stars;
		}
		return result;
	}

	public static void decodeAppState(string data)
	{
		decodeAppState(data, false);
	}

	/// <summary>
	/// Returns the cheapest next purchase: the unlock cost for a level-0 power, otherwise the
	/// level-up cost, skipping maxed powers; if all are maxed or the list is empty the 10000000
	/// sentinel comes back.
	/// </summary>
	public static int getMinCost()
	{
		int minCost = 10000000;
		for (int i = 0; i < powers.Count; i++)
		{
			if (powers[i].getLevel() < powers[i].getMaxLevel())
			{
				if (powers[i].getLevel() == 0)
				{
					if (powers[i].getUnlockCost() < minCost) minCost = powers[i].getUnlockCost();
				}
				else
				{
					if (powers[i].getLevelUpCost() < minCost) minCost = powers[i].getLevelUpCost();
				}
			}
		}
		return minCost;
	}

	/// <summary>
	/// Returns true when local state was changed from the cloud or when conflict is set; in either
	/// case it has already called saveData with commingFromCloud true, so no new SaveToCloud is
	/// sent, only ResolveToCloud on a conflict.
	/// </summary>
	public static bool decodeAppState(string data, bool conflict)
	{
		bool mustSaveState = false;
		if (data == null || data == string.Empty) mustSaveState = true;
		else
		{
			string[] newdata = data.Split("|".ToCharArray());
			// Strings under 13 fields are ignored and trigger a resave of local state; any field
			// that int.Parse cannot read throws FormatException.
			if (newdata.Length < 13) mustSaveState = true;
			else
			{
				int boBONUS = int.Parse(newdata[6]);
				int boFREE_THROW = int.Parse(newdata[7]);
				int boPRECISION = int.Parse(newdata[8]);
				int boEXTRA = int.Parse(newdata[9]);
				int boBULLET_TIME = int.Parse(newdata[10]);
				int boRAMPAGE = int.Parse(newdata[11]);
				string newlogros = newdata[12];
				// Comparar gastos...
				int bonusGastado = coins + PowerUp.getTotalCostLevel(BONUS, getPower(BONUS).getLevel()) + PowerUp.getTotalCostLevel(FREE_THROW, getPower(FREE_THROW).getLevel()) + PowerUp.getTotalCostLevel(PRECISION, getPower(PRECISION).getLevel()) + PowerUp.getTotalCostLevel(EXTRA, getPower(EXTRA).getLevel()) + PowerUp.getTotalCostLevel(BULLET_TIME, getPower(BULLET_TIME).getLevel()) + PowerUp.getTotalCostLevel(RAMPAGE, getPower(RAMPAGE).getLevel());
				int boGastado = int.Parse(newdata[4]) + PowerUp.getTotalCostLevel(BONUS, boBONUS) + PowerUp.getTotalCostLevel(FREE_THROW, boFREE_THROW) + PowerUp.getTotalCostLevel(PRECISION, boPRECISION) + PowerUp.getTotalCostLevel(EXTRA, boEXTRA) + PowerUp.getTotalCostLevel(BULLET_TIME, boBULLET_TIME) + PowerUp.getTotalCostLevel(RAMPAGE, boRAMPAGE);
				if (boGastado > bonusGastado)
				{
					// Powers are rebuilt at the cloud levels rather than adjusted in place, in the
					// same order loadData uses.
					powers.Clear();
					PowerUp boBONUSscore = new PowerUpBonusScore();
					PowerUp boFreeThrow = new PowerUpFreeThrow();
					PowerUp boPrecision = new PowerUpPrecision();
					PowerUp boExtra = new PowerUpExtraTime();
					PowerUp boBulletT = new PowerUpBulletTime();
					PowerUp boRampage = new PowerUpRampage();
					boBONUSscore.init(boBONUS, false);
					boExtra.init(boEXTRA, false);
					boPrecision.init(boPRECISION, false);
					boFreeThrow.init(boFREE_THROW, false);
					boBulletT.init(boBULLET_TIME, false);
					boRampage.init(boRAMPAGE, false);
					powers.Add(boBONUSscore);
					powers.Add(boExtra);
					powers.Add(boFreeThrow);
					powers.Add(boPrecision);
					powers.Add(boBulletT);
					powers.Add(boRampage);
					coins = int.Parse(newdata[4]);
					b_app_rated = newdata[0] == "1";
					b_fb_liked = newdata[1] == "1";
					b_twitter_follow = newdata[2] == "1";
					mustSaveState = true;
				}
				// Max score and games played are merged separately, each keeping the larger value,
				// so they can come from the cloud even when the spend comparison kept local
				// powers.
				int boMAX_score = int.Parse(newdata[3]);
				int boGames_played = int.Parse(newdata[5]);
				if (boMAX_score > max_score)
				{
					max_score = boMAX_score;
					mustSaveState = true;
				}
				if (boGames_played > games_played)
				{
					games_played = boGames_played;
					mustSaveState = true;
				}
				// Every id, including the empty one from the trailing colon, is stored as a paid
				// flag; existing flags are never cleared.
				foreach (string logro in newlogros.Split(":".ToCharArray()))
				{
					PlayerPrefs.SetInt("logro_" + logro + "_paid", 1);
				}
				// Field 13, the time, is skipped; a string without field 14 gives an empty array,
				// so every level's remote star count is taken as 0.
				string[] stars2 = newdata.Length > 14 ? newdata[14].Split(":".ToCharArray()) : new string[0];
				for (int i = 0; i < Levels.levels.Length; i++)
				{
					int stars = PlayerPrefs.GetInt("StarsLevel_" + i, 0);
					int starsB = 0;
					if (stars2.Length > i) starsB = int.Parse(stars2[i]);
					// Stars only go up: a level takes the cloud count only when it beats the local
					// one.
					if (starsB > stars)
					{
						PlayerPrefs.SetInt("StarsLevel_" + i, starsB);
						mustSaveState = true;
					}
				}
				PlayerPrefs.Save();
			}
		}
		if (mustSaveState || conflict) saveData(conflict, true);
		return mustSaveState ? mustSaveState : conflict;
	}

	/// <summary>
	/// First power with a matching id decides; an id not in the list gives false.
	/// </summary>
	public static bool isPowerActive(int num)
	{
		foreach (PowerUp power in powers)
		{
			if (power.getId() == num) return power.getActive();
		}
		return false;
	}

	public static bool isThereActivePower()
	{
		foreach (PowerUp power in powers)
		{
			if (power.getActive()) return true;
		}
		return false;
	}

	public static PowerUp getPower(int n)
	{
		foreach (PowerUp power in powers)
		{
			if (power.getId() == n)
				return power;
		}
		return null;
	}

	/// <summary>
	/// True when no power is at level 0, which an empty list also satisfies.
	/// </summary>
	public static bool checkChargedAchievement()
	{
		foreach (PowerUp power in powers)
		{
			if (power.getLevel() == 0)
				return false;
		}
		return true;
	}

	/// <summary>
	/// True only when each power is above 0 and at its max level.
	/// </summary>
	public static bool checkSuperChargedAchievement()
	{
		foreach (PowerUp power in powers)
		{
			if (power.getLevel() == 0 || power.getLevel() < power.getMaxLevel())
				return false;
		}
		return true;
	}

	private static void saveScore()
	{
		// The key depends on game_mode, and LEVELS mode uses a separate key per
		// Levels.current_level.
		string spref = "MAXSCORE";
		if (game_mode == GAMEMODE.THREE_POINTER)
			spref = "MAXSCORE_3P";
		else if (game_mode == GAMEMODE.COIN_RAMPAGE)
		{
			spref = "MAXSCORE_COIN_RAMPAGE";
			// In coin rampage mode max_score is set to 0 before it is stored, which also changes
			// the in-memory value.
			max_score = 0;
		}
		else if (game_mode == GAMEMODE.LEVELS)
			spref = "MAXSCORE_LEVEL_" + Levels.current_level;
		else if (game_mode == GAMEMODE.NORMAL)
			spref = "MAXSCORE";
		PlayerPrefs.SetString(spref, EncDec.Encrypt(max_score.ToString(), "SAVE_DATA_KEY"));
		PlayerPrefs.Save();
	}

	private static void saveCoins()
	{
		PlayerPrefs.SetString("COINS", EncDec.Encrypt(coins.ToString(), "SAVE_DATA_KEY"));
		PlayerPrefs.Save();
	}

	private static void savePowers()
	{
		foreach (PowerUp power in powers)
		{
			// Each level is stored under the power's own string id; loadData reads back the keys
			// BONUS, EXTRA, PRECISION, FREE_THROW, BULLET_TIME and RAMPAGE.
			PlayerPrefs.SetString(power.getSId(), EncDec.Encrypt(power.getLevel().ToString(), "SAVE_DATA_KEY"));
		}
		PlayerPrefs.Save();
	}

	private static void saveGamesPlayed()
	{
		PlayerPrefs.SetString("TIMES_PLAYED", EncDec.Encrypt(games_played.ToString(), "SAVE_DATA_KEY"));
		PlayerPrefs.Save();
	}

	private static void saveFbFriends()
	{
		PlayerPrefs.SetString("invitedFriends", EncDec.Encrypt(invitedFriends.ToString(), "SAVE_DATA_KEY"));
		// The count written is the list length, not invFriendsCount; loadData uses it to know how
		// many indexed entries to read.
		PlayerPrefs.SetString("invFriendsCount", EncDec.Encrypt(invFriendsArr.Count.ToString(), "SAVE_DATA_KEY"));
		for (int i = 0; i < invFriendsArr.Count; i++)
		{
			string nametempID = "invFriendsArrID" + i + "";
			PlayerPrefs.SetString(nametempID, EncDec.Encrypt(invFriendsArr[i].id.ToString(), "SAVE_DATA_KEY"));
			string nametempName = "invFriendsArrName" + i + "";
			PlayerPrefs.SetString(nametempName, EncDec.Encrypt(invFriendsArr[i].name.ToString(), "SAVE_DATA_KEY"));
			string nametempConf = "invFriendsArrConf" + i + "";
			PlayerPrefs.SetString(nametempConf, EncDec.Encrypt(invFriendsArr[i].confirmed.ToString(), "SAVE_DATA_KEY"));
		}
		PlayerPrefs.Save();
	}

	public static void saveData()
	{
		saveData(false, false);
	}

	/// <summary>
	/// All local parts are written first so the cloud string built afterwards matches them;
	/// commingFromCloud suppresses the upload when the data just came from the cloud.
	/// </summary>
	public static void saveData(bool conflict, bool commingFromCloud)
	{
		saveScore();
		saveCoins();
		savePowers();
		saveGamesPlayed();
		saveFbFriends();
		if (conflict)
		{
			FacebookIntegration.ResolveToCloud(encodeAppState());
		}
		else if (!commingFromCloud)
		{
			// The timestamp key is updated only for ordinary local saves, not for conflict or
			// cloud-driven saves.
			PlayerPrefs.SetString("timestamp", DateTime.Now.ToString("yyyy-MM-dd H:mm:ss"));
			FacebookIntegration.SaveToCloud(encodeAppState());
		}
	}

	// Solo reinicia la puntuación máxima del momento segun el modo de juego.
	public static void reloadMaxScore()
	{
		string spref = "MAXSCORE";
		if (game_mode == GAMEMODE.THREE_POINTER)
			spref = "MAXSCORE_3P";
		else if (game_mode == GAMEMODE.COIN_RAMPAGE)
			spref = "MAXSCORE_COIN_RAMPAGE";
		else if (game_mode == GAMEMODE.LEVELS)
			spref = "MAXSCORE_LEVEL_" + Levels.current_level;
		else if (game_mode == GAMEMODE.NORMAL)
			spref = "MAXSCORE";
		string tmp = PlayerPrefs.GetString(spref, string.Empty);
		if (tmp == string.Empty) max_score = 0;
		else max_score = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
		// Coin rampage reads its stored value but then always reports 999999.
		if (game_mode == GAMEMODE.COIN_RAMPAGE) max_score = 999999;
	}

	/// <summary>
	/// Reads the best score for level l without touching max_score; 0 when nothing is stored.
	/// </summary>
	public static int getScoreLevel(int l)
	{
		string tmp = PlayerPrefs.GetString("MAXSCORE_LEVEL_" + l, string.Empty);
		int score = 0;
		if (tmp == string.Empty) score = 0;
		else score = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
		return score;
	}

	// Se carga todo.
	public static void loadData()
	{
		// Only the normal-mode best score is read here; reloadMaxScore reads the score for the
		// current mode.
		timestamp = PlayerPrefs.GetString("timestamp", DateTime.Now.ToString("yyyy-MM-dd H:mm:ss"));
		string tmp = PlayerPrefs.GetString("MAXSCORE", string.Empty);
		if (tmp == string.Empty) max_score = 0;
		else max_score = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
		tmp = PlayerPrefs.GetString("COINS", string.Empty);
		if (tmp == string.Empty) coins = 0;
		else coins = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
		tmp = PlayerPrefs.GetString("invitedFriends", string.Empty);
		// invitedFriends is parsed only when invFriendsCount is also stored; otherwise it keeps
		// the 0 set just before or its earlier value.
		if (tmp == string.Empty) invitedFriends = 0;
		string tmp2 = PlayerPrefs.GetString("invFriendsCount", string.Empty);
		if (tmp2 == string.Empty) invFriendsCount = 0;
		else
		{
			invitedFriends = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
			invFriendsCount = int.Parse(EncDec.Decrypt(tmp2, "SAVE_DATA_KEY"));
			for (int i = 0; i < invFriendsCount; i++)
			{
				string nametempID = "invFriendsArrID" + i + "";
				string tmp3 = PlayerPrefs.GetString(nametempID, string.Empty);
				var id = EncDec.Decrypt(tmp3, "SAVE_DATA_KEY");
				string nametempName = "invFriendsArrName" + i + "";
				string tmp4 = PlayerPrefs.GetString(nametempName, string.Empty);
				var name = EncDec.Decrypt(tmp4, "SAVE_DATA_KEY");
				string nametempConf = "invFriendsArrConf" + i + "";
				string tmp5 = PlayerPrefs.GetString(nametempConf, string.Empty);
				var conf = EncDec.Decrypt(tmp5, "SAVE_DATA_KEY");
				// Entries are added to whatever invFriendsArr already holds.
				invFriendsArr.Add(FBprofile.FBinvitation(id, name, conf));
			}
		}
		tmp = PlayerPrefs.GetString("TIMES_PLAYED", string.Empty);
		if (tmp == string.Empty) games_played = 0;
		else games_played = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
		// Missing keys give defaults: bonus score and extra time start at level 1, the other four
		// at level 0.
		powers.Clear();

		PowerUp powerUpBonusScore = new PowerUpBonusScore();
		PowerUp powerUpFreeThrow = new PowerUpFreeThrow();
		PowerUp powerUpPrecision = new PowerUpPrecision();
		PowerUp powerUpExtraTime = new PowerUpExtraTime();
		PowerUp powerUpBulletTime = new PowerUpBulletTime();
		PowerUp powerUpRampage = new PowerUpRampage();
		int level;
		tmp = PlayerPrefs.GetString("BONUS", string.Empty);
		if (tmp == string.Empty)
		{
			powerUpBonusScore.init(1, false);
		}
		else
		{
			level = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
			powerUpBonusScore.init(level, false);
		}
		tmp = PlayerPrefs.GetString("EXTRA", string.Empty);
		if (tmp == string.Empty)
		{
			powerUpExtraTime.init(1, false);
		}
		else
		{
			level = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
			powerUpExtraTime.init(level, false);
		}
		tmp = PlayerPrefs.GetString("PRECISION", string.Empty);
		if (tmp == string.Empty)
		{
			powerUpPrecision.init(0, false);
		}
		else
		{
			level = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
			powerUpPrecision.init(level, false);
		}
		tmp = PlayerPrefs.GetString("FREE_THROW", string.Empty);
		if (tmp == string.Empty)
		{
			powerUpFreeThrow.init(0, false);
		}
		else
		{
			level = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
			powerUpFreeThrow.init(level, false);
		}
		tmp = PlayerPrefs.GetString("BULLET_TIME", string.Empty);
		if (tmp == string.Empty)
		{
			powerUpBulletTime.init(0, false);
		}
		else
		{
			level = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
			powerUpBulletTime.init(level, false);
		}
		tmp = PlayerPrefs.GetString("RAMPAGE", string.Empty);
		if (tmp == string.Empty)
		{
			powerUpRampage.init(0, false);
		}
		else
		{
			level = int.Parse(EncDec.Decrypt(tmp, "SAVE_DATA_KEY"));
			powerUpRampage.init(level, false);
		}
		powers.Add(powerUpBonusScore);
		powers.Add(powerUpExtraTime);
		powers.Add(powerUpFreeThrow);
		powers.Add(powerUpPrecision);
		powers.Add(powerUpBulletTime);
		powers.Add(powerUpRampage);
		tmp = PlayerPrefs.GetString("app_rated", string.Empty);
		if (tmp == string.Empty)
			b_app_rated = false;
		else
			b_app_rated = EncDec.Decrypt(tmp, "SAVE_DATA_KEY") == "app_good";
		tmp = PlayerPrefs.GetString("fb_liked", string.Empty);
		if (tmp == string.Empty)
			b_fb_liked = false;
		else
			b_fb_liked = EncDec.Decrypt(tmp, "SAVE_DATA_KEY") == "fb_liked";
		tmp = PlayerPrefs.GetString("twitter_follow", string.Empty);
		if (tmp == string.Empty)
			b_twitter_follow = false;
		else
			b_twitter_follow = EncDec.Decrypt(tmp, "SAVE_DATA_KEY") == "twitter_follow";
	}

	public static void setAppRated()
	{
		b_app_rated = true;
		PlayerPrefs.SetString("app_rated", EncDec.Encrypt("app_good", "SAVE_DATA_KEY"));
		PlayerPrefs.Save();
	}

	public static void setFBLiked()
	{
		b_fb_liked = true;
		PlayerPrefs.SetString("fb_liked", EncDec.Encrypt("fb_liked", "SAVE_DATA_KEY"));
		PlayerPrefs.Save();
	}

	public static void setTwitterFollow()
	{
		b_twitter_follow = true;
		PlayerPrefs.SetString("twitter_follow", EncDec.Encrypt("twitter_follow", "SAVE_DATA_KEY"));
		PlayerPrefs.Save();
	}
}
