using UnityEngine;
using Xunit;

/// <summary>One short test a job, through the game as the example runs it.</summary>
public class JobTests
{
	[Fact]
	public void StartShowsMenuWithSavedCoins()
	{
		Host.Start();
		Globals.coins = 250;
		Globals.saveData();
		Host.Restart();
		Assert.Equal(STATE.MENU, Globals.state);
		Assert.True(Host.Gui("GUIMain").enabled);
		Assert.Equal("Coins: 250", Host.Text("GUIHeader", "head"));
		Assert.Contains("inicializar", Phone.Log[0]);
		Assert.Equal(2, Phone.Log.FindAll(l => l.StartsWith("notification")).Count);
	}

	[Fact]
	public void FrenzyGameScoresAndCreditsCoins()
	{
		Host.Start();
		Host.StartFrenzy();
		Assert.Equal(STATE.GAME, Globals.state);
		Assert.InRange(basket.time, 118f, 120f);
		Host.Shoot(true);
		Host.Shoot(true);
		int points = basket.points;
		Assert.True(points >= 4);
		Host.EndGame();
		Assert.Equal(STATE.SCORE, Globals.state);
		Assert.Equal(DefaultGUI.formatNumber(points.ToString()), Host.Text("GUIScore", "punt"));
		Assert.Equal(points, Globals.max_score);
		int coins = Globals.coins;
		Assert.True(coins > 0);
		Host.Restart();
		Assert.Equal(coins, Globals.coins);
	}
}
