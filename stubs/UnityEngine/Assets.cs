// Plain stand-in of the Unity engine: assets and storage (Texture, Texture2D, WWW, PlayerPrefs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || Encoding.ASCII.GetString(data, 1, 3) != "PNG"
				|| Encoding.ASCII.GetString(data, 12, 4) != "IHDR") return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	// The download runs beside the frames, as the engine's does. It is never done in the frame that started it;
	// from the next frame on it counts as done once the answer is in (waited for, so that runs repeat).
	public class WWW
	{
		readonly Task download;
		readonly int startFrame = Time.frameCount;
		string failure;
		byte[] data = new byte[0];

		public WWW(string url)
		{
			download = Task.Run(delegate
			{
				try
				{
					// The game server stand-in's own certificate is trusted, as the phone trusts the real hosts'.
					var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (m, c, chain, e) => e == SslPolicyErrors.None || GameServer.Issued(c) };
					using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(20) })
					using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
					{
						if (response.IsSuccessStatusCode) data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e) { failure = e.Message; }
			});
		}

		public bool isDone { get { if (Time.frameCount == startFrame) return false; download.Wait(); return true; } }
		public string error { get { download.Wait(); return failure; } }
		public byte[] bytes { get { download.Wait(); return data; } }
		public void LoadImageIntoTexture(Texture2D tex) { if (error == null) tex.LoadImage(bytes); }
	}

	public static class PlayerPrefs
	{
		class Data
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static string path = "playerprefs.json";
		static Data data;
		static Data D { get { return data ?? (data = Load()); } }
		static Data Load() { return File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) ?? new Data() : new Data(); }

		public static string FilePath { get { return path; } set { path = value; data = Load(); } }

		public static int GetInt(string key, int defaultValue = 0) { return D.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { D.strings.Remove(key); D.ints[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return D.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { D.ints.Remove(key); D.strings[key] = value; }

		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, JsonSerializer.Serialize(D));
		}
	}
}
