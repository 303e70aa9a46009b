using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches one ranking from the game server: the contest one (isContest) or the overall one. After
/// the success action has been called the fields hold the answer.
/// </summary>
public class Ranking : MonoBehaviour
{
	public bool isContest;

	public bool contestActive;

	public int contestId;

	public string rankTitle;

	public string rankMessage;

	public string url;

	public List<RankingItem> items = new List<RankingItem>();

	private Action successAction;

	private Action failAction;

	private bool waitingForResponse;

	public void SetActions(Action success, Action fail)
	{
		successAction = success;
		failAction = fail;
	}

	public void GetRanking()
	{
		if (!Device.IsConnected())
		{
			// Reported on the next frame, as a failed request would be, so the caller has shown its
			// loading state by then.
			this.Reinvoke(NotConnected, 0f);
		}
		else if (!waitingForResponse)
		{
			// While a request is running a second one is dropped; the running one reports.
			this.StartCoroutine(Get);
		}
	}

	/// <summary>
	/// Drops a running request; neither action is called for it.
	/// </summary>
	public void Cancel()
	{
		this.StopCoroutine(Get);
		this.CancelInvoke(Timeout);
		this.CancelInvoke(NotConnected);
		waitingForResponse = false;
	}

	private void NotConnected()
	{
		failAction();
	}

	private string CreateRequest()
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("user_id", User.ID);
		request.Add("contest", isContest.ToBit());
		return MiniJSON.Json.Serialize(request);
	}

	private IEnumerator Get()
	{
		string packedRequest = CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/getRanking", sendForm);
		this.Reinvoke(Timeout, 10f);
		waitingForResponse = true;
		yield return www;
		this.CancelInvoke(Timeout);
		waitingForResponse = false;
		if (www.error == null && !string.IsNullOrEmpty(www.text) && ParseResponse(www.text))
		{
			successAction();
		}
		else
		{
			failAction();
		}
	}

	private bool ParseResponse(string response)
	{
		try
		{
			Dictionary<string, object> data = ResponseParser.Parse(response);
			List<RankingItem> newItems = new List<RankingItem>();
			foreach (object entry in data["items"] as List<object>)
			{
				Dictionary<string, object> item = entry as Dictionary<string, object>;
				newItems.Add(new RankingItem(System.Convert.ToInt32(item["rank"]), item["name"] as string, item["id"] as string, item["points"] as string, System.Convert.ToBoolean(item["is_fb"]), System.Convert.ToBoolean(item["is_colored"]), System.Convert.ToBoolean(item["empty_line_after"])));
			}
			if (isContest)
			{
				contestActive = System.Convert.ToBoolean(data["contest_active"]);
				contestId = System.Convert.ToInt32(data["contest_id"]);
				rankTitle = data["title"] as string;
				rankMessage = data["message"] as string;
				url = data["url"] as string;
			}
			items = newItems;
			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	private void Timeout()
	{
		this.StopCoroutine(Get);
		waitingForResponse = false;
		failAction();
	}
}
