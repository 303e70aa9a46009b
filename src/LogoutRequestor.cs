using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventExtensions;

/// <summary>
/// Logs the player out: the game server frees the account's install, then the account is
/// forgotten here.
/// </summary>
public class LogoutRequestor : MonoBehaviour
{
	private static LogoutRequestor instance;

	private bool waitingForResponse;

	public static event EventDelegate LogoutSuccessfulEvent;

	public static void Logout()
	{
		if (instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<LogoutRequestor>();
		}
		instance.TrySending();
	}

	/// <summary>
	/// The local part of a logout, also used when the server says this install lost the account.
	/// </summary>
	public static void LogoutSucceeded()
	{
		User.LogOut();
		RunHistory.Reset();
		ShopHistory.Reset();
		FBProblemPopup.Toggle(false);
		LogoutSuccessfulEvent.Fire();
	}

	private void TrySending()
	{
		if (!Device.IsConnected())
		{
			ErrorOverlay.ShowNoNet();
		}
		else if (!waitingForResponse)
		{
			LoadingOverlay.Toggle(true);
			this.StartCoroutine(Send);
		}
	}

	private string CreateRequest()
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("user_id", User.ID);
		request.Add("installation_id", User.InstallID);
		return MiniJSON.Json.Serialize(request);
	}

	private IEnumerator Send()
	{
		string packedRequest = CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/logout", sendForm);
		this.Reinvoke(Timeout, 10f);
		waitingForResponse = true;
		yield return www;
		this.CancelInvoke(Timeout);
		waitingForResponse = false;
		LoadingOverlay.Toggle(false);
		if (www.error == null && !string.IsNullOrEmpty(www.text) && IsLoggedOut(www.text))
		{
			LogoutSucceeded();
		}
		else
		{
			ErrorOverlay.Show("WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");
		}
	}

	/// <summary>
	/// An accepted logout, or an install that had already lost the account, logs out here too.
	/// </summary>
	private bool IsLoggedOut(string response)
	{
		try
		{
			Dictionary<string, object> body = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
			string json = body["json"] as string;
			string hash = body["hash"] as string;
			if (!Hasher.IsHashOf(json, hash))
			{
				return false;
			}
			Dictionary<string, object> content = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (System.Convert.ToInt32(content["status"]) != 0)
			{
				return true;
			}
			Dictionary<string, object> data = content["data"] as Dictionary<string, object>;
			return data != null && data.ContainsKey("install_id_correct") && System.Convert.ToInt32(data["install_id_correct"]) == 0;
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	private void Timeout()
	{
		this.StopCoroutine(Send);
		waitingForResponse = false;
		LoadingOverlay.Toggle(false);
		ErrorOverlay.Show("WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");
	}
}
