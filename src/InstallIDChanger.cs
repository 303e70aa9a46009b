/*
 * Moves the account named by the caller's user ID onto the caller's install ID on the game server,
 * through one lazily spawned instance. Unlike the token changer, this takes both IDs from its
 * arguments. An offline call fires RequestCompletedEvent(false) at once instead of returning a
 * flag. The Change coroutine posts the JSON with its hash and fires true only for an error-free,
 * non-empty reply that ResponseParser.Parse accepts. Timeout fires false after 10 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventExtensions;

/// <summary>
/// Moves an account to this install on the game server; the install that had it is logged out.
/// </summary>
public class InstallIDChanger : MonoBehaviour
{
	private static InstallIDChanger instance;

	/// <summary>
	/// This holds the request of the change in flight; the coroutine reads it.
	/// </summary>
	private string packedRequest;

	private bool waitingForResponse;

	public static event EventDelegate<bool> RequestCompletedEvent;

	public static void Send(string userId, string installId)
	{
		if (instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<InstallIDChanger>();
		}
		instance.TrySending(userId, installId);
	}

	private void TrySending(string userId, string installId)
	{
		// Going offline is reported through the event, so callers learn the outcome the same way
		// in every case.
		if (!Device.IsConnected())
		{
			RequestCompletedEvent.Fire(false);
		}
		else if (!waitingForResponse)
		{
			// While a request is running a second one is dropped; the running one reports.
			Dictionary<string, object> request = new Dictionary<string, object>();
			request.Add("user_id", userId);
			request.Add("installation_id", installId);
			packedRequest = MiniJSON.Json.Serialize(request);
			this.StartCoroutine(Change);
		}
	}

	private IEnumerator Change()
	{
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/changeInstallId", sendForm);
		this.Reinvoke(Timeout, 10f);
		waitingForResponse = true;
		yield return www;
		this.CancelInvoke(Timeout);
		waitingForResponse = false;
		RequestCompletedEvent.Fire(www.error == null && !string.IsNullOrEmpty(www.text) && IsAccepted(www.text));
	}

	private bool IsAccepted(string response)
	{
		// Only whether Parse throws matters; what it returns is ignored.
		try
		{
			ResponseParser.Parse(response);
			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	private void Timeout()
	{
		this.StopCoroutine(Change);
		// Clearing the flag lets the next Send start a fresh request.
		waitingForResponse = false;
		RequestCompletedEvent.Fire(false);
	}
}
