/*
 * Checks single game rules against a running game. Each fact starts a fresh install through Host
 * and drives play with Host and Player. It then reads the outcome from the scene's basket
 * component, Globals, Levels or the HUD text. Basket looks up that component, and Value turns the
 * first character of the HUD's base_points text into a digit.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules play rests on, grouped by part.</summary>
public class GameRulesTests
{
	/// <summary>
	/// Looked up on every call, so it always returns the basket of the scene the latest Host.Start
	/// or Restart launched.
	/// </summary>
	static basket Basket() { return Scene.Basket.GetComponent<basket>(); }

	/// <summary>The current ball's value as the game HUD shows it.</summary>
	static int Value() { return Host.Text("GUIGame", "base_points")[0] - '0'; }

	[Fact]
	public void CoinBandsStartAtTheirLowerEdge()
	{
		Host.Start();
		// Each row pairs a point total with the coins getCoinsPoints must return. Rows just below
		// and at a change (4→0, 5→1, 99→10, 100→12) pin each band's lower edge, and -5 checks that
		// negative totals fall in the lowest band.
		int[,] bands = { { -5, 0 }, { 4, 0 }, { 5, 1 }, { 9, 1 }, { 10, 2 }, { 19, 2 }, { 20, 3 }, { 30, 4 }, { 40, 5 }, { 50, 6 },
			{ 60, 7 }, { 70, 8 }, { 80, 9 }, { 90, 10 }, { 99, 10 }, { 100, 12 }, { 149, 12 }, { 150, 15 }, { 249, 15 }, { 250, 20 },
			{ 499, 20 }, { 500, 30 }, { 999, 30 }, { 1000, 50 }, { 9999, 50 }, { 10000, 100 } };
		// The message names the failing total, so a wrong band is easy to spot.
		for (int i = 0; i < bands.GetLength(0); i++)
			Assert.True(bands[i, 1] == Basket().getCoinsPoints(bands[i, 0]), bands[i, 0] + " points");
	}

	[Fact]
	public void RecordsKeepSessionAndAllTimeBestAndRewardThreeInARow()
	{
		// The seeded user only exists when facebook is true, and the user tap plus one second of
		// frames must log them in before records are checked.
		Host.Start(facebook: true);
		Host.Tap("GUIHeader", "user");
		Host.Wait(1);
		Assert.True(FB.IsLoggedIn);
		// With an all-time best of 30, only 40 and 50 beat it; 45 is no record because the best is
		// already 50 by then.
		Globals.max_score = 30;
		int[] games = { 10, 5, 20, 40, 50, 45 };
		bool[] records = { false, false, false, true, true, false };
		// The session best is the running maximum of the games so far.
		int[] sessionBest = { 10, 10, 20, 40, 50, 50 };
		for (int i = 0; i < games.Length; i++)
		{
			basket.points = games[i];
			Assert.Equal(records[i], Basket().isNewRecord());
			Assert.Equal(sessionBest[i], Globals.session_max_score);
			// The achievement is expected pending from the fifth game (index 4) onward, and it
			// stays pending through the sixth game, which is no record.
			Assert.Equal(i >= 4, mobileIntegration.pending_achievements.Contains(mobileIntegration.LOGRO_CONSTANTSUP));
		}
		Assert.Equal(50, Globals.max_score);
	}

	[Fact]
	public void BasketAddsCleanBonusStreakMultiplierAndScoresABallOnce()
	{
		Host.Start();
		Host.StartFrenzy();
		// Read before the throw, because the next ball may be worth a different amount.
		int v = Value();
		Host.Shoot(true);
		// A clean basket adds the ball's value plus one.
		Assert.Equal(v + 1, basket.points);
		// Reporting the same ball in the basket again still succeeds, but the points must not
		// change.
		Assert.True(Player.Basket());
		Assert.Equal(v + 1, basket.points);
		int p = basket.points;
		// Two more clean baskets each add value plus one. This makes a streak of three.
		for (int i = 0; i < 2; i++) { p += Value() + 1; Host.Shoot(true); }
		Assert.Equal(p, basket.points);
		// The fourth basket in a row is doubled: (value + 1) × 2, and the HUD shows x2.
		p += (Value() + 1) * 2;
		Host.Shoot(true);
		Assert.Equal(p, basket.points);
		Assert.Equal("x2", Host.Text("GUIGame", "multiplier_points"));
		// A miss breaks the streak, so the next basket adds value plus one, undoubled.
		Host.Shoot(false);
		p += Value() + 1;
		Host.Shoot(true);
		Assert.Equal(p, basket.points);
	}

	[Fact]
	public void StarPointsGrowByHalfTheTargetAndCapAtTwice()
	{
		Levels.current_level = 1;
		// Expected next-star points for 0 to 4 stars. Starting at 15, each star adds 7, and from
		// three stars on the value holds at 30, twice the first threshold.
		int[] next = { 15, 22, 29, 30, 30 };
		for (int s = 0; s < next.Length; s++)
		{
			Levels.current_level_stars = s;
			Levels.calculateNextStarPoints();
			Assert.Equal(next[s], Levels.current_level_next_star);
		}
	}

	[Fact]
	public void ShotIsWorthThreeBeyondTheArcOrInTheCorners()
	{
		Host.Start();
		Host.StartFrenzy();
		int threes = 0;
		for (int i = 0; i < 12; i++)
		{
			// The spawn point of the ball now waiting to be thrown.
			Vector3 spot = Globals.lastBallSpawnPos;
			// across is the sideways offset. along is the distance from x = -370, so a spot at x =
			// -300 gives along = 70.
			float across = spot.z, along = spot.x + 370;
			// A ball is worth three beyond radius 210 of that point, or in a corner: at least 200
			// sideways and along at most 70. Example: across 0, along 70 has magnitude 70, so it
			// is worth two.
			bool three = new Vector2(across, along).magnitude > 210 || (Mathf.Abs(across) >= 200 && along <= 70);
			Assert.Equal(three ? 3 : 2, Value());
			if (three) threes++;
			Host.Shoot(false);
		}
		// Restart fixes the random seed at 7, so the twelve spawns repeat. At least one ball of
		// each kind must appear so both branches get checked.
		Assert.InRange(threes, 1, 11);
	}

	/// <summary>The first ball of a new install's frenzy game (always the same spot) thrown by one swipe.</summary>
	static Vector3 FirstThrow(float heightPart, float seconds)
	{
		// A new install each time, so every swipe throws the same first ball from the same spot.
		Host.Start();
		Host.StartFrenzy();
		Assert.True(Player.Swipe(heightPart, seconds));
		// The velocity the thrown ball was given.
		return Player.Ball(true).rigidbody.velocity;
	}

	/// <summary>
	/// Horizontal speed only: the length in the x–z plane.
	/// </summary>
	static float Across(Vector3 v) { return new Vector2(v.x, v.z).magnitude; }

	[Fact]
	public void SwipeSpeedIsClampedAndWeakSwipesFallShort()
	{
		// Arguments are the swipe's height fraction and its duration in seconds. fast and faster
		// both take 0.02 s, and slow is a long swipe.
		Vector3 fast = FirstThrow(0.5f, 0.02f), faster = FirstThrow(0.8f, 0.02f), slow = FirstThrow(0.2f, 3), weak = FirstThrow(0.05f, 0.25f);
		// Equal vertical speed for a longer fast swipe shows the speed is clamped.
		Assert.Equal(fast.y, faster.y, 3);
		// Worked: fast.y / slow.y must equal 1.07 / 0.965 ≈ 1.109.
		Assert.Equal(1 + 0.1f * 0.7f, fast.y / slow.y * (1 - 0.05f * 0.7f), 3);
		// Swipe speed never changes the horizontal speed.
		Assert.Equal(Across(fast), Across(slow), 3);
		// A 0.05 swipe is scaled to 0.7 of the slow throw, vertically and horizontally, so it
		// falls short.
		Assert.Equal(0.7f, weak.y / slow.y, 3);
		Assert.Equal(0.7f, Across(weak) / Across(slow), 3);
	}

	[Fact]
	public void BackKeyWalksBackAndTapsWaitForTheAlert()
	{
		Host.Start();
		// On a new install, the frenzy button opens an alert over the power selection.
		Host.Tap("GUIMain", "frenzybut");
		Assert.True(Host.Gui("GUIAlerta").enabled);
		// The tap reaches the game but does not leave power selection while the alert is open.
		Host.Tap("GUIPowerSelection", "playbut");
		Assert.Equal(STATE.POWER_SELECTION, Globals.state);
		Host.Tap("GUIAlerta", "butok");
		Host.Tap("GUIPowerSelection", "storeBut");
		Assert.Equal(STATE.BUY_COINS, Globals.state);
		Player.Back();
		Assert.Equal(STATE.POWER_SELECTION, Globals.state);
		Player.Back();
		Assert.Equal(STATE.MENU, Globals.state);
		// Starts the three-point contest. 34 seconds of frames without a throw run its 30-second
		// clock out and reach the results.
		Host.Tap("GUIMain", "powerupbut");
		Host.Wait(34);
		Assert.Equal(STATE.SCORE, Globals.state);
		Player.Back();
		Assert.Equal(STATE.MENU, Globals.state);
		Assert.False(Engine.QuitRequested);
		// Back from the menu is the only step that asks the engine to quit.
		Player.Back();
		Assert.True(Engine.QuitRequested);
	}
}
