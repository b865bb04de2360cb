using System.Net.Http;

/// <summary>
/// Plain synchronous HTTP requests.
/// </summary>
public class HTTPRequest
{
	/// <summary>
	/// The body of a GET as text.
	/// </summary>
	public static string getResponse(string url)
	{
		using (HttpClient client = new HttpClient())
			return client.GetStringAsync(url).Result;
	}
}
