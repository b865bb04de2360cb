/*
 * Plays the game through its screens as a player would. Each fact starts a fresh install via Host,
 * taps named GUI elements, and throws with Host.Shoot or Player. It then checks Globals.state, HUD
 * texts, PlayerPrefs keys and the Phone log. PlayLevel is the shared route from the menu into a
 * level game; the level and coin rampage facts use it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game modes and screens played through, as the example runs the game.</summary>
public class GameplayTests
{
	[Fact]
	public void StartShowsMenuWithSavedCoins()
	{
		Host.Start();
		// Saved, then Restart, which keeps the PlayerPrefs file. The header must show the coins
		// read back.
		Globals.coins = 250;
		Globals.saveData();
		Host.Restart();
		Assert.Equal(STATE.MENU, Globals.state);
		Assert.True(Host.Gui("GUIMain").enabled);
		Assert.Equal("Coins: 250", Host.Text("GUIHeader", "head"));
		// The phone log's first entry must contain inicializar, and exactly two entries must start
		// with notification.
		Assert.Contains("inicializar", Phone.Log[0]);
		Assert.Equal(2, Phone.Log.FindAll(l => l.StartsWith("notification")).Count);
	}

	[Fact]
	public void FrenzyGameScoresAndCreditsCoins()
	{
		Host.Start();
		Host.StartFrenzy();
		Assert.Equal(STATE.GAME, Globals.state);
		// StartFrenzy ran one second of frames, so the two-minute clock reads about 119.
		Assert.InRange(basket.time, 118f, 120f);
		Host.Shoot(true);
		Host.Shoot(true);
		int points = basket.points;
		// Two baskets must give at least 4 points.
		Assert.True(points >= 4);
		Host.EndGame();
		Assert.Equal(STATE.SCORE, Globals.state);
		Assert.Equal(DefaultGUI.formatNumber(points.ToString()), Host.Text("GUIScore", "punt"));
		// The first game's points become the best score.
		Assert.Equal(points, Globals.max_score);
		int coins = Globals.coins;
		Assert.True(coins > 0);
		Host.CloseAlert();
		Player.Back(); // from the results to the menu, in the same scene
		Host.StartFrenzy();
		// A new game starts from zero points.
		Assert.Equal(0, basket.points);
		Host.EndGame();
		Assert.Equal(STATE.SCORE, Globals.state);
		Host.CloseAlert();
		Host.Tap("GUIScore", "share_button"); // no record this time
		// The last logged share must begin with this text.
		Assert.StartsWith("share I've just got a new great score!", Phone.Log.FindLast(l => l.StartsWith("share ")));
		Host.Restart();
		// Coins credited after the game survive a restart, so they were saved.
		Assert.Equal(coins, Globals.coins);
	}

	[Fact]
	public void ThreePointContestEndsAfter25Throws()
	{
		Host.Start();
		Host.Tap("GUIMain", "powerupbut");
		Assert.Equal(GAMEMODE.THREE_POINTER, Globals.game_mode);
		// The contest clock starts at 30 seconds.
		Assert.InRange(basket.time, 29.9f, 30f);
		string values = "";
		for (int i = 0; i < 25; i++)
		{
			// The first character of the ball's value, recorded before each throw.
			values += Host.Text("GUIGame", "base_points")[0];
			Assert.True(Player.Swipe(0.4f, 0.1f) && Player.Basket() && Player.Floor());
			// The clock drops to exactly 0 only with the 25th throw, so the contest ends by
			// throws, not by time.
			Assert.Equal(i == 24, basket.time == 0);
			Host.Wait(0.6f);
		}
		// Five racks of four 1-point balls and one 2-point ball.
		Assert.Equal(string.Concat(Enumerable.Repeat("11112", 5)), values);
		Host.Wait(3);
		Assert.Equal(STATE.SCORE, Globals.state);
		// Worked: 5 × (4 × 1 + 2) = 30 points when every throw scores.
		Assert.Equal("30", Host.Text("GUIScore", "punt"));
	}

	/// <summary>From the menu into level i's game, past the pop-up and the power selection.</summary>
	internal static void PlayLevel(int level)
	{
		// level is a zero-based index into the levelbutton array.
		Host.Tap("GUIMain", "playbut");
		Host.Tap("GUILevels", "levelbutton", level);
		Host.Tap("GUILevels", "playbut");
		Host.CloseAlert();
		Host.Tap("GUIPowerSelection", "playbut");
		// One second of frames lets the game start before the mode is checked.
		Host.Wait(1);
		Assert.Equal(GAMEMODE.LEVELS, Globals.game_mode);
	}

	[Fact]
	public void LevelStarsSavedAndNextLevelUnlocked()
	{
		Host.Start();
		Host.Tap("GUIMain", "playbut");
		// A non-null reason means the tap did not reach the game: level 2 is still locked.
		Assert.NotNull(Player.Tap("GUILevels", "levelbutton", 1));
		Host.Tap("GUILevels", "levelbutton", 0);
		// Level 1's pop-up: name, target points, time and balls.
		Assert.Equal(new[] { "Level 1", "10", "01:00", "20 balls" },
			new[] { "level_name", "level_points", "time_label", "balls_label" }.Select(e => Host.Text("GUILevels", e)));
		// The first back closes the pop-up and the second leaves the levels screen.
		Host.Tap("GUILevels", "backbut");
		Host.Tap("GUILevels", "backbut");
		PlayLevel(0);
		Assert.Equal("20", Host.Text("GUIGame", "ballsleft"));
		// Eight baskets out of twenty balls.
		for (int i = 0; i < 20; i++) Host.Shoot(i < 8);
		Assert.Equal("0", Host.Text("GUIGame", "ballsleft"));
		Host.Wait(3);
		Assert.Equal(STATE.SCORE, Globals.state);
		int points = basket.points;
		// Stars and points are stored per level under keys ending in the level index.
		Assert.Equal(3, PlayerPrefs.GetInt("StarsLevel_0", 0));
		Assert.Equal(points, PlayerPrefs.GetInt("PointsLevel_0", 0));
		Assert.Equal(points, Globals.getScoreLevel(0));
		Host.CloseAlert();
		Host.Tap("GUIScore", "backbut");
		Host.Tap("GUIMain", "playbut");
		// Level 1's button shows its third star.
		Assert.True(Host.Gui("GUILevels").FindElement("levelstars3").array_data[0].visible);
		// Level 2 now opens, so it has been unlocked.
		Host.Tap("GUILevels", "levelbutton", 1);
		Assert.Equal("Level 2", Host.Text("GUILevels", "level_name"));
		Host.Tap("GUILevels", "backbut");
		Host.Tap("GUILevels", "levelbutton", 0);
		// The level pop-up shows the best points, formatted.
		Assert.Equal(DefaultGUI.formatNumber(points.ToString()), Host.Text("GUILevels", "completepoints"));
		Host.Tap("GUILevels", "backbut");
		Host.Tap("GUILevels", "backbut");
		PlayLevel(0); // played again for fewer stars: the best stay
		for (int i = 0; i < 20; i++) Host.Shoot(i < 4);
		Host.Wait(3);
		// Four baskets give only one or two stars, yet the stored three stay.
		Assert.InRange(Levels.current_level_stars, 1, 2);
		Assert.Equal(3, PlayerPrefs.GetInt("StarsLevel_0", 0));
	}

	[Fact]
	public void CoinRampageAfterFirstSixthLevelSuccessCountsEachCoinOnce()
	{
		// Runs before launch: levels 0–4 get a star, so the sixth level (index 5) can be played.
		Host.Start(before: () => { for (int i = 0; i < 5; i++) PlayerPrefs.SetInt("StarsLevel_" + i, 1); });
		PlayLevel(5);
		Host.EndGame(); // failed: the replay goes back to the levels
		Host.Tap("GUIScore", "replaybut");
		// Replaying after a failure goes back to the level list, not into the game.
		Assert.Equal(STATE.LEVELS, Globals.state);
		Host.Tap("GUILevels", "backbut");
		PlayLevel(5);
		// Five baskets are enough for one star.
		for (int i = 0; i < 5; i++) Host.Shoot(true);
		Host.EndGame();
		Assert.Equal(STATE.SCORE, Globals.state);
		Assert.Equal(1, PlayerPrefs.GetInt("StarsLevel_5", 0));
		Host.CloseAlert();
		// The replay after the first success on this level starts a coin rampage game instead.
		Host.Tap("GUIScore", "replaybut");
		Assert.Equal(GAMEMODE.COIN_RAMPAGE, Globals.game_mode);
		Assert.Equal(STATE.GAME, Globals.state);
		// A 20-second clock.
		Assert.InRange(basket.time, 19.9f, 20f);
		GameObject[] coins = GameObject.FindGameObjectsWithTag("CoinRampage");
		// The rampage places 200 objects tagged CoinRampage.
		Assert.Equal(200, coins.Length);
		int before = Globals.coins;
		Host.Wait(1);
		Assert.True(Player.Swipe() && Player.Coin(3));
		// Every coin receives a trigger with the ball's collider, so any coin the throw already
		// hit is triggered twice. The count must still be 200.
		foreach (GameObject c in coins) c.SendMessage("OnTriggerEnter", Player.Ball(true).GetComponent<Collider>());
		Host.Wait(0.1f);
		Assert.Equal("200", Host.Text("GUIGame", "coins"));
		Host.EndGame();
		// The rampage coins are credited to the saved total when the game ends.
		Assert.Equal(before + 200, Globals.coins);
	}

	[Fact]
	public void PauseStopsTimeUntilResumedOrExited()
	{
		Host.Start();
		Host.StartFrenzy();
		Host.Tap("GUIGame", "pause");
		Assert.Equal(STATE.PAUSE, Globals.state);
		Assert.True(Host.Gui("GUIPause").enabled);
		float clock = basket.time;
		Host.Wait(2);
		// Pausing sets the time scale to 0, so two seconds of frames leave the clock unchanged.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(clock, basket.time);
		Host.Tap("GUIPause", "resumebut");
		Host.Wait(1);
		Assert.Equal(STATE.GAME, Globals.state);
		// After resume the clock runs again.
		Assert.True(basket.time < clock);
		// Back during a game pauses it and does not quit.
		Player.Back();
		Assert.Equal(STATE.PAUSE, Globals.state);
		Assert.False(Engine.QuitRequested);
		Assert.Equal(0, Time.timeScale);
		Host.Tap("GUIPause", "exitbut");
		Assert.Equal(STATE.MENU, Globals.state);
		// Exiting from pause restores the normal time scale.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ShareCarriesTheFormattedPoints()
	{
		Host.Start();
		Host.Tap("GUIMain", "powerupbut");
		Host.Shoot(true);
		// One throw, then waiting out the clock plus four seconds reaches the results.
		Host.Wait(basket.time + 4);
		Assert.Equal(STATE.SCORE, Globals.state);
		Host.Tap("GUIScore", "share_button");
		string share = Phone.Log.FindLast(l => l.StartsWith("share "));
		// The shared message must carry the points exactly as the results screen formats them.
		Assert.Contains(" is " + Host.Text("GUIScore", "punt") + " points!", share);
	}
}
