using UnityEngine;
using System.Text;
using System;

/// <summary>
/// Secure access to preferences such as PlayerPrefs.
/// </summary>
public static class SecurePrefs
{
    const string hashKeySuffix = "SHAsh";

	public static void SetString( string prefsKey, string prefString )
	{
		PlayerPrefs.SetString(prefsKey, prefString);
		// The hash is stored under the key plus the suffix; DeleteKey and GetString rely on this
		// same naming.
		PlayerPrefs.SetString(prefsKey+hashKeySuffix, Hasher.HashPrefs(prefString) );
	}
	
	public static string GetString( string prefsKey, string defaultValue )
	{
		// Only a missing value key yields the default; a present but tampered value still throws.
		return PlayerPrefs.HasKey(prefsKey) ? GetString(prefsKey) : defaultValue;
	}
	
	public static string GetString( string prefsKey )
	{
		string mPrefValue = PlayerPrefs.GetString(prefsKey);
		// verify the hash only if the stored value is not empty
		if (mPrefValue!= String.Empty) 
		{
			// A value with no hash key, or whose hash does not match, counts as tampered; both
			// keys are removed before throwing, so the next read finds no key and GetString with a
			// default returns that default.
			if ((!PlayerPrefs.HasKey(prefsKey + hashKeySuffix)) || !(Hasher.IsPrefHashOf(mPrefValue, PlayerPrefs.GetString(prefsKey + hashKeySuffix))))
			{
				DeleteKey(prefsKey);
				DeleteKey(prefsKey + hashKeySuffix);
				throw new System.Exception ("Malformed data");
			}
		}
		return mPrefValue;
	}

	/// <summary>
	/// Deletes the key and its hash key.
	/// </summary>
	/// <param name="prefsKey">Key.</param>
	public static void DeleteKey(string prefsKey)
	{
		if (PlayerPrefs.HasKey(prefsKey))
		{
			PlayerPrefs.DeleteKey(prefsKey);
		}
		
		if (PlayerPrefs.HasKey(prefsKey+hashKeySuffix))
		{
			PlayerPrefs.DeleteKey(prefsKey+hashKeySuffix);
		}
	}
}
