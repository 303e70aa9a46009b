/*
 * Send lazily spawns one instance, which packs the user ID, install ID and new token into JSON.
 * The Change coroutine posts it with its hash and fires RequestCompletedEvent with the outcome.
 * Success needs no network error, a non-empty reply, and a reply that ResponseParser.Parse accepts
 * without throwing. If Timeout comes first, after 10 seconds, it fires false instead. Only one
 * request runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventExtensions;

/// <summary>
/// Gives the game server a new Facebook token for the player's account.
/// </summary>
public class FBTokenChanger : MonoBehaviour
{
	private static FBTokenChanger instance;

	/// <summary>
	/// TrySending sets this and Change reads it.
	/// </summary>
	private string packedRequest;

	private bool waitingForResponse;

	public static event EventDelegate<bool> RequestCompletedEvent;

	/// <summary>
	/// False when the request could not start (offline or one already running); then no
	/// RequestCompletedEvent follows.
	/// </summary>
	public static bool Send(string token)
	{
		if (instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<FBTokenChanger>();
		}
		return instance.TrySending(token);
	}

	private bool TrySending(string token)
	{
		if (Device.IsConnected() && !waitingForResponse)
		{
			Dictionary<string, object> request = new Dictionary<string, object>();
			request.Add("user_id", User.ID);
			request.Add("installation_id", User.InstallID);
			request.Add("fb_token", token);
			packedRequest = MiniJSON.Json.Serialize(request);
			this.StartCoroutine(Change);
			return true;
		}
		return false;
	}

	private IEnumerator Change()
	{
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/changeFBToken", sendForm);
		this.Reinvoke(Timeout, 10f);
		waitingForResponse = true;
		yield return www;
		this.CancelInvoke(Timeout);
		waitingForResponse = false;
		RequestCompletedEvent.Fire(www.error == null && !string.IsNullOrEmpty(www.text) && IsAccepted(www.text));
	}

	private bool IsAccepted(string response)
	{
		// The parsed result is discarded; acceptance means only that Parse did not throw.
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
		// The pending flag is cleared here as well, so a new token can be sent after a timeout.
		waitingForResponse = false;
		RequestCompletedEvent.Fire(false);
	}
}
