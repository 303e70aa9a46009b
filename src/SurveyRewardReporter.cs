/*
 * Tells the server that the survey reward was granted and reports the result once to a callback.
 * ReportReward stores the callback and starts Get when online and idle. Get posts the user id with
 * recform_awarded set to 1. ParseResponse reports true only for a reply with a valid hash and
 * status 1; offline, busy, network errors, bad replies and the timeout report false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SurveyRewardReporter : MonoBehaviour
{
	private bool waitingForResponse;

	/// <summary>
	/// One pending callback; a new ReportReward call replaces it.
	/// </summary>
	private Action<bool> completionAction;

	public void ReportReward(Action<bool> completionAction)
	{
		this.completionAction = completionAction;
		TrySending();
	}

	private IEnumerator Get()
	{
		string packedRequest = CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/recFormAward", sendForm);
		this.Reinvoke(Timeout, 10f);
		waitingForResponse = true;
		yield return www;
		if (www.error == null && !string.IsNullOrEmpty(www.text))
		{
			ParseResponse(www.text);
			this.CancelInvoke(Timeout);
		}
		else
		{
			NotifyListener(false);
		}
		waitingForResponse = false;
		yield return null;
	}

	private string CreateRequest()
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("user_id", User.ID);
		request.Add("recform_awarded", 1);
		return MiniJSON.Json.Serialize(request);
	}

	private void Timeout()
	{
		this.StopCoroutine(Get);
		waitingForResponse = false;
		NotifyListener(false);
	}

	private void TrySending()
	{
		if (Device.IsConnected() && !waitingForResponse)
		{
			this.StartCoroutine(Get);
			this.CancelInvoke(TrySending);
		}
		else
		{
			// If a request is already running, the new callback receives false at once.
			NotifyListener(false);
		}
	}

	private void ParseResponse(string response)
	{
		try
		{
			Dictionary<string, object> body = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
			string json = body["json"] as string;
			string hash = body["hash"] as string;
			if (!Hasher.IsHashOf(json, hash))
			{
				throw new System.Exception("Malformed data");
			}
			Dictionary<string, object> content = MiniJSON.Json.Deserialize(body["json"] as string) as Dictionary<string, object>;
			int status = System.Convert.ToInt32(content["status"]);
			if (status == 1)
			{
				NotifyListener(true);
			}
			else
			{
				// Any status other than 1 throws with the server's message, and the catch below
				// reports false.
				throw new System.Exception(content["message"] as string);
			}
		}
		catch (System.Exception)
		{
			NotifyListener(false);
		}
	}

	private void NotifyListener(bool completedSuccessfully)
	{
		if (completionAction != null)
		{
			completionAction(completedSuccessfully);
			// Cleared after the call, so each callback sees exactly one result.
			completionAction = null;
		}
	}
}
