using UnityEngine;
using EventExtensions;

/// <summary>
/// The player's account on the game server, kept in prefs between starts.
/// </summary>
public static class User
{
	const string idPrefsKey = "UserID";
	const string installIdPrefsKey = "UserInstallID";
	const string fbPrefsKey = "UserFB";
	const string autoPostPrefsKey = "UserAutoPost";
	const string invitedContestPrefsKey = "UserInvitedContest";

	static string id = string.Empty;
	static string installId = string.Empty;
	static bool hasFB;
	static bool wantsAutoPost;
	static int lastInvitedFriendsContestID;

	public static string ID
	{
		get
		{
			return id;
		}
	}

	public static string InstallID
	{
		get
		{
			return installId;
		}
	}

	public static event EventDelegate LoggedIntoFB;

	public static bool WantsAutoPost
	{
		get
		{
			return wantsAutoPost;
		}
		set
		{
			wantsAutoPost = value;
			Save();
		}
	}

	public static int LastInvitedFriendsContestID
	{
		get
		{
			return lastInvitedFriendsContestID;
		}
		set
		{
			lastInvitedFriendsContestID = value;
			Save();
		}
	}

	public static bool IsRegistered()
	{
		return !string.IsNullOrEmpty(ID);
	}

	public static bool HasFB()
	{
		return IsRegistered() && hasFB;
	}

	/// <summary>
	/// Called once the server has accepted a registration or login.
	/// </summary>
	public static void LogIn(string id, string installId, bool fb)
	{
		User.id = id;
		User.installId = installId;
		hasFB = fb;
		Save();
		if (fb)
		{
			LoggedIntoFB.Fire();
		}
	}

	/// <summary>
	/// Forgets the account; the sharing choice and the last invite bonus stay with the device.
	/// </summary>
	public static void LogOut()
	{
		id = string.Empty;
		installId = string.Empty;
		hasFB = false;
		Save();
	}

	static void Save()
	{
		SecurePrefs.SetString(idPrefsKey, id);
		SecurePrefs.SetString(installIdPrefsKey, installId);
		SecurePrefs.SetString(fbPrefsKey, hasFB.ToBitString());
		SecurePrefs.SetString(invitedContestPrefsKey, lastInvitedFriendsContestID.ToString());
		PlayerPrefs.SetInt(autoPostPrefsKey, wantsAutoPost.ToBit());
		PlayerPrefs.Save();
	}

	public static void Load()
	{
		wantsAutoPost = PlayerPrefs.GetInt(autoPostPrefsKey, 0) == 1;
		// A tampered entry makes SecurePrefs throw; the player is then logged out.
		try
		{
			id = SecurePrefs.GetString(idPrefsKey, string.Empty);
			installId = SecurePrefs.GetString(installIdPrefsKey, string.Empty);
			hasFB = SecurePrefs.GetString(fbPrefsKey, "0") == "1";
			lastInvitedFriendsContestID = int.Parse(SecurePrefs.GetString(invitedContestPrefsKey, "0"));
		}
		catch (System.Exception)
		{
			id = string.Empty;
			installId = string.Empty;
			hasFB = false;
			lastInvitedFriendsContestID = 0;
		}
	}
}
