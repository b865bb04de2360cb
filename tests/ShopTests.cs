/*
 * Drives the game through the Host harness to check the power-up shop, power-ups during a frenzy
 * game, the coins store with its billing and reward buttons, the end-of-frenzy extra-time offer
 * and the achievement pop-up. Each test starts the game, taps GUI elements by screen and element
 * name, and advances the clock with Host.Wait or Engine.Frame. It then asserts on Globals, basket,
 * Time and GUI text. Static state in Globals, inApp, AdColony and TapjoyPlugin is set directly to
 * stage each case, and Host.Restart checks that coins, levels and rewards persist.
 */
using UnityEngine;
using Xunit;

/// <summary>The power-up shop, power-ups in play, the coins store, the extra-time offer, achievements' pop-up.</summary>
public class ShopTests
{
	/// <summary>
	/// Opens the power selection screen from the main menu, dismissing any alert shown on the way
	/// so later taps reach GUIPowerSelection.
	/// </summary>
	static void ToPowerSelection()
	{
		Host.Tap("GUIMain", "frenzybut");
		if (Host.Gui("GUIAlerta").enabled) Host.Tap("GUIAlerta", "butok");
	}

	[Fact]
	public void PowerShopUnlocksUpgradesAndSells()
	{
		Host.Start();
		// 2,000 coins pays the 500 unlock and the 1,000 first upgrade, leaving 500.
		Globals.coins = 2000;
		ToPowerSelection();
		Assert.Equal("UNLOCK", Host.Text("GUIPowerSelection", "btn4"));
		Assert.Equal("500 COINS", Host.Text("GUIPowerSelection", "price4"));
		Host.Tap("GUIPowerSelection", "btn4");
		Assert.Equal("Precision", Host.Text("GUIAlerta", "box"));
		// Declining with butno must leave the power locked at level 0.
		Host.Tap("GUIAlerta", "butno");
		Assert.Equal(0, Globals.getPower(Globals.PRECISION).getLevel());
		Host.Tap("GUIPowerSelection", "btn4");
		Host.Tap("GUIAlerta", "butyes");
		Assert.Equal(1500, Globals.coins);
		Assert.Equal(1, Globals.getPower(Globals.PRECISION).getLevel());
		Assert.Equal("LEVEL 1\nUPGRADE", Host.Text("GUIPowerSelection", "btn4"));
		Assert.Equal("1,000 COINS", Host.Text("GUIPowerSelection", "price4"));
		Host.Tap("GUIPowerSelection", "btn4");
		Host.Tap("GUIAlerta", "butyes");
		Assert.Equal(500, Globals.coins);
		Assert.Equal(2, Globals.getPower(Globals.PRECISION).getLevel());
		// At level 2 the alert's ok button reads SELL, and selling refunds the 1,000 paid for that
		// level: 500 + 1,000 = 1,500, with the level going from 2 to 1.
		Host.Tap("GUIPowerSelection", "btn4");
		Assert.Equal("SELL", Host.Text("GUIAlerta", "butok"));
		Host.Tap("GUIAlerta", "butok");
		Assert.Equal(1500, Globals.coins);
		Assert.Equal(1, Globals.getPower(Globals.PRECISION).getLevel());
		Host.Restart();
		Assert.Equal(1500, Globals.coins);
		Assert.Equal(1, Globals.getPower(Globals.PRECISION).getLevel());
		// BONUS is at level 1 on a fresh start without being bought.
		Assert.Equal(1, Globals.getPower(Globals.BONUS).getLevel());
	}

	[Fact]
	public void PowerShopSendsToStoreWithoutCoinsAndSellsOnlyWhatCost()
	{
		Host.Start();
		ToPowerSelection();
		// With no coins set, confirming RAMPAGE's button switches to the coins store instead of
		// unlocking.
		Host.Tap("GUIPowerSelection", "btn6");
		Host.Tap("GUIAlerta", "butyes");
		Assert.Equal(STATE.BUY_COINS, Globals.state);
		Assert.True(Host.Gui("GUIStore").enabled);
		Assert.Equal(0, Globals.getPower(Globals.RAMPAGE).getLevel());
		Host.Tap("GUIStore", "backbut");
		Host.Tap("GUIPowerSelection", "btn1");
		// BONUS sits at its free level 1, so the alert hides the sell button and confirming again
		// leads to the store.
		Assert.False(Host.Gui("GUIAlerta").FindElement("butok").visible);
		Host.Tap("GUIAlerta", "butyes");
		Assert.Equal(STATE.BUY_COINS, Globals.state);
		Assert.Equal(1, Globals.getPower(Globals.BONUS).getLevel());
		// RAMPAGE is forced to level 5, which the button shows as MAX. saveData runs before
		// Restart so this state is what gets reloaded.
		Globals.getPower(Globals.RAMPAGE).init(5, false);
		Globals.coins = 100000;
		Globals.saveData();
		Host.Restart();
		ToPowerSelection();
		Assert.Equal("MAX", Host.Text("GUIPowerSelection", "btn6"));
		Host.Tap("GUIPowerSelection", "btn6");
		// At MAX the alert hides butyes, and tapping ok changes neither coins nor level.
		Assert.False(Host.Gui("GUIAlerta").FindElement("butyes").visible);
		Host.Tap("GUIAlerta", "butok");
		Assert.Equal(100000, Globals.coins);
		Assert.Equal(5, Globals.getPower(Globals.RAMPAGE).getLevel());
	}

