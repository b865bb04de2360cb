using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The save data's encoding: AES (CBC) with a key and IV derived from the key text, as Base64.
/// </summary>
public static class EncDec
{
	public static string Encrypt(string text, string key)
	{
		using (Aes aes = create(key))
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV));
	}

	public static string Decrypt(string text, string key)
	{
		using (Aes aes = create(key))
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), aes.IV));
	}

	private static Aes create(string key)
	{
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
		aes.IV = SHA256.HashData(aes.Key).AsSpan(0, 16).ToArray();
		return aes;
	}
}
