/*
 * Checks the older screens and DefaultGUI through Engine's record of what each frame drew.
 * Engine.Drawn lists the latest frame's text, image, rectangle and enabled state, and ClickGUI and
 * SetMouse feed input for the next Frame. Click presses the centre of a drawn record, and Near
 * compares rectangles. MakeGui builds a DefaultGUI with a MenuController on a 480×720 screen, so
 * layout values are halved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The older screens (CoinsGUI, PowerSeletion), GamesImage and DefaultGUI's layout, drawing and clicks.</summary>
public class ScreensTests
{
	static Vector2 Center(Rect r) { return new Vector2(r.x + r.width / 2, r.y + r.height / 2); }

	/// <summary>
	/// The frame after the click lets the GUI handle it.
	/// </summary>
	static void Click(GUIRecord r)
	{
		Engine.ClickGUI(Center(r.Rect));
		Engine.Frame(1 / 60f);
	}

	static void Near(Rect e, Rect a)
	{
		// Passes when the four differences together stay under 0.05.
		Assert.True(Math.Abs(e.x - a.x) + Math.Abs(e.y - a.y) + Math.Abs(e.width - a.width) + Math.Abs(e.height - a.height) < 0.05f, "expected " + e + ", got " + a);
	}

	/// <summary>
	/// Single fails unless exactly one drawn record has this text.
	/// </summary>
	static GUIRecord Drawn(string text) { return Engine.Drawn.Single(d => d.Text == text); }

	[Fact]
	public void CoinsScreenShowsStorePricesBuysAndGoesBack()
	{
		// Set before launch: the store offers only the 2000-coin product, at a local price.
		Host.Start(false, () => inApp.SetProducts(new inAppProduct(mobileIntegration.INAPP_COINS1, "1,09 €")));
		new GameObject("CoinsGUI").AddComponent<CoinsGUI>().skin = new GUISkin();
		CoinsGUI.showCoins(STATE.MENU);
		Engine.Frame(1 / 60f);
		// A button with a store product shows that store price, and the others keep their fixed
		// labels.
		Assert.NotNull(Drawn("2000 Coins\n(1,09 €)"));
		Assert.NotNull(Drawn("8000 Coins (2.69€)"));
		Click(Drawn("5000 Coins (1.79€)")); // no such product in the store: nothing asked
		Assert.Equal("", mobileIntegration.getSKU());
		// The next purchase is answered as paid.
		inApp.NextAnswerPaid = true;
		Click(Drawn("2000 Coins\n(1,09 €)"));
		// Over a second of frames for the purchase result to arrive.
		Host.Wait(1.1f);
		Assert.Equal(2000, Globals.coins);
		Assert.Equal(STATE.BUY_COINS, Globals.state);
		Click(Drawn("<"));
		Assert.Equal(STATE.MENU, Globals.state);
	}

	static void Pending(PowerSeletion ps, string field, PowerUp p)
	{
		// Sets a private field through reflection to make a power pending confirmation.
		typeof(PowerSeletion).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ps, p);
	}

	[Fact]
	public void PowerSelectionDescribesConfirmsAndStartsGame()
	{
		Host.Start();
		// The component's references are assigned by hand before its first frame.
		PowerSeletion ps = new GameObject("PowerSeletion").AddComponent<PowerSeletion>();
		ps.cam_script = GameObject.Find("Main Camera").GetComponent<camera>();
		ps.basket_script = Scene.Basket.GetComponent<basket>();
		ps.plus = GameObject.Find("PowerUpController").GetComponent<PowerUpController>();
		Engine.Frame(1 / 60f);
		PowerUp bonus = Globals.getPower(Globals.BONUS), precision = Globals.getPower(Globals.PRECISION);
		string head = "Improves your base points for a fixed time.\n\n";
		// Bonus levels triple the base points: +3, then +9, then +27.
		Assert.Equal(head + "Current level : +3 base points.\nNext level : +9 base points.", ps.getDescriptionForPower(bonus));
		// A locked power shows only its next level.
		Assert.Equal("Increase your precision for a fixed time.\n\nNext level : 25% aim.", ps.getDescriptionForPower(precision));
		bonus.levelUp();
		bonus.levelUp();
		// After two level-ups no next level is shown.
		Assert.Equal(head + "Current level : +27 base points.", ps.getDescriptionForPower(bonus));
		bonus.levelUp();
		Assert.Equal(head + "Next level : +3 bonus points.", ps.getDescriptionForPower(bonus));

		Globals.coins = 1000;
		Pending(ps, "powerToUnlock", precision);
		// No clears the pending power, so the Yes that follows neither unlocks nor charges.
		ps.onPressedNo(0);
		ps.onPressedYes(0);
		Assert.Equal(0, precision.getLevel());
		Assert.Equal(1000, Globals.coins);
		Pending(ps, "powerToUnlock", precision);
		ps.onPressedYes(0);
		Assert.Equal(1, precision.getLevel());
		// Yes charges the power's cost from Costs.
		Assert.Equal(1000 - Costs.cost[Globals.PRECISION], Globals.coins);

		bonus.setEnabled(true);
		Globals.selected_powers[1] = precision;
		// Only the selected powers are enabled: precision in slot 1 is on, and bonus, enabled by
		// hand, is turned off.
		ps.startGame();
		Assert.True(precision.isEnabled());
		Assert.False(bonus.isEnabled());
		Assert.Equal(STATE.GAME, Globals.state);
		// The game starts with exactly one ball.
		Assert.Single(GameObject.FindGameObjectsWithTag("Ball"));
		Host.Wait(1);
		Assert.InRange(basket.time, 118f, 120f);
		Host.Restart();
		// The unlock and the charge were saved.
		Assert.Equal(1, Globals.getPower(Globals.PRECISION).getLevel());
		Assert.Equal(1000 - Costs.cost[Globals.PRECISION], Globals.coins);
	}

	class ImageHost : MonoBehaviour
	{
		public GamesImage image;
		public int clicks;
		/// <summary>
		/// Counts each frame where the image's button reports a click.
		/// </summary>
		void OnGUI() { if (image.button()) clicks++; }
	}

	[Fact]
	public async Task GamesImageDownloadedOnceDrawnInFrameAndClicked()
	{
		Host.Start();
		string url = "http://www.promo-server.example/images/banners/banner1.png";
		ImageHost host = new GameObject("image").AddComponent<ImageHost>();
		// Built on another task with a five-second limit, so a constructor that waits for the
		// download fails the test.
		Task<GamesImage> made = Task.Run(() => new GamesImage(new Rect(0, 0, 10, 10), url));
		Assert.True(made == await Task.WhenAny(made, Task.Delay(5000)), "the game stopped for the download");
		host.image = await made;
		Assert.False(FacebookIntegration.imageCache.ContainsKey(url)); // downloaded while the frames go on
		Engine.Frame(1 / 60f);
		// One frame later the cache holds the 400-pixel-wide picture.
		Texture2D picture = FacebookIntegration.imageCache[url];
		Assert.Equal(400, picture.width);
		GameServer.Banners.Clear(); // the server has no picture any more: only the cache has it
		// A second image for the same address is drawn from the cache.
		host.image = new GamesImage(new Rect(100, 200, 100, 80), url);
		Engine.Frame(1 / 60f);
		Assert.Same(picture, FacebookIntegration.imageCache[url]);
		GUIRecord[] textures = Engine.Drawn.Where(d => d.Kind == "Texture").ToArray();
		// Two textures are drawn: the picture in its own rectangle, then a frame 30 wider and 30
		// taller around it, 15 to the left and 17.2 above.
		Assert.Equal(2, textures.Length);
		Assert.Same(picture, textures[0].Image);
		Near(new Rect(100, 200, 100, 80), textures[0].Rect);
		Near(new Rect(85, 182.8f, 130, 110), textures[1].Rect);
		// A click inside the picture counts.
		Engine.ClickGUI(new Vector2(150, 240));
		Engine.Frame(1 / 60f);
		Engine.ClickGUI(new Vector2(90, 240)); // on the frame, outside the picture
		Engine.Frame(1 / 60f);
		Assert.Equal(1, host.clicks);
	}

	[Fact]
	public void DrawnMenuButtonClickReachesTheGame()
	{
		Host.Start();
		DefaultGUI menu = Host.Gui("GUIMain");
		DefaultGUI.GUIObject frenzy = menu.FindElement("frenzybut");
		frenzy.width = 300;
		frenzy.height = 90;
		frenzy.text = "FRENZY";
		// Recalculate redoes the layout after the size and label change.
		menu.Recalculate();
		Engine.Frame(1 / 60f);
		Click(Drawn("FRENZY"));
		// The click on the drawn label reached the menu controller and opened power selection.
		Assert.Equal(STATE.POWER_SELECTION, Globals.state);
	}

	static DefaultGUI.GUIObject O(string name, DefaultGUI.GUIObjectType type, TextAnchor anchor, int x, int y, int w, int h)
	{
		// Every string, padding and list is set non-empty or non-null, and the label text is the
		// object's name, so Drawn can find it.
		return new DefaultGUI.GUIObject { name = name, type = type, anchor = anchor, offx = x, offy = y, width = w, height = h, text = name, parent = "",
			scrollbox_parent = "", text_padding = new RectOffset(), scrollbox_padding = new RectOffset(), array_data = new List<DefaultGUI.GUIObjectData>() };
	}

	static DefaultGUI.GUIObject O(string name, int x, int y, int w, int h) { return O(name, DefaultGUI.GUIObjectType.Label, TextAnchor.UpperLeft, x, y, w, h); }

	/// <summary>A GUI of these objects with its MenuController, started and drawn once on a 480x720 screen (xp = yp = 0.5).</summary>
	static DefaultGUI MakeGui(params DefaultGUI.GUIObject[] objects)
	{
		Host.Start();
		// With a 480-wide screen, layout values are halved.
		Screen.SetResolution(480, 720, true);
		GameObject go = new GameObject("TestGUI");
		DefaultGUI gui = go.AddComponent<DefaultGUI>();
		gui.scene_objects = objects.ToList();
		go.AddComponent<MenuController>();
		gui.gui_controller = go;
		// The controller is referenced both as an object and by name.
		gui.gui_controller_name = "MenuController";
		Engine.Frame(1 / 60f);
		return gui;
	}

	[Fact]
	public void AnchorsPlaceRectsInsideTheParent()
	{
		Rect parent = new Rect(100, 200, 400, 300);
		float[] xs = { 110, 285, 440 }, ys = { 220, 350, 440 };
		TextAnchor[] anchors = { TextAnchor.UpperLeft, TextAnchor.UpperCenter, TextAnchor.UpperRight, TextAnchor.MiddleLeft, TextAnchor.MiddleCenter,
			TextAnchor.MiddleRight, TextAnchor.LowerLeft, TextAnchor.LowerCenter, TextAnchor.LowerRight };
		for (int i = 0; i < 9; i++)
			Near(new Rect(xs[i % 3], ys[i / 3], 50, 40), DefaultGUI.GUIObject.getRectSize(anchors[i], 10, 20, 50, 40, parent));
	}

	[Fact]
	public void LayoutScalesFromBaseWidthWithParentsAndTextures()
	{
		DefaultGUI.GUIObject child = O("child", DefaultGUI.GUIObjectType.Label, TextAnchor.LowerRight, 20, 10, 100, 60);
		child.parent = "panel";
		DefaultGUI.GUIObject pic = O("pic", DefaultGUI.GUIObjectType.Label, TextAnchor.MiddleCenter, 0, 0, 10, 10);
		pic.tex = new Texture2D(200, 80);
		pic.percentWidth = 0.5f;
		pic.percentHeight = 0;
		DefaultGUI gui = MakeGui(O("panel", 40, 80, 400, 200), child, pic);
		// Halved: 40,80,400,200 becomes 20,40,200,100.
		Near(new Rect(20, 40, 200, 100), Drawn("panel").Rect);
		// Lower-right in the panel: x = 20 + 200 − 50 − 10 = 160, y = 40 + 100 − 30 − 5 = 105.
		Near(new Rect(160, 105, 50, 30), Drawn("child").Rect);
		// Centred on the screen: (480 − 50) / 2 = 215 and (720 − 40) / 2 = 340.
		Near(new Rect(215, 340, 50, 40), Drawn("pic").Rect);
		Screen.SetResolution(960, 1440, true);
		gui.Recalculate();
		// At full scale: 40 + 400 − 100 − 20 = 320 and 80 + 200 − 60 − 10 = 210.
		Near(new Rect(320, 210, 100, 60), child.getRect());
	}

	[Fact]
	public void ScrollBoxesDrawTheObjectsFollowingThemInside()
	{
		DefaultGUI.GUIObject box = O("box", DefaultGUI.GUIObjectType.VerticalScrollBox, TextAnchor.UpperLeft, 0, 0, 0, 0);
		box.scrollbox_padding = new RectOffset(20, 0, 40, 0);
		box.scrollbox_height = 3000;
		box.scrollPositionY = new Vector2(0, 30);
		DefaultGUI.GUIObject row = O("row", 0, 100, 200, 40), after = O("after", 0, 0, 200, 40), last = O("last", 0, 0, 200, 40);
		row.scrollbox_parent = last.scrollbox_parent = "box";
		MakeGui(box, row, after, box, last); // the second view stays open at the end of the list
		// Halved padding plus offset minus scroll: x = 10, y = 20 + 50 − 30 = 40.
		Near(new Rect(10, 40, 100, 20), Drawn("row").Rect);
		// Not in the box, so it is placed from the screen origin.
		Near(new Rect(0, 0, 100, 20), Drawn("after").Rect);
		// y = 20 + 0 − 30 = −10.
		Near(new Rect(10, -10, 100, 20), Drawn("last").Rect);
		box.isScrollable = true;
		Rect r = box.getRect();
		Drag(new Vector2(r.x + 50, r.y - 5)); // a finger above the box moves nothing
		Assert.Equal(30, box.scrollPositionY.y);
		Drag(new Vector2(r.x + 50, r.yMax - 5)); // one near its bottom scrolls it
		// A drag of 100 near the box's bottom adds 100 to the scroll: 30 becomes 130.
		Assert.Equal(130, box.scrollPositionY.y);
		box.visible = false; // a hidden box begins no view, so none is ended
		Engine.Frame(1 / 60f);
		Near(new Rect(0, 0, 100, 20), Drawn("after").Rect);
	}

	/// <summary>A finger put down at a GUI point, moved up the screen by 100 and lifted.</summary>
	static void Drag(Vector2 guiPoint)
	{
		// Mouse y counts from the screen bottom and GUI y from the top, so y is flipped.
		Vector2 at = new Vector2(guiPoint.x, Screen.height - guiPoint.y);
		Engine.SetMouse(at, true);
		Engine.Frame(1 / 60f);
		Engine.SetMouse(at + new Vector2(0, 100), true);
		Engine.Frame(1 / 60f);
		Engine.SetMouse(at + new Vector2(0, 100), false);
		Engine.Frame(1 / 60f);
	}

	[Fact]
	public void ArrayCellsFillTheGridAndClicksReachTheControllerWithTheirIndex()
	{
		Texture2D own = new Texture2D(4, 4), first = new Texture2D(4, 4);
		DefaultGUI.GUIObject grid = O("grid", DefaultGUI.GUIObjectType.Button, TextAnchor.UpperLeft, 20, 20, 80, 40);
		grid.isArray = true;
		grid.array_cols = 3;
		grid.array_offx = 100;
		grid.array_offy = 60;
		grid.tex = own;
		grid.percentWidth = 20;
		grid.percentHeight = 10;
		foreach (string t in new[] { "a", null, "c", "d", "e" })
			grid.array_data.Add(new DefaultGUI.GUIObjectData(true) { text = t });
		grid.array_data[0].tex = first;
		grid.array_data[2].visible = false;
		grid.array_data[3].enabled = false;
		DefaultGUI.GUIObject stars = O("star", DefaultGUI.GUIObjectType.Array, TextAnchor.UpperLeft, 0, 400, 20, 20);
		stars.array_num = 3;
		stars.array_offx = 30;
		MakeGui(grid, stars);
		GUIRecord[] cells = Engine.Drawn.Where(d => d.Image == own || d.Image == first).ToArray();
		// Five entries, but the hidden third is skipped. The null text falls back to the object's
		// own text.
		Assert.Equal(new[] { "a", "grid", "d", "e" }, cells.Select(c => c.Text));
		// Only the first cell has its own texture; the others use the object's.
		Assert.Equal(new[] { first, own, own, own }, cells.Select(c => c.Image));
		Assert.Equal(new[] { true, true, false, true }, cells.Select(c => c.Enabled));
		// The last drawn cell is entry 4: column 1, row 1, x = (20 + 100) / 2 = 60, y = (20 + 60)
		// / 2 = 40.
		Near(new Rect(60, 40, 40, 20), cells[3].Rect);
		// Three copies, 30 apart, halved to 15.
		Assert.Equal(new float[] { 0, 15, 30 }, Engine.Drawn.Where(d => d.Text == "star").Select(d => d.Rect.x));
		List<string> got = new List<string>();
		MenuController.clickedButton += (b, i) => got.Add(b + " " + i);
		Click(cells[3]);
		Click(cells[2]);
		// Only entry 4 reports, with its index. The click on entry 3 is dropped because that entry
		// is disabled.
		Assert.Equal(new[] { "TestGUI!grid 4" }, got);
	}

	[Fact]
	public void ObjectsMoveGrowFadeAndRotateOverFrames()
	{
		DefaultGUI.GUIObject move = O("move", 0, 0, 100, 50), grow = O("grow", 200, 0, 100, 50), fade = O("fade", 0, 200, 100, 50), turn = O("turn", 200, 200, 100, 50);
		MakeGui(move, grow, fade, turn);
		move.moveTo(125, 112.5f, 1);
		grow.Grow(3, 1);
		fade.Fade(1, 0.5f);
		turn.rotate(90);
		Engine.Run(0.5f);
		// Halfway through the move.
		Near(new Rect(50, 50, 50, 25), move.getRect());
		// Halved rect 100,0,50,25 doubled about its centre 125,12.5.
		Near(new Rect(75, -12.5f, 100, 50), Drawn("grow").Rect); // twice as big halfway
		Engine.Run(0.5f);
		Engine.Frame(1 / 60f);
		Near(new Rect(100, 100, 50, 25), move.getRect());
		// Rect 100,100,50,25 turned about its centre 125,112.5 becomes 25×50.
		Near(new Rect(112.5f, 87.5f, 25, 50), Drawn("turn").Rect); // a quarter turn after 1 s
		Assert.True(fade.visible);
		Engine.Run(0.6f);
		// Hidden once 1.6 seconds have passed.
		Assert.False(fade.visible);
		Assert.Null(Engine.Drawn.FirstOrDefault(d => d.Text == "fade"));
	}

	[Fact]
	public void FormatNumberGroupsThousands()
	{
		Assert.Equal("1,234,567", DefaultGUI.formatNumber("1234567"));
		// The sign and decimal part are kept, and only the integer part is grouped.
		Assert.Equal("-123,456.5", DefaultGUI.formatNumber("-123456.5"));
		Assert.Equal("-123", DefaultGUI.formatNumber("-123"));
		Assert.Equal("", DefaultGUI.formatNumber(""));
	}
}
