// Stand-in for the Facebook SDK plug-in façade: signs in a fixed local test user instead of Facebook.
using System;
using System.Collections.Generic;

/// <summary>Login gives the local test user a new access token and the email and publish_actions permissions.</summary>
public static class FacebookUniversal
{
	const string testEmail = "tester@localhost";

	static string accessToken;
	static int loginCount;
	static List<string> permissions = new List<string>();

	public static void Login (Action<bool> completed)
	{
		loginCount++;
		accessToken = "local-test-token-" + loginCount;
		permissions = new List<string> { "email", "publish_actions" };
		completed(true);
	}

	public static bool IsLoggedIn ()
	{
		return accessToken != null;
	}

	public static string GetAccessToken ()
	{
		return accessToken;
	}

	public static string GetEmail ()
	{
		return IsLoggedIn() ? testEmail : null;
	}

	public static List<string> GetSessionPermissions ()
	{
		return permissions;
	}

	public static void InviteFriends (Action completed = null)
	{
		Console.WriteLine("FacebookUniversal.InviteFriends: invite dialog for " + testEmail + " (no friends to invite locally)");
		if (completed != null)
			completed();
	}
}
