// Plain stand-in for the phone's cloud save service: keeps the last state saved.
using System;

public static class CloudSave
{
	public static string Data;
	// Set only by a test (SaveFromOtherDevice): the next load reports a conflict until resolved.
	public static bool Conflict;

	public static void Save(string state) { if (!Conflict) Data = state; }

	public static void Resolve(string state) { Data = state; Conflict = false; }

	public static void Load(Action<string, bool> callback) { if (callback != null) callback(Data, Conflict); }

	// Host-only.
	public static void SaveFromOtherDevice(string state) { Data = state; Conflict = true; }

	public static void Reset() { Data = null; Conflict = false; }
}
