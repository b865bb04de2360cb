// Stands in for the game's promo and ranking server (www.promo-server.example): a local HTTP server that is also this process's proxy for that host,
// and, through a TLS tunnel with its own certificate, for the Facebook stand-in's picture addresses.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

public static class GameServer
{
	public const string Host = "www.promo-server.example";
	public class Banner { public string Id, Title, Description, Url; }
	class Score { public string Name; public long Value; public int Order; }

	public static readonly List<Banner> Banners = new List<Banner>();
	static int Port;
	static readonly Dictionary<string, Score> scores = new Dictionary<string, Score>();
	static readonly object sync = new object();
	static readonly SemaphoreSlim slots = new SemaphoreSlim(16);
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static TcpListener listener;
	static byte[] png;
	static X509Certificate2 certificate;
	static int posts;

	static GameServer() { Reset(); }

	public static void Start()
	{
		lock (sync)
		{
			if (listener != null) return;
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true, Name = "GameServer" }.Start();
			WebProxy proxy = new WebProxy("http://127.0.0.1:" + Port + "/");
			HttpClient.DefaultProxy = proxy;
			WebRequest.DefaultWebProxy = proxy;
		}
	}

	public static void Reset()
	{
		lock (sync)
		{
			scores.Clear();
			posts = 0;
			Banners.Clear();
			Banners.Add(new Banner { Id = "1", Title = "Goal Keeper", Description = "Stop every penalty!", Url = "http://www.promo-server.example/games/goalkeeper.html" });
			Banners.Add(new Banner { Id = "2", Title = "Tennis Swipe", Description = "Swipe to win the match.", Url = "http://www.promo-server.example/games/tennis.html" });
		}
	}

	static void Accept()
	{
		while (true)
		{
			slots.Wait();
			TcpClient c = listener.AcceptTcpClient();
			ThreadPool.QueueUserWorkItem(delegate
			{
				try { using (c) Serve(c.GetStream()); } catch (Exception) { }
				finally { slots.Release(); }
			});
		}
	}

	static void Serve(Stream s, string tunnelHost = null)
	{
		s.ReadTimeout = s.WriteTimeout = 5000;
		MemoryStream head = new MemoryStream();
		while (head.Length < 4 || !EndsWithBlankLine(head))
		{
			int b = s.ReadByte();
			if (b < 0 || head.Length > 16384) return;
			head.WriteByte((byte)b);
		}
		string[] line = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n")[0].Split(' ');
		if (line.Length != 3) { Answer(s, 400, "text/plain", Encoding.ASCII.GetBytes("bad request")); return; }
		string target = line[1];
		if (tunnelHost == null && line[0] == "CONNECT" && string.Equals(target, FB.GraphHost + ":443", StringComparison.OrdinalIgnoreCase))
		{
			byte[] established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
			s.Write(established, 0, established.Length);
			using (SslStream tls = new SslStream(s))
			{
				tls.AuthenticateAsServer(Certificate());
				Serve(tls, FB.GraphHost);
			}
			return;
		}
		if (tunnelHost == null && target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
		{
			Uri u = new Uri(target);
			if (!string.Equals(u.Host, Host, StringComparison.OrdinalIgnoreCase) || u.Port != 80) { Answer(s, 502, "text/plain", Encoding.ASCII.GetBytes("bad gateway")); return; }
			target = u.PathAndQuery;
		}
		else if (!target.StartsWith("/")) { Answer(s, 502, "text/plain", Encoding.ASCII.GetBytes("bad gateway")); return; }
		if (line[0] != "GET") { Answer(s, 405, "text/plain", Encoding.ASCII.GetBytes("method not allowed")); return; }
		int q = target.IndexOf('?');
		string path = q < 0 ? target : target.Substring(0, q);
		Dictionary<string, string> query = new Dictionary<string, string>();
		if (q >= 0)
			foreach (string kv in target.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int e = kv.IndexOf('=');
				query[Uri.UnescapeDataString(e < 0 ? kv : kv.Substring(0, e))] = e < 0 ? "" : Uri.UnescapeDataString(kv.Substring(e + 1).Replace('+', ' '));
			}
		object body = tunnelHost == null ? Route(path, query) : FB.IsUserPicture(path) ? Png() : null;
		if (body is byte[] bytes) Answer(s, 200, "image/png", bytes);
		else if (body != null) Answer(s, 200, "application/json", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body, json)));
		else Answer(s, 404, "text/plain", Encoding.ASCII.GetBytes("not found"));
	}

	/// <summary>True for the certificate this server answers the tunnelled host with (the client side trusts it).</summary>
	public static bool Issued(X509Certificate c)
	{
		lock (sync) return c != null && certificate != null && c.GetCertHashString() == certificate.GetCertHashString();
	}

	static X509Certificate2 Certificate()
	{
		lock (sync)
		{
			if (certificate != null) return certificate;
			using (RSA rsa = RSA.Create(2048))
			using (X509Certificate2 c = new CertificateRequest("CN=" + FB.GraphHost, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
				.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
				return certificate = X509CertificateLoader.LoadPkcs12(c.Export(X509ContentType.Pfx), null);
		}
	}

	static bool EndsWithBlankLine(MemoryStream m)
	{
		byte[] b = m.GetBuffer();
		int n = (int)m.Length;
		return b[n - 4] == '\r' && b[n - 3] == '\n' && b[n - 2] == '\r' && b[n - 1] == '\n';
	}

	static object Route(string path, Dictionary<string, string> q)
	{
		string Arg(string k) => q.TryGetValue(k, out string v) ? v : "";
		lock (sync)
		{
			if (path == "/banner_server.php" && Arg("accion") == "impresion")
			{
				string[] seen = Arg("vistos").Split(',');
				Banner b = Banners.FirstOrDefault(x => !seen.Contains(x.Id));
				if (b == null) return new Dictionary<string, string> { { "codigo", "0" } };
				return new Dictionary<string, string> { { "codigo", "1" }, { "id_banner", b.Id }, { "titulo", b.Title }, { "descripcion", b.Description }, { "url", b.Url } };
			}
			if (path.StartsWith("/images/banners/banner") && path.EndsWith(".png"))
			{
				string id = path.Substring(22, path.Length - 26);
				return Banners.Any(x => x.Id == id) ? Png() : null;
			}
			if (path == "/global_scores.php" && Arg("accion") == "score")
			{
				if (Arg("id") == "" || !long.TryParse(Arg("score"), out long value)) return new Dictionary<string, string> { { "codigo", "0" } };
				if (!scores.TryGetValue(Arg("id"), out Score old) || value > old.Value)
					scores[Arg("id")] = new Score { Name = Arg("name"), Value = value, Order = posts++ };
				return new Dictionary<string, string> { { "codigo", "1" } };
			}
			if (path == "/global_scores.php" && Arg("accion") == "page")
			{
				int.TryParse(Arg("page"), out int page);
				List<KeyValuePair<string, Score>> all = scores.OrderByDescending(x => x.Value.Value).ThenBy(x => x.Value.Order).ToList();
				int rank = all.FindIndex(x => x.Key == Arg("id"));
				List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
				for (int i = Math.Max(page, 0) * 10; i < all.Count && i < Math.Max(page, 0) * 10 + 10; i++)
					list.Add(new Dictionary<string, string> { { "id", all[i].Key }, { "name", all[i].Value.Name }, { "score", all[i].Value.Value.ToString() }, { "rank", (i + 1).ToString() } });
				return new Dictionary<string, object> { { "codigo", "1" }, { "rank", rank < 0 ? "+999" : (rank + 1).ToString() }, { "scores", list } };
			}
		}
		return null;
	}

	static void Answer(Stream s, int code, string type, byte[] body)
	{
		string reason = code == 200 ? "OK" : code == 404 ? "Not Found" : code == 405 ? "Method Not Allowed" : code == 502 ? "Bad Gateway" : "Bad Request";
		byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + code + " " + reason + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
		s.Write(head, 0, head.Length);
		s.Write(body, 0, body.Length);
	}

	static byte[] Png()
	{
		if (png != null) return png;
		const int w = 400, h = 280;
		MemoryStream raw = new MemoryStream();
		using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
		{
			byte[] row = new byte[1 + w * 3];
			for (int i = 1; i < row.Length; i++) row[i] = 255;
			for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
		}
		MemoryStream o = new MemoryStream();
		o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		Chunk(o, "IHDR", new byte[] { 0, 0, w >> 8, w & 255, 0, 0, h >> 8, h & 255, 8, 2, 0, 0, 0 });
		Chunk(o, "IDAT", raw.ToArray());
		Chunk(o, "IEND", new byte[0]);
		return png = o.ToArray();
	}

	static void Chunk(Stream o, string type, byte[] data)
	{
		byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xFFFFFFFF;
		foreach (byte b in td)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
		}
		crc = ~crc;
		o.Write(new byte[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
		o.Write(td);
		o.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
	}
}
