using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game as the example does (its scene, the stand-in's frames, the player's input),
/// each time as a fresh program: the game's static state and the stand-ins' are set back first.
/// </summary>
public static class Host
{
	static string prefs;

	/// <summary>A new install (empty PlayerPrefs) started; with facebook, the example's seeded user.</summary>
	public static void Start(bool facebook = false, Action before = null)
	{
		prefs = Path.Combine(Path.GetTempPath(), "tests-prefs-" + Guid.NewGuid().ToString("N") + ".json");
		FB.ResetGraph();
		CloudSave.Reset();
		GameServer.Start();
		GameServer.Reset();
		if (facebook) Program.Seed();
		Restart(before);
	}

	/// <summary>The program started again on the same phone: PlayerPrefs and the services stay.</summary>
	public static void Restart(Action before = null)
	{
		Engine.Reset();
		foreach (Type t in typeof(MainMenu).Assembly.GetTypes()) ResetStatics(t);
		foreach (Type t in new[] { typeof(AdColony), typeof(TapjoyPlugin), typeof(TapjoyPointsManager), typeof(inApp), typeof(Phone) }) ResetStatics(t);
		PlayerPrefs.FilePath = prefs;
		UnityEngine.Random.seed = 7;
		if (before != null) before();
		Scene.Launch();
		Engine.Run(1);
	}

	static void ResetStatics(Type t)
	{
		if (t.IsGenericTypeDefinition || t.IsDefined(typeof(CompilerGeneratedAttribute), false)) return;
		foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		if (t.TypeInitializer == null) return;
		// Reflection won't run a type initializer twice; a call emitted to it does.
		DynamicMethod again = new DynamicMethod("again", null, Type.EmptyTypes, t.Module, true);
		ILGenerator il = again.GetILGenerator();
		il.Emit(OpCodes.Call, t.TypeInitializer);
		il.Emit(OpCodes.Ret);
		((Action)again.CreateDelegate(typeof(Action)))();
	}

	/// <summary>Seconds of frames, at 20 a second to keep long games short.</summary>
	public static void Wait(float seconds)
	{
		for (float s = 0; s < seconds; s += 0.05f) Engine.Frame(0.05f);
		Player.Step();
	}

	/// <summary>A tap that must reach the game.</summary>
	public static void Tap(string gui, string element, int index = -1)
	{
		string why = Player.Tap(gui, element, index);
		Assert.True(why == null, why);
	}

	public static DefaultGUI Gui(string name) { return Scene.Gui[name]; }

	public static string Text(string gui, string element) { return Gui(gui).FindElement(element).text; }

	/// <summary>Closes the information alert when one is open.</summary>
	public static void CloseAlert()
	{
		if (Gui("GUIAlerta").enabled) Tap("GUIAlerta", "butok");
	}

	/// <summary>From the menu into a frenzy game, past the first-game power-up notice.</summary>
	public static void StartFrenzy()
	{
		Tap("GUIMain", "frenzybut");
		CloseAlert();
		Tap("GUIPowerSelection", "playbut");
		Wait(1);
	}

	/// <summary>Throws the current ball and reports it scored (or missed), closing any pop-up it brings.</summary>
	public static void Shoot(bool score)
	{
		Assert.True(Player.Swipe());
		if (score) Assert.True(Player.Basket());
		Assert.True(Player.Floor());
		if (Gui("GUIAlerta").enabled && Globals.state == STATE.GAME) Tap("GUIAlerta", "butok");
		Wait(1.2f);
	}

	/// <summary>Runs the clock out (a drawn power may add time) and waits for the results.</summary>
	public static void EndGame()
	{
		while (basket.time > 0) Wait(basket.time);
		Wait(9);
	}
}
