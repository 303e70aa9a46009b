/*
 * Tracks whether the player sent the survey form and whether the 1000-star reward was given,
 * persisting both as two bits. Create spawns the manager with a child reward reporter and loads
 * the flags. When a completed survey is still unrewarded, Start and each resume query the server.
 * The server's flags overwrite the local ones. A form sent but not awarded is reported through
 * SurveyRewardReporter and rewarded on success; one the server already marks awarded is rewarded
 * locally at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventExtensions;

public class SurveyManager : MonoBehaviour
{
	private static SurveyManager instance;

	private static bool hasCompletedSurvey;

	private static bool hasReceivedRewardForSurvey;

	private static bool created;

	private bool waitingForResponse;

	private static Action<bool> completionAction;

	private SurveyRewardReporter rewardReporter;

	public static event EventDelegate RewardReceivedEvent;

	public static void Create()
	{
		if (!created)
		{
			instance = CreationHelper.SpawnScriptInstance<SurveyManager>();
			instance.CreateRewardReporter();
			instance.Load();
			created = true;
		}
	}

	private void Start()
	{
		if (!hasReceivedRewardForSurvey && hasCompletedSurvey)
		{
			CheckForRewards();
		}
	}

	public static void OpenSurveyURL()
	{
		Application.OpenURL("https://game-server.example/index/recform?user_id=" + User.ID);
		// Marked completed as soon as the page opens; a later server reply overwrites this flag.
		hasCompletedSurvey = true;
		instance.Save();
	}

	public static void CheckForRewards()
	{
		instance.TrySending();
	}

	/// <summary>
	/// Once the reward is recorded, the button stays hidden. This also happens when Load falls back
	/// on an odd stored value.
	/// </summary>
	public static bool ShouldShowButton()
	{
		return !hasReceivedRewardForSurvey;
	}

	private void CreateRewardReporter()
	{
		rewardReporter = CreationHelper.SpawnScriptInstance<SurveyRewardReporter>(transform);
	}

	private IEnumerator Get()
	{
		string packedRequest = CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW("https://game-server.example/api.php/getUserData", sendForm);
		this.Reinvoke(Timeout, 10f);
		waitingForResponse = true;
		yield return www;
		if (www.error == null && !string.IsNullOrEmpty(www.text))
		{
			ParseResponse(www.text);
			this.CancelInvoke(Timeout);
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
	}

	private void TrySending()
	{
		if (Device.IsConnected() && !waitingForResponse)
		{
			this.StartCoroutine(Get);
			// Offline or busy does nothing and schedules no retry. The next attempt comes from a
			// resume, Start or an explicit CheckForRewards call.
			this.CancelInvoke(TrySending);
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
				if (data.ContainsKey("recform_sent"))
				{
					// Both values must arrive as JSON strings. A number makes int.Parse receive
					// null and throw, which is caught and skips CheckForAction.
					int sent = int.Parse(data["recform_sent"] as string);
					hasCompletedSurvey = (sent > 0);
				}
				if (data.ContainsKey("recform_awarded"))
				{
					int awarded = int.Parse(data["recform_awarded"] as string);
					hasReceivedRewardForSurvey = (awarded > 0);
				}
				// Flags set from the reply are saved only if GiveReward runs.
				CheckForAction();
			}
			else
			{
				throw new System.Exception(content["message"] as string);
			}
		}
		catch (System.Exception)
		{
		}
	}

	private void CheckForAction()
	{
		// Without a recorded completion, neither branch acts.
		if (hasCompletedSurvey && !hasReceivedRewardForSurvey)
		{
			rewardReporter.ReportReward(RewardReported);
		}
		else if (hasCompletedSurvey && hasReceivedRewardForSurvey)
		{
			GiveReward();
		}
	}

	private void RewardReported(bool reportedSuccessfully)
	{
		if (reportedSuccessfully)
		{
			GiveReward();
		}
	}

	public void Save()
	{
		// For example, completed but not rewarded is stored as "10".
		SecurePrefs.SetString("SurveyStatus", hasCompletedSurvey.ToBitString() + hasReceivedRewardForSurvey.ToBitString());
		PlayerPrefs.Save();
	}

	public void Load()
	{
		string status = SecurePrefs.GetString("SurveyStatus", "00");
		try
		{
			// Any stored value that is not exactly two characters marks both flags done, so no
			// reward is granted and the button hides.
			if (status.Length == 2)
			{
				hasCompletedSurvey = (status[0] == '1');
				hasReceivedRewardForSurvey = (status[1] == '1');
			}
			else
			{
				hasReceivedRewardForSurvey = true;
				hasCompletedSurvey = true;
			}
		}
		catch (System.Exception)
		{
		}
	}

	private void GiveReward()
	{
		// The flag is set before coins are added and saved afterwards, so a completed grant is not
		// repeated on the next check.
		hasReceivedRewardForSurvey = true;
		PlayerInfo.Coins += 1000;
		RewardReceivedEvent.Fire();
		CreateRewardPopup();
		Save();
	}

	private void CreateRewardPopup()
	{
		Popup.Create(new PopupData(-1, PopupData.Type.Small, PopupManager.MenuLocation.Main, "Dziękujemy za twoją opinię!", "\n\nDostajesz 1000 gwiazdek!", string.Empty, 0));
		Vector3 localPosition = Popup.instance.transform.localPosition;
		localPosition.z = 3f;
		Popup.instance.transform.localPosition = localPosition;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && !hasReceivedRewardForSurvey && hasCompletedSurvey)
		{
			CheckForRewards();
		}
	}
}
