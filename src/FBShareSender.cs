/*
 * Share packs the user ID, install ID, share ID and value into JSON through one lazily spawned
 * instance. The SendShare coroutine then posts it with its hash. Offline calls show the no-net
 * overlay at once, and calls while a request is pending are dropped silently. The reply is an
 * envelope whose json must match its hash before its status is read. Status 1 shows success, and a
 * data.fb_token_valid of 0 opens the Facebook problem popup. Anything else shows the generic
 * error, including a parse failure or a hash mismatch; so does Timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks the game server to post a share on the player's Facebook wall. The share ID says what is
/// shared (a stat, an achievement, a popup's post); value is what it shows, -1 for none.
/// </summary>
public class FBShareSender : MonoBehaviour
{
	private static FBShareSender instance;

	/// <summary>
	/// TrySending builds this request and SendShare reads it, so it always holds the share in
	/// flight.
	/// </summary>
	private string packedRequest;

	private bool waitingForResponse;

	public static void Share(int shareID, int value)
	{
		Send(shareID, value);
	}

	public static void Share(int shareID, string value)
	{
		Send(shareID, value);
	}

	/// <summary>
	/// Both overloads land here. The value is serialized as given, so an int such as -1 goes out as
	/// a JSON number and a string as a JSON string.
	/// </summary>
	private static void Send(int shareID, object value)
	{
		if (instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<FBShareSender>();
		}
		instance.TrySending(shareID, value);
	}

	private void TrySending(int shareID, object value)
	{
		if (!Device.IsConnected())
		{
			ErrorOverlay.ShowNoNet();
		}
		else if (!waitingForResponse)
		{
			Dictionary<string, object> request = new Dictionary<string, object>();
			request.Add("user_id", User.ID);
			request.Add("installation_id", User.InstallID);
			request.Add("share_id", shareID);
			request.Add("value", value);
			packedRequest = MiniJSON.Json.Serialize(request);
			this.StartCoroutine(SendShare);
		}
	}

	private IEnumerator SendShare()
	{
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/share", sendForm);
		this.Reinvoke(Timeout, 10f);
		waitingForResponse = true;
		yield return www;
		this.CancelInvoke(Timeout);
		waitingForResponse = false;
		if (www.error == null && !string.IsNullOrEmpty(www.text))
		{
			ParseResponse(www.text);
		}
		else
		{
			// A network error or an empty reply shows the no-net overlay, not the generic error.
			ErrorOverlay.ShowNoNet();
		}
	}

	private void ParseResponse(string response)
	{
		bool tokenInvalid = false;
		try
		{
			Dictionary<string, object> body = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
			string json = body["json"] as string;
			string hash = body["hash"] as string;
			if (!Hasher.IsHashOf(json, hash))
			{
				// Throwing skips to the empty catch with tokenInvalid still false, so a reply that
				// fails the hash check ends in the generic error.
				throw new System.Exception("Malformed data");
			}
			Dictionary<string, object> content = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (System.Convert.ToInt32(content["status"]) == 1)
			{
				SuccessOverlay.Show("Super!", "Udostępniono na Facebooku");
				return;
			}
			Dictionary<string, object> data = content["data"] as Dictionary<string, object>;
			// The popup opens only for an explicit 0. A missing data object or key counts as a
			// plain failure.
			tokenInvalid = data != null && data.ContainsKey("fb_token_valid") && System.Convert.ToInt32(data["fb_token_valid"]) == 0;
		}
		catch (System.Exception)
		{
		}
		// A token Facebook no longer takes is renewed or the player logs out in the problem popup.
		if (tokenInvalid)
		{
			FBProblemPopup.Toggle(true);
		}
		else
		{
			ErrorOverlay.Show("WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");
		}
	}

	private void Timeout()
	{
		this.StopCoroutine(SendShare);
		waitingForResponse = false;
		ErrorOverlay.Show("WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");
	}
}
