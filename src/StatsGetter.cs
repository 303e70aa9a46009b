/*
 * Fetches global stats for one caller and reports the outcome through a callback. GetStats stores
 * the callback and, if online and idle, starts Get, which posts the user id. ParseResponse
 * verifies the hash and status, writes the total distance and an optional contests-won count into
 * Stats, and reports true. Being offline or busy, a network error, a bad reply and the timeout
 * each report false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatsGetter : MonoBehaviour
{
	private static StatsGetter instance;

	private static bool created;

	private bool waitingForResponse;

	/// <summary>
	/// Holds one pending callback; a new GetStats call replaces any earlier one.
	/// </summary>
	private static Action<bool> completionAction;

	public static void Create()
	{
		if (!created)
		{
			instance = CreationHelper.SpawnScriptInstance<StatsGetter>();
			created = true;
		}
	}

	public static void GetStats(Action<bool> completionAction)
	{
		StatsGetter.completionAction = completionAction;
		instance.TrySending();
	}

	private IEnumerator Get()
	{
		string packedRequest = CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/getTotalDistance", sendForm);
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
			// Offline or already waiting reports false at once; no retry is scheduled.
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
				Dictionary<string, object> data = content["data"] as Dictionary<string, object>;
				// totalDistance must arrive as a JSON string; a number would make this cast give
				// null.
				Stats.TotalDistanceByAllPlayers = data["totalDistance"] as string;
				if (data.ContainsKey("contestsWon"))
				{
					// contestsWon is optional, and without it the stored stat keeps its old value.
					Stats.SetStatValue((int)Stats.Stat.ContestsWon, System.Convert.ToInt32(data["contestsWon"]));
				}
			}
			else
			{
				// Any status other than 1 throws with the server's message, and the catch below
				// turns that into false.
				throw new System.Exception(content["message"] as string);
			}
			NotifyListener(true);
		}
		catch (System.Exception)
		{
			NotifyListener(false);
		}
	}

	private void NotifyListener(bool completedSuccessfully)
	{
		// The callback runs at most once per GetStats call because it is cleared after use. A
		// later timeout or error then finds nothing to call.
		if (completionAction != null)
		{
			completionAction(completedSuccessfully);
			completionAction = null;
		}
	}
}
