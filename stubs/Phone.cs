// Stands in for the phone's side of mobileIntegration: it records what the game asks of it.
using System.Collections.Generic;

public static class Phone
{
	public static readonly List<string> Log = new List<string>();

	public static void Record(string what) { Log.Add(what); }

	public static void Reset() { Log.Clear(); }
}
