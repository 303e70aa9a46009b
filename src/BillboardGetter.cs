/*
 * Fetches billboards on demand through one lazily spawned instance, which sends only when the
 * device is connected and no request is pending. The Get coroutine posts the user ID as JSON with
 * its hash. It arms Timeout for 10 seconds and waits. A reply with no error and non-empty text is
 * turned into PopupData entries, which are queued with PopupManager. Timeout stops the coroutine
 * and clears the pending flag, so a later call can try again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches the game server's billboards for the player and queues each as a popup for the menu
/// it belongs to.
/// </summary>
public class BillboardGetter : MonoBehaviour
{
	private static BillboardGetter instance;

	/// <summary>
	/// This flag is true for the whole wait, so calls made meanwhile are dropped. Both the reply
	/// path and Timeout clear it.
	/// </summary>
	private bool waitingForResponse;

	public static void GetBillboards()
	{
		if (instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<BillboardGetter>();
		}
		instance.TrySending();
	}

	private void TrySending()
	{
		if (Device.IsConnected() && !waitingForResponse)
		{
			this.StartCoroutine(Get);
		}
	}

	private string CreateRequest()
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("user_id", User.ID);
		return MiniJSON.Json.Serialize(request);
	}

	private IEnumerator Get()
	{
		string packedRequest = CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/getBillboards", sendForm);
		this.Reinvoke(Timeout, 10f);
		waitingForResponse = true;
		yield return www;
		this.CancelInvoke(Timeout);
		waitingForResponse = false;
		if (www.error == null && !string.IsNullOrEmpty(www.text))
		{
			ParseResponse(www.text);
		}
	}

	private void ParseResponse(string response)
	{
		List<PopupData> popups = new List<PopupData>();
		// One bad entry discards the whole reply, because popups are queued only after the loop
		// finishes. A bad entry means a missing key, or a type or location name that Enum.Parse
		// does not match case for case.
		try
		{
			Dictionary<string, object> data = ResponseParser.Parse(response);
			foreach (object entry in data["billboards"] as List<object>)
			{
				Dictionary<string, object> billboard = entry as Dictionary<string, object>;
				// Convert.ToInt32 takes the ids whether they arrive as JSON numbers or as numeric
				// strings.
				popups.Add(new PopupData(System.Convert.ToInt32(billboard["id"]), (PopupData.Type)Enum.Parse(typeof(PopupData.Type), billboard["type"] as string), (PopupManager.MenuLocation)Enum.Parse(typeof(PopupManager.MenuLocation), billboard["location"] as string), billboard["title"] as string, billboard["message"] as string, billboard["url"] as string, System.Convert.ToInt32(billboard["share_id"])));
			}
		}
		catch (System.Exception)
		{
			return;
		}
		foreach (PopupData popup in popups)
		{
			PopupManager.Enqueue(popup);
		}
	}

	private void Timeout()
	{
		this.StopCoroutine(Get);
		waitingForResponse = false;
	}
}
