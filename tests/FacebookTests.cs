/*
 * Each test starts the game through Host, drives it with taps, waits and frames, and then reads
 * back GUI elements, Globals and the FB and Engine records. The login, ranking and request tests
 * depend on data that Program.Seed and FB.SeedRequest put in place, and PostGlobalScore writes
 * directly to the score server. Several tests call Host.Restart and assert again, which checks
 * that a result was stored and not only shown. Rows of list elements are read through array_data
 * and are compared either as whole text columns or one row found by its payload.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Facebook login, rankings, achievements, requests and invitations; the cross promotion banner.</summary>
public class FacebookTests
{
	/// <summary>
	/// Taps the login button and then waits 0.2 s, before the caller reads the header or the social
	/// buttons.
	/// </summary>
	static void Login()
	{
		Host.Tap("GUIMain", "gplus_login");
		Host.Wait(0.2f);
	}

	/// <summary>
	/// Gives the text of every cell of a list element in display order, so a test can compare a
	/// whole column at once.
	/// </summary>
	static string[] Cells(string gui, string element)
	{
		return Host.Gui(gui).FindElement(element).array_data.Select(d => d.text).ToArray();
	}

	static bool Shown(string gui, string element) { return Host.Gui(gui).FindElement(element).visible; }

	[Fact]
	public void LoginShowsNameAndSocialButtons()
	{
		string[] social = { "rankingbut_android", "logrosbut_android", "invite_button" };
		Host.Start();
		Assert.False(Shown("GUIRefresh", "box")); // Facebook's init is over
		Login(); // no Facebook user: the login is cancelled
		Assert.Equal("", Host.Text("GUIHeader", "user"));
		Assert.All(social, e => Assert.False(Shown("GUIMain", e)));
		Assert.True(Shown("GUIMain", "gplus_login"));
		foreach (string e in new[] { "rankingbut", "request_button" })
		{
			Host.Tap("GUIMain", e); // logged out: a notice, then the menu
			Assert.StartsWith("You must be logged in", Host.Text("GUIAlerta", "label"));
			Host.CloseAlert();
			Assert.Equal(STATE.MENU, Globals.state);
			Assert.True(Host.Gui("GUIMain").enabled && Host.Gui("GUIHeader").enabled);
		}
		// The first login, before this call, was cancelled; the same tap after it logs in as Alex
		// Player.
		Program.Seed();
		Login();
		Assert.Equal("Alex Player", Host.Text("GUIHeader", "user"));
		Assert.Equal(400, Host.Gui("GUIHeader").FindElement("user").tex.width); // the server's picture, not the failure blank
		Assert.All(social, e => Assert.True(Shown("GUIMain", e)));
		Assert.False(Shown("GUIMain", "gplus_login"));
		Host.Restart(); // the stored credentials log in again
		Assert.Equal("Alex Player", Host.Text("GUIHeader", "user"));
		Assert.All(social, e => Assert.True(Shown("GUIMain", e)));
	}

	static void PostGlobalScore(string id, string name, int score)
	{
		// The name is escaped because it holds a space, so "Player 1" is sent as Player%201.
		HTTPRequest.getResponse(FacebookIntegration.GLOBAL_SCORES_URL + "?accion=score&id=" + id + "&name=" + Uri.EscapeDataString(name) + "&score=" + score);
	}

	[Fact]
	public void RankingsListFriendsBestFirstAndPageGlobalScoresByTen()
	{
		Host.Start(true);
		Globals.max_score = 200;
		Globals.saveData();
		// Twelve global players score 1001 to 1012, so Player 12 leads and the saved best of 200
		// ranks below all of them.
		for (int i = 1; i <= 12; i++) PostGlobalScore("g" + i, "Player " + i, 1000 + i);
		Host.Restart();
		Login(); // posts the saved best score
		Host.Restart();
		Host.Tap("GUIMain", "rankingbut_android");
		// Friends are sorted by score, 300, 200, 120 and 40, and the player's own row sits between
		// them.
		Assert.Equal(new[] { "Drew Friend", "Alex Player", "Casey Friend", "Blake Friend" }, Cells("GUITop", "bgbox1"));
		Assert.Equal(new[] { "300", "200", "120", "40" }, Cells("GUITop", "info1"));
		Assert.Equal(new[] { "1", "2", "3", "4" }, Cells("GUITop", "btn1"));
		Assert.All(Host.Gui("GUITop").FindElement("icon1").array_data, c => Assert.Equal(400, c.tex.width));
		Host.Tap("GUITop", "otherbut");
		// The first global page is the top ten: Range(3, 10) gives 3 to 12, which is reversed to
		// Player 12 down to Player 3. With 200 the player is thirteenth, so btnME shows 13.
		Assert.Equal(Enumerable.Range(3, 10).Reverse().Select(i => "Player " + i), Cells("GUITopGlobal", "bgbox1"));
		Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), Cells("GUITopGlobal", "btn1"));
		Assert.Equal("1012", Cells("GUITopGlobal", "info1")[0]);
		Assert.Equal("13", Host.Text("GUITopGlobal", "btnME"));
		Assert.True(Shown("GUITopGlobal", "nextbut"));
		Assert.False(Shown("GUITopGlobal", "prevbut"));
		Host.Tap("GUITopGlobal", "nextbut");
		// The second page holds the last three, ranks 11 to 13.
		Assert.Equal(new[] { "Player 2", "Player 1", "Alex Player" }, Cells("GUITopGlobal", "bgbox1"));
		Assert.Equal(new[] { "11", "12", "13" }, Cells("GUITopGlobal", "btn1"));
		Assert.False(Shown("GUITopGlobal", "nextbut"));
		Assert.True(Shown("GUITopGlobal", "prevbut"));
		Host.Tap("GUITopGlobal", "prevbut");
		Assert.Equal("Player 12", Cells("GUITopGlobal", "bgbox1")[0]);
		Assert.False(Shown("GUITopGlobal", "prevbut"));
	}

	[Fact]
	public void NextFriendToBeatFollowsThePoints()
	{
		Host.Start(true);
		Login();
		Host.StartFrenzy();
		Host.Wait(1);
		// With no points yet, the friend to beat is the lowest one, Blake with 40.
		Assert.Equal("40", Host.Text("GUIGame", "friend_score"));
		Assert.Equal("Blake", Host.Text("GUIGame", "friend_bg"));
		while (basket.points <= 40) Host.Shoot(true);
		// Once the points pass 40, the next friend above them is Casey with 120.
		Host.Wait(1.5f);
		Assert.Equal("120", Host.Text("GUIGame", "friend_score"));
		Assert.Equal("Casey", Host.Text("GUIGame", "friend_bg"));
	}

	[Fact]
	public void EarnedAchievementIsPaidOnce()
	{
		Host.Start(true);
		Login();
		Host.StartFrenzy();
		Host.EndGame(); // under 10 points: "go home"
		Host.CloseAlert();
		Host.Tap("GUIScore", "logrobut");
		Assert.Equal(STATE.LOGROS, Globals.state);
		FBlogro home = FacebookIntegration.achievements.Values.Single(l => l.url == mobileIntegration.LOGRO_GOHOME);
		var cells = Host.Gui("GUILogros").FindElement("btn1").array_data;
		// The row is found by its payload and not by its position, so the order of the list does
		// not matter to the test.
		int i = cells.FindIndex(c => c.payload == home.id);
		Assert.True(cells[i].enabled);
		Assert.Equal(home.points.ToString(), cells[i].text);
		int coins = Globals.coins;
		Host.Tap("GUILogros", "btn1", i);
		Assert.Equal(coins + home.points, Globals.coins);
		Assert.False(cells[i].enabled);
		MenuController c = Host.Gui("GUILogros").GetComponent<MenuController>();
		// Goes straight to the click handler, so the disabled cell cannot decide the outcome; the
		// coins must still be unchanged.
		c.OnClickListener("GUILogros", "btn1", i); // a second tap
		Assert.Equal(coins + home.points, Globals.coins);
		Host.Restart();
		Assert.Equal(coins + home.points, Globals.coins);
		Host.Tap("GUIMain", "logrosbut_android");
		Assert.False(Host.Gui("GUILogros").FindElement("btn1").array_data.Single(c2 => c2.payload == home.id).enabled);
	}

	[Fact]
	public void RequestsGiveCoinsConfirmInvitationsAndThreeAreClaimed()
	{
		Host.Start(true);
		FB.SeedRequest("1001", "Blake Friend", "invite");
		FB.SeedRequest("1003", "Drew Friend", "invite");
		FB.SeedRequest("1003", "Drew Friend", "request");
		Login();
		Host.Tap("GUIFriendsGift", "btnclose");
		Host.Tap("GUIMain", "invite_button");
		// Three invited friends are listed, each with confirmed "0", and 1002 is among them
		// although no request was seeded for it.
		Assert.Equal(new[] { "1001:0", "1002:0", "1003:0" }, Globals.invFriendsArr.Select(f => f.id + ":" + f.confirmed));
		Assert.Equal(3, FB.Requests.Count(r => (string)r["data"] == "request" && (string)r["to"] != "1000"));
		Host.Tap("GUIFriendsGift", "btnclose");
		Host.Tap("GUIMain", "request_button");
		// There are five rows: a gift (OK!), three invited friends who started playing (+1) and
		// one invitation (Yes). Each tap at index 0 handles and removes the top row.
		Assert.Equal(new[] { "OK!", "+1", "+1", "+1", "Yes" }, Cells("GUIRequests", "btn1"));
		int coins = Globals.coins;
		Host.Tap("GUIRequests", "btn1", 0); // Blake's gift
		Assert.Equal(coins + 10, Globals.coins);
		Host.Tap("GUIRequests", "btn1", 0); // Casey started playing
		Assert.Equal("1", Globals.invFriendsArr.Single(f => f.id == "1002").confirmed);
		// One friend is confirmed out of three, so two are missing.
		Assert.Equal("2 friends missing for a big reward!", Host.Text("GUIAlerta", "label"));
		Host.CloseAlert();
		Host.Tap("GUIRequests", "btn1", 0);
		Host.CloseAlert();
		Host.Tap("GUIRequests", "btn1", 0);
		Assert.Equal("Three friends invited! Claim your reward!", Host.Text("GUIAlerta", "label"));
		Host.CloseAlert();
		Host.Tap("GUIRequests", "btn1", 0); // Drew's invitation: confirmed back to Drew
		Assert.Contains(FB.Requests, r => (string)r["data"] == "invite" && (string)r["to"] == "1003");
		Assert.DoesNotContain(FB.Requests, r => (string)r["to"] == "1000");
		Assert.Empty(Cells("GUIRequests", "btn1"));
		Assert.Equal("Claim!", Host.Text("GUIRequests", "countFriends"));
		Host.Tap("GUIRequests", "countFriends");
		Host.Tap("GUIFriendsGift", "claim");
		// The 1010 is 10 from the gift plus 1000 from the claim.
		Assert.Equal(coins + 1010, Globals.coins);
		Host.Restart();
		Assert.Equal(coins + 1010, Globals.coins);
		Assert.Equal(0, Globals.invitedFriends);
		// After the claim, every friend has confirmed "2" and the count of invited friends is back
		// to 0, and both survive the restart.
		Assert.All(Globals.invFriendsArr, f => Assert.Equal("2", f.confirmed));
	}

	/// <summary>Back to the main menu (a scene load), then real time for the banner's picture to arrive.</summary>
	static DefaultGUI ReloadMenuForPromo()
	{
		Host.StartFrenzy();
		Host.Tap("GUIGame", "pause");
		Host.Tap("GUIPause", "exitbut");
		DefaultGUI promo = Host.Gui("GUICrossPromo");
		// Up to 200 frames with a 10 ms sleep each, about two seconds, wait for the banner to turn
		// on. The promo is returned either way, so the caller asserts on it.
		for (int i = 0; i < 200 && !promo.enabled; i++)
		{
			Thread.Sleep(10);
			Engine.Frame(1 / 60f);
		}
		return promo;
	}

	[Fact]
	public void SecondMenuLoadShowsPromoBanner()
	{
		Host.Start();
		// The first start is counted as the first menu load, and the banner stays hidden.
		Assert.Equal(1, CrossPromo.num_loads_main_menu);
		Assert.False(Host.Gui("GUICrossPromo").enabled);
		Assert.Equal("", CrossPromo.titulo);
		DefaultGUI promo = ReloadMenuForPromo();
		Assert.Equal(2, CrossPromo.num_loads_main_menu);
		Assert.True(promo.enabled);
		GameServer.Banner banner = GameServer.Banners[0];
		Assert.Equal(banner.Title, Host.Text("GUICrossPromo", "title"));
		Assert.Equal(banner.Description, Host.Text("GUICrossPromo", "description"));
		Engine.Frame(1 / 60f);
		// The frame after it is enabled, the banner's picture is drawn at the 400 pixel width of
		// the downloaded image.
		Assert.Contains(Engine.Drawn, r => r.Image == promo.FindElement("picture").tex && r.Image.width == 400);
		Host.Tap("GUICrossPromo", "accept");
		Assert.Equal(new[] { banner.Url }, Engine.OpenedUrls);
		Assert.False(promo.enabled);
		Host.Restart();
		promo = ReloadMenuForPromo();
		Assert.True(promo.enabled);
		Host.Tap("GUICrossPromo", "cancel");
		Assert.False(promo.enabled);
		// No URL may be listed, so neither the restart kept the earlier one nor the cancel opened
		// a new one.
		Assert.Empty(Engine.OpenedUrls);
	}
}