	[Fact]
	public void UnlockingEveryPowerEarnsChargedWhenLoggedIn()
	{
		Host.Start(true);
		Host.Tap("GUIMain", "gplus_login");
		Globals.coins = 10000;
		ToPowerSelection();
		// Unlocks the four locked powers in order. The achievement pop-up must appear only after
		// the last one, btn6.
		foreach (string b in new[] { "btn3", "btn4", "btn5", "btn6" })
		{
			Host.Tap("GUIPowerSelection", b);
			Host.Tap("GUIAlerta", "butyes");
			Assert.Equal(b == "btn6", Host.Gui("GUILogrosManager").enabled);
		}
		Assert.Equal("Charged", Host.Text("GUILogrosManager", "box"));
	}

	[Fact]
	public void PowerPricesComeFromCostsLevelByLevel()
	{
		Host.Start();
		Assert.Equal(0, Globals.getPower(Globals.BONUS).getUnlockCost());
		Assert.Equal(0, Globals.getPower(Globals.EXTRA).getUnlockCost());
		foreach (PowerUp p in Globals.powers)
		{
			// Costs.cost holds six entries per level, so the price of going from level to level +
			// 1 is at id + 6 * level. For example, id 2 at level 3 reads index 20. The unlock cost
			// is the level-0 entry.
			int id = p.getId(), total = 0;
			p.init(0, false);
			Assert.Equal(Costs.cost[id], p.getUnlockCost());
			Assert.Equal(0, p.getCurrentLevelCost());
			for (int level = 0; level < p.getMaxLevel(); level++)
			{
				int price = Costs.cost[id + 6 * level];
				// getTotalCostLevel(id, level) must equal the sum of the prices of every step
				// below that level.
				Assert.Equal(total, PowerUp.getTotalCostLevel(id, level));
				Assert.Equal(price, p.getLevelUpCost());
				p.levelUp();
				Assert.Equal(price, p.getCurrentLevelCost());
				total += price;
			}
			Assert.Equal(total, PowerUp.getTotalCostLevel(id, 5));
			p.levelDown();
			// After one levelDown from the top, the current level's cost is expected to be the
			// entry at id + 18.
			Assert.Equal(Costs.cost[id + 6 * 3], p.getCurrentLevelCost());
		}
	}

	/// <summary>Lights the current ball as basket.Update does for a fire ball, then scores it.</summary>
	static void ScoreFireBall()
	{
		Player.Ball().GetComponent<BasketballController>().setFuego(true);
		if (Host.Gui("GUIAlerta").enabled) Host.Tap("GUIAlerta", "butok");
		Host.Shoot(true);
		// Runs at most 80 frames of 0.05 s, about 4 simulated seconds, stopping as soon as any
		// power becomes active.
		for (int i = 0; i < 80 && !Globals.isThereActivePower(); i++) Engine.Frame(0.05f);
	}

	/// <summary>A frenzy game with only these powers (id, level) unlocked.</summary>
	static void FrenzyWith(params int[] idLevel)
	{
		Host.Start();
		foreach (PowerUp p in Globals.powers) p.init(0, false);
		// Arguments come in pairs: an even index holds a power id and the next one holds its
		// level. For example, (EXTRA, 1) unlocks only EXTRA at level 1, because every power was
		// reset to 0 just before.
		for (int i = 0; i < idLevel.Length; i += 2) Globals.getPower(idLevel[i]).init(idLevel[i + 1], false);
		Host.StartFrenzy();
	}

	[Fact]
	public void FireBallDrawsAPowerThatTakesEffectAndExpires()
	{
		FrenzyWith(Globals.EXTRA, 1);
		float clock = basket.time;
		ScoreFireBall();
		Assert.True(Globals.getPower(Globals.EXTRA).getActive());
		// EXTRA at level 1 adds 8 seconds. The range allows up to 3 seconds of game clock spent
		// while the fire ball was scored.
		Assert.InRange(basket.time, clock + 8 - 3, clock + 8);
		Assert.Equal("+8", Host.Text("GUIGame", "time_bonus"));
		Assert.True(Host.Gui("GUIGame").FindElement("powerup1").visible);
		// After 3 seconds the power has expired and its icon is hidden.
		Host.Wait(3);
		Assert.False(Globals.getPower(Globals.EXTRA).getActive());
		Assert.False(Host.Gui("GUIGame").FindElement("powerup1").visible);
	}

