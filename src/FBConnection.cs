using System;
using EventExtensions;

/// <summary>
/// Signs in to Facebook: SuccessEvent fires once the token and mail can be read, FailEvent with a
/// message for the player otherwise. One login runs at a time.
/// </summary>
public static class FBConnection
{
	public static event EventDelegate SuccessEvent;
	public static event EventDelegate<string> FailEvent;

	static bool working;

	public static void Login()
	{
		if (FacebookUniversal.IsLoggedIn())
		{
			SuccessEvent.Fire();
		}
		else if (!working)
		{
			working = true;
			FacebookUniversal.Login(LoginCompleted);
		}
	}

	static void LoginCompleted(bool success)
	{
		working = false;
		if (success && FacebookUniversal.IsLoggedIn())
		{
			SuccessEvent.Fire();
		}
		else
		{
			FailEvent.Fire("NIE UDAŁO SIĘ ZALOGOWAĆ DO FACEBOOKA");
		}
	}

	public static string GetToken()
	{
		return FacebookUniversal.GetAccessToken();
	}

	public static string GetMail()
	{
		return FacebookUniversal.GetEmail();
	}

	/// <summary>
	/// Forgets a login that never answered, so a new one can start.
	/// </summary>
	public static void ClearWorking()
	{
		working = false;
	}

	public static void InviteFriends(Action completed)
	{
		FacebookUniversal.InviteFriends(completed);
	}
}
