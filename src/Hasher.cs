using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Signs saved prefs and server traffic: the hash is the hex SHA-256 of the value followed by a
/// salt of its own for each purpose. The game server checks and signs with this same class.
/// </summary>
public static class Hasher
{
	private const string prefsSalt = "#prefs:runner-save";
	private const string wwwSalt = "#www:runner-server";

	public static string HashPrefs(string s)
	{
		return Hash(s + prefsSalt);
	}

	public static bool IsPrefHashOf(string value, string hash)
	{
		return HashPrefs(value) == hash;
	}

	public static string HashWWW(string s)
	{
		return Hash(s + wwwSalt);
	}

	public static bool IsHashOf(string value, string hash)
	{
		return HashWWW(value) == hash;
	}

	private static string Hash(string s)
	{
		using (SHA256 sha = SHA256.Create())
		{
			byte[] bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(s));
			StringBuilder sb = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