	[Fact]
	public void BulletTimeAndBonusScoreTakeEffectAndAreUndone()
	{
		FrenzyWith(Globals.BULLET_TIME, 1);
		ScoreFireBall();
		Assert.Equal(0.7f, Time.timeScale);
		// Bullet time scales the physics step with the time scale: 0.02 × 0.7 = 0.014. Both values
		// return to normal once the power expires.
		Assert.Equal(0.014f, Time.fixedDeltaTime, 4);
		Host.Wait(5);
		Assert.False(Globals.getPower(Globals.BULLET_TIME).getActive());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime);

		FrenzyWith(Globals.BONUS, 5);
		ScoreFireBall();
		Assert.True(Globals.isPowerActive(Globals.BONUS));
		int points = basket.points;
		Host.Shoot(true);
		Assert.True(basket.points - points >= 243, "a basket under bonus level 5 is worth at least 3^5");
		Host.Wait(10);
		Assert.False(Globals.isPowerActive(Globals.BONUS));
		points = basket.points;
		Host.Shoot(true);
		// With bonus expired, a basket is worth between 2 and 20 points.
		Assert.InRange(basket.points - points, 2, 20);
	}

	static void StartWithStore(params string[] ids)
	{
		// Each fake product is priced "$" plus its id's length plus ".99", so a test can predict
		// the shown price from the product id alone.
		Host.Start(false, () => inApp.SetProducts(System.Array.ConvertAll(ids, id => new inAppProduct(id, "$" + id.Length + ".99"))));
	}

	[Fact]
	public void CoinsStoreSellsAPackThroughBilling()
	{
		StartWithStore(mobileIntegration.INAPP_COINS1);
		Host.Tap("GUIHeader", "gold");
		Assert.Equal(STATE.BUY_COINS, Globals.state);
		Assert.True(Host.Gui("GUIStore").enabled);
		// Without NextAnswerPaid the purchase answer is unpaid, so no coins arrive.
		Host.Tap("GUIStore", "but1");
		Host.Wait(1.1f);
		Assert.Equal(0, Globals.coins);
		inApp.NextAnswerPaid = true;
		Host.Tap("GUIStore", "but2"); // a pack the store does not offer stays unpaid
		Host.Wait(1.1f);
		Assert.Equal(0, Globals.coins);
		inApp.NextAnswerPaid = true;
		Host.Tap("GUIStore", "but1");
		Host.Wait(1.1f);
		// A paid INAPP_COINS1 purchase credits 2,000 coins, which the header shows with a
		// thousands separator.
		Assert.Equal(2000, Globals.coins);
		Assert.Equal("Coins: 2,000", Host.Text("GUIHeader", "head"));
		Host.Restart();
		Assert.Equal(2000, Globals.coins);
	}

	[Fact]
	public void StorePricesComeFromTheStoresProducts()
	{
		StartWithStore(mobileIntegration.INAPP_COINS1, mobileIntegration.INAPP_COINS3);
		Assert.Equal("($" + mobileIntegration.INAPP_COINS1.Length + ".99)", Host.Text("GUIStore", "infobut1"));
		// COINS2 is not among the store's products, so its label is expected to show a price
		// starting with 1.79.
		Assert.StartsWith("(1.79", Host.Text("GUIStore", "infobut2"));
		Assert.Equal("($" + mobileIntegration.INAPP_COINS3.Length + ".99)", Host.Text("GUIStore", "infobut3"));
	}

	[Fact]
	public void StoreRewardsAreGivenOnceAndAdsCreditCoins()
	{
		Host.Start();
		Host.Tap("GUIHeader", "gold");
		// Each social reward button opens one URL and grants 100 coins, so the three of them give
		// 300.
		foreach (string b in new[] { "but4", "but5", "but6" })
		{
			Host.Tap("GUIStore", b);
			Assert.NotNull(Player.Tap("GUIStore", b));
		}
		Assert.Equal(300, Globals.coins);
		Assert.Equal(3, Engine.OpenedUrls.Count);
		Assert.Equal(mobileIntegration.APP_STORE_URL, Engine.OpenedUrls[0]);
		Assert.Contains("twitter.com", Engine.OpenedUrls[1]);
		Assert.Contains("facebook.com", Engine.OpenedUrls[2]);
		// With no video ready, the tap shows the VideoAd alert and credits nothing.
		Host.Tap("GUIStore", "but7");
		Assert.Equal("VideoAd", Host.Text("GUIAlerta", "box"));
		Host.Tap("GUIAlerta", "butok");
		Assert.Equal(300, Globals.coins);
		AdColony.VideoReady = true;
		AdColony.VideoReward = 25;
		Host.Tap("GUIStore", "but7");
		Assert.Equal(325, Globals.coins);
		TapjoyPlugin.OfferPoints = 40;
		// Tapjoy points are not credited on the tap itself. They arrive at the next screen change:
		// 325 + 40 = 365.
		Host.Tap("GUIStore", "but8");
		Host.Tap("GUIStore", "but8");
		Assert.Equal(325, Globals.coins);
		Host.Tap("GUIStore", "backbut"); // a screen change asks for the offer's points
		Host.Tap("GUIMain", "frenzybut");
		Assert.Equal(365, Globals.coins);
		Host.Restart();
		Assert.Equal(365, Globals.coins);
		// After a restart the three reward buttons stay disabled, so each reward is given once.
		foreach (string b in new[] { "but4", "but5", "but6" })
			Assert.False(Host.Gui("GUIStore").FindElement(b).enabled);
	}

	[Fact]
	public void ExtraTimeBoughtAtTheEndOfFrenzyAddsThirtySeconds()
	{
		StartWithStore(mobileIntegration.INAPP_EXTRATIME);
		Host.StartFrenzy();
		Host.Wait(basket.time + 0.5f);
		Assert.True(Host.Gui("GUIExtraTime").enabled);
		inApp.NextAnswerPaid = true;
		Host.Tap("GUIExtraTime", "yesbut");
		Host.Wait(5);
		Assert.False(Host.Gui("GUIExtraTime").enabled);
		Assert.Equal(STATE.GAME, Globals.state);
		// Thirty seconds were added, and up to 5 have already been spent waiting.
		Assert.InRange(basket.time, 25f, 30f);
		Host.Shoot(true);
		Assert.True(basket.points > 0);
		Host.Wait(basket.time + 4);
		Assert.Equal(STATE.SCORE, Globals.state);
	}

	[Fact]
	public void ExtraTimeOfferLapsesUnpaidAndNeedsTheStore()
	{
		StartWithStore(mobileIntegration.INAPP_EXTRATIME);
		Host.StartFrenzy();
		Host.Wait(basket.time + 0.5f);
		Assert.True(Host.Gui("GUIExtraTime").enabled);
		// The offer shows a countdown starting at 4.
		Assert.Equal("4", Host.Text("GUIExtraTime", "temps"));
		// Without NextAnswerPaid the purchase fails, the clock stays at 0 and the game moves on to
		// the score screen.
		Host.Tap("GUIExtraTime", "yesbut");
		Host.Wait(5);
		Assert.False(Host.Gui("GUIExtraTime").enabled);
		Assert.Equal(0f, basket.time);
		Host.Wait(3.5f);
		Assert.Equal(STATE.SCORE, Globals.state);

		Host.Start();
		// Started without a product list, Globals.im stays null and the extra-time offer is not
		// shown.
		Assert.Null(Globals.im);
		Host.StartFrenzy();
		Host.Wait(basket.time + 0.5f);
		Assert.False(Host.Gui("GUIExtraTime").enabled);
		Host.Wait(3.5f);
		Assert.Equal(STATE.SCORE, Globals.state);
	}

	[Fact]
	public void AchievementEarnedInPlayReachesThePopUpOnce()
	{
		Host.Start(true);
		Host.Tap("GUIMain", "gplus_login");
		Assert.True(FB.IsLoggedIn);
		Host.StartFrenzy();
		// A frenzy played out without a shot earns the LOGRO_BADSHOOTER achievement.
		Host.Wait(basket.time + 3.5f);
		Assert.Equal(STATE.SCORE, Globals.state);
		FBlogro logro = null;
		foreach (FBlogro l in FacebookIntegration.achievements.Values)
			if (l.url == mobileIntegration.LOGRO_BADSHOOTER) logro = l;
		Assert.True(logro.achieved());
		Assert.True(Host.Gui("GUILogrosManager").enabled);
		Assert.Equal(logro.title, Host.Text("GUILogrosManager", "box"));
		Assert.Equal(logro.points.ToString(), Host.Text("GUILogrosManager", "coins"));
		// The pop-up closes by itself within 10 seconds. Replaying and earning the same
		// achievement again must not reopen it.
		Host.Wait(10);
		Assert.False(Host.Gui("GUILogrosManager").enabled);
		Host.Tap("GUIScore", "replaybut");
		Host.Tap("GUIPowerSelection", "playbut");
		Host.Wait(basket.time + 3.5f);
		Assert.Equal(STATE.SCORE, Globals.state);
		Assert.False(Host.Gui("GUILogrosManager").enabled);
	}
}
