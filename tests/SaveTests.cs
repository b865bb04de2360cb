/*
 * Checks saved progress. Globals.saveData stores the best score under the slot of the current game
 * mode (and level), and Restart must read everything back from the PlayerPrefs file Host set for
 * the test. That file must not show values as plain text. decodeAppState merges a pipe-separated
 * cloud state into local progress, and Cloud builds such states.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Saved progress: PlayerPrefs through EncDec, and the cloud copy merged by decodeAppState.</summary>
public class SaveTests
{
	static void SaveBest(GAMEMODE mode, int best)
	{
		// The mode is set first because saveData picks where max_score goes from game_mode.
		Globals.game_mode = mode;
		Globals.max_score = best;
		Globals.saveData();
	}

	[Fact]
	public void BestScoreFollowsTheModeAndLevelTheMenuPicks()
	{
		Host.Start();
		SaveBest(GAMEMODE.LEVELS, 12); // level 1's best (current_level starts at index 1)
		SaveBest(GAMEMODE.NORMAL, 150);
		Host.Restart();
		Host.Tap("GUIMain", "playbut");
		Host.Tap("GUIHeader", "gold");
		Host.Tap("GUIStore", "but4"); // a reward saves
		// After the reward's save, level 1 still holds its 12.
		Assert.Equal(12, Globals.getScoreLevel(1));
		Host.Tap("GUIStore", "backbut");
		// Once level 0 is picked, the next save stores level 0's own best, 0, instead of carrying
		// over level 1's 12.
		Host.Tap("GUILevels", "levelbutton", 0);
		Host.Tap("GUIHeader", "gold");
		Host.Tap("GUIStore", "but5");
		Assert.Equal(0, Globals.getScoreLevel(0));
		Host.Tap("GUIStore", "backbut");
		Host.Tap("GUILevels", "backbut");
		Host.Tap("GUIMain", "frenzybut");
		// Entering frenzy reloads the normal-mode best.
		Assert.Equal(150, Globals.max_score);
	}

	[Fact]
	public void ProgressIsReadBackAfterRestartAndNotStoredAsPlainText()
	{
		Host.Start();
		Globals.coins = 4321;
		Globals.games_played = 17;
		Globals.getPower(Globals.PRECISION).init(3, false);
		Globals.getPower(Globals.BONUS).init(4, false);
		Globals.invFriendsArr.Add(FBprofile.FBinvitation("1001", "Blake", "1"));
		// The second invitation is unconfirmed ("0").
		Globals.invFriendsArr.Add(FBprofile.FBinvitation("1002", "Casey", "0"));
		Globals.invitedFriends = 1;
		Globals.setAppRated();
		Globals.setTwitterFollow();
		SaveBest(GAMEMODE.THREE_POINTER, 77);
		Levels.current_level = 4;
		SaveBest(GAMEMODE.LEVELS, 55);
		// Saved last, so normal mode's 999 is the best loaded after restart.
		SaveBest(GAMEMODE.NORMAL, 999);
		Host.Restart();
		Assert.Equal(4321, Globals.coins);
		Assert.Equal(17, Globals.games_played);
		Assert.Equal(999, Globals.max_score);
		Assert.Equal(55, Globals.getScoreLevel(4));
		// Level 3 was never saved and reads 0.
		Assert.Equal(0, Globals.getScoreLevel(3));
		Globals.game_mode = GAMEMODE.THREE_POINTER;
		// Switching the mode and reloading brings back the three-point best.
		Globals.reloadMaxScore();
		Assert.Equal(77, Globals.max_score);
		// Levels by power id 0–5: BONUS's 4 sits at id 0 and PRECISION's 3 at id 2.
		Assert.Equal(new[] { 4, 0, 3, 1, 0, 0 }, System.Array.ConvertAll(new[] { 0, 1, 2, 3, 4, 5 }, id => Globals.getPower(id).getLevel()));
		Assert.True(Globals.b_app_rated);
		// The liked flag was never set and must stay false.
		Assert.False(Globals.b_fb_liked);
		Assert.True(Globals.b_twitter_follow);
		Assert.Equal(1, Globals.invitedFriends);
		Assert.Equal(2, Globals.invFriendsArr.Count);
		Assert.Equal("1002 Casey 0", Globals.invFriendsArr[1].id + " " + Globals.invFriendsArr[1].name + " " + Globals.invFriendsArr[1].confirmed);
		string file = File.ReadAllText(PlayerPrefs.FilePath);
		// The raw prefs file must contain none of these values: coins, best, a friend's name, and
		// the text app_good.
		foreach (string plain in new[] { "4321", "999", "Casey", "app_good" })
			Assert.DoesNotContain(plain, file);
	}

	/// <summary>A cloud state as encodeAppState writes it: flags, best, coins, games, six power levels by id, achievements, time, stars.</summary>
	static string Cloud(int coins, int best, int games, string powers, string stars = "0")
	{
		// Fields by index: 0–2 flags, 3 best, 4 coins, 5 games, 6–11 power levels, 12 achievements
		// (empty), 13 time, 14 stars as level:stars.
		return "0|1|0|" + best + "|" + coins + "|" + games + "|" + powers + "||2026-01-01 0:00:00|" + stars;
	}

	[Fact]
	public void CloudStateMergesByTotalSpendAndKeepsTheBest()
	{
		Host.Start();
		Globals.coins = 1000;
		Globals.max_score = 300;
		Globals.games_played = 10;
		PlayerPrefs.SetInt("StarsLevel_0", 2);
		// Remote 200 coins + precision 2 (500 + 1000) is worth more than 1000 coins: taken.
		Assert.True(Globals.decodeAppState(Cloud(200, 200, 20, "1|0|2|1|0|0"), false));
		Assert.Equal(200, Globals.coins);
		Assert.Equal(2, Globals.getPower(Globals.PRECISION).getLevel());
		// The remote's second flag, set in every Cloud state, turns on the liked flag.
		Assert.True(Globals.b_fb_liked);
		// The best score keeps the higher local 300.
		Assert.Equal(300, Globals.max_score);
		// Games played takes the larger remote 20.
		Assert.Equal(20, Globals.games_played);
		// More coins but less in total (1700 = 1700): the local side stays; a better score still comes.
		Assert.True(Globals.decodeAppState(Cloud(1700, 400, 5, "1|0|0|1|0|0", "1:3"), false));
		Assert.Equal(200, Globals.coins);
		Assert.Equal(2, Globals.getPower(Globals.PRECISION).getLevel());
		Assert.Equal(400, Globals.max_score);
		Assert.Equal(20, Globals.games_played);
		// Stars merge per level: the remote "1:3" adds level 1 and leaves local level 0's 2.
		Assert.Equal(2, PlayerPrefs.GetInt("StarsLevel_0", 0));
		Assert.Equal(3, PlayerPrefs.GetInt("StarsLevel_1", 0));
		// A remote state below local on every count is expected to return false.
		Assert.False(Globals.decodeAppState(Cloud(100, 1, 1, "1|0|0|1|0|0"), false));
		// The merged values were saved and survive a restart.
		Host.Restart();
		Assert.Equal(200, Globals.coins);
		Assert.Equal(2, Globals.getPower(Globals.PRECISION).getLevel());
		Assert.Equal(400, Globals.max_score);
	}

	[Fact]
	public void ShortCloudDataSavesLocalStateAndAConflictIsResolvedToTheCloud()
	{
		Host.Start();
		Globals.coins = 777;
		// Empty cloud data returns true and saves the local state.
		Assert.True(Globals.decodeAppState("", false));
		Host.Restart();
		Assert.Equal(777, Globals.coins);
		Globals.coins = 778;
		// A four-field state is also too short to merge, and the local state is saved.
		Assert.True(Globals.decodeAppState("1|2|3|4", false));
		Host.Restart();
		Assert.Equal(778, Globals.coins);
		CloudSave.SaveFromOtherDevice(Cloud(5, 1, 1, "1|0|0|1|0|0"));
		// true is passed as the second argument, after another device wrote the cloud data.
		Assert.True(Globals.decodeAppState(CloudSave.Data, true));
		Assert.False(CloudSave.Conflict);
		// Afterwards the cloud's coin field holds the local 778, not the other device's 5.
		Assert.Equal("778", CloudSave.Data.Split('|')[4]);
	}

	[Fact]
	public void SavedProgressGoesToTheCloudAndComesBackOnLogin()
	{
		Host.Start();
		Globals.coins = 5000;
		Globals.getPower(Globals.PRECISION).init(2, false);
		Globals.saveData();
		// saveData also pushed the encoded state to CloudSave.
		string state = CloudSave.Data;
		string[] cloud = state.Split('|'), now = Globals.encodeAppState().Split('|');
		// The time field differs between the two encodings, so it is copied across before the
		// arrays are compared.
		cloud[13] = now[13];
		Assert.Equal(now, cloud);
		Assert.Equal("5000", cloud[4]);
		// A new install with the seeded user. The earlier state is put back into the cloud, while
		// local coins start at 0.
		Host.Start(true);
		CloudSave.Save(state);
		Assert.Equal(0, Globals.coins);
		// Logging in loads the cloud state, including coins and power levels.
		Host.Tap("GUIMain", "gplus_login");
		Assert.Equal(5000, Globals.coins);
		Assert.Equal(2, Globals.getPower(Globals.PRECISION).getLevel());
		// The header groups thousands with a comma.
		Assert.Equal("Coins: 5,000", Host.Text("GUIHeader", "head"));
	}
}
