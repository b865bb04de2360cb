// JSON library replacements (MyMiniJSON, JSONParse, fastJSON, Facebook.MiniJSON) handing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

static class JsonTree
{
	// Parses text into plain objects: Hashtable/ArrayList with double numbers (legacy) or
	// Dictionary/List with long or double numbers. Bad input gives null.
	public static object Parse(string json, bool legacy)
	{
		try {
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement, legacy);
		}
		catch (Exception) {
			return null;
		}
	}

	static object Convert(JsonElement e, bool legacy)
	{
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			IDictionary d = legacy ? (IDictionary)new Hashtable() : new Dictionary<string, object>();
			foreach (JsonProperty p in e.EnumerateObject())
				d[p.Name] = Convert(p.Value, legacy);
			return d;
		case JsonValueKind.Array:
			IList l = legacy ? (IList)new ArrayList() : new List<object>();
			foreach (JsonElement v in e.EnumerateArray())
				l.Add(Convert(v, legacy));
			return l;
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number:
			long n;
			if (!legacy && e.TryGetInt64(out n)) return n;
			return e.GetDouble();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}
}

public class MyMiniJSON
{
	public static object jsonDecode(string json) { return JsonTree.Parse(json, true); }
}

// Declared under another name: the build file aliases it as JSONParse.
public static class JSONParseScript
{
	public static object JSONParse(string json) { return JsonTree.Parse(json, true); }
}

namespace fastJSON
{
	public class JsonParser
	{
		public static object JsonDecode(string json, ref bool success)
		{
			object o = JsonTree.Parse(json, false);
			success = o != null;
			return o;
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) { return JsonTree.Parse(json, false); }
		public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }
	}
}
