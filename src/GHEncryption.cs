using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashing and the encryption of downloaded data sheets. The cipher is CryptoController's, with the
/// key set on it in the inspector.
/// </summary>
public static class GHEncryption
{
	/// <summary>
	/// MD5 of the UTF-8 text as 32 lower-case hex digits.
	/// </summary>
	public static string Md5Sum(string s)
	{
		byte[] hash;
		using (MD5 md5 = MD5.Create())
		{
			hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty));
		}

		StringBuilder hex = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			hex.Append(hash[i].ToString("x2"));
		}
		return hex.ToString();
	}

	public static string SimpleEncrypt(string s)
	{
		return Singleton<CryptoController>.instance.Encrypt(s);
	}

	public static string SimpleDecrypt(string s)
	{
		return Singleton<CryptoController>.instance.Decrypt(s);
	}
}
