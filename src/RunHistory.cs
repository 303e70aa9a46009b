/*
 * Keeps a queue of finished runs that survives restarts and uploads it in batches. Runs live in
 * runDatas as id to JSON. Each run is stored in SecurePrefs under "Run"+id, and the id list is
 * stored under one dot-separated key that Start reloads. AddRun stores and saves a run, then
 * TrySending starts SendRuns when the user is registered, online and idle, or retries after 30
 * seconds. A reply listing run ids deletes those runs and triggers the next batch. A reply
 * reporting a wrong installation id logs the user out and restarts, deferred to LateInit while
 * loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class RunHistory : MonoBehaviour
{
	private const string savedIDsPrefsName = "SavedRunIDs";

	private Dictionary<string, string> runDatas = new Dictionary<string, string>();

	public static bool created;

	public static RunHistory instance;

	/// <summary>
	/// Cleared only by LateInit; until then an installation-id rejection is parked in
	/// errorWhileLoading instead of restarting the game.
	/// </summary>
	public static bool isLoading = true;

	private bool waitingForResponse;

	public static bool errorWhileLoading;

	/// <summary>
	/// Create must run before AddRun or Reset, which use instance without a check.
	/// </summary>
	public static void Create()
	{
		if (!created)
		{
			instance = CreationHelper.SpawnScriptInstance<RunHistory>();
			created = true;
		}
	}

	public static void LateInit()
	{
		isLoading = false;
		if (errorWhileLoading)
		{
			LogoutRequestor.LogoutSucceeded();
			GameController.instance.RestartGame(false);
			errorWhileLoading = false;
		}
	}

	private void Start()
	{
		try
		{
			LoadSavedIds();
			LoadRuns();
		}
		catch (System.Exception)
		{
			// If loading throws, for example because the saved list repeats an id and Add rejects
			// it, the queue starts empty. The stored keys stay until the next Save rewrites the
			// list.
			runDatas = new Dictionary<string, string>();
		}
		TrySending();
	}

	private void LoadSavedIds()
	{
		string savedIds = SecurePrefs.GetString(savedIDsPrefsName);
		if (!string.IsNullOrEmpty(savedIds))
		{
			// A list "a.b" yields two ids with empty bodies, which LoadRuns then fills from their
			// own keys.
			string[] ids = savedIds.Split('.');
			for (int i = 0; i < ids.Length; i++)
			{
				runDatas.Add(ids[i], string.Empty);
			}
		}
	}

	private void LoadRuns()
	{
		List<string> missingIds = new List<string>();
		List<string> ids = new List<string>(runDatas.Keys);
		foreach (string id in ids)
		{
			string runJson = SecurePrefs.GetString("Run" + id, null);
			if (!string.IsNullOrEmpty(runJson))
			{
				runDatas[id] = runJson;
			}
			else
			{
				missingIds.Add(id);
			}
		}
		// Ids listed without a stored run body are removed after the loop because the request
		// cannot change while its keys are enumerated.
		foreach (string missingId in missingIds)
		{
			runDatas.Remove(missingId);
		}
	}

	public static void AddRun(RunData data)
	{
		instance.AddData(data);
	}

	private void AddData(RunData data)
	{
		// A run whose id is already queued, such as a second run in the same second, replaces the
		// earlier one.
		if (!runDatas.ContainsKey(data.id))
		{
			runDatas.Add(data.id, data.GetJSON());
		}
		else
		{
			runDatas[data.id] = data.GetJSON();
		}
		// Saving before sending keeps the run on disk even if the upload never completes.
		Save();
		TrySending();
	}

	private void RemoveRuns(List<string> ids)
	{
		foreach (string id in ids)
		{
			RemoveRun(id);
		}
		// Saved once after all removals, so the stored id list matches the remaining queue.
		Save();
	}

	private void RemoveRun(string id)
	{
		runDatas.Remove(id);
		SecurePrefs.DeleteKey("Run" + id);
	}

	private void Save()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (KeyValuePair<string, string> run in runDatas)
		{
			stringBuilder.Append(run.Key).Append('.');
			// Every queued body is rewritten on each save, not only the one that changed.
			SecurePrefs.SetString("Run" + run.Key, run.Value);
		}
		stringBuilder.RemoveLast();
		// The dot-joined list matches the Split('.') in LoadSavedIds.
		SecurePrefs.SetString(savedIDsPrefsName, stringBuilder.ToString());
		PlayerPrefs.Save();
	}

	private bool HasAnythingToSend()
	{
		return runDatas != null && runDatas.Count != 0;
	}

	private string PackRunsForSending()
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("user_id", User.ID);
		request.Add("installation_id", User.InstallID);
		Dictionary<string, object> runs = new Dictionary<string, object>();
		Dictionary<string, string>.Enumerator enumerator = runDatas.GetEnumerator();
		// At most 10 runs go in one request, in enumeration order. Each stored JSON is decoded
		// again so the run is nested as an object rather than a quoted string. With 23 queued runs
		// and replies that list every sent id, the uploads go 10, 10, then 3.
		for (int i = 0; enumerator.MoveNext() && i < 10; i++)
		{
			runs.Add("run_" + enumerator.Current.Key, MiniJSON.Json.Deserialize(enumerator.Current.Value));
		}
		request.Add("data", runs);
		return MiniJSON.Json.Serialize(request);
	}

	private IEnumerator SendRuns()
	{
		// A pending 30-second retry is cancelled so it cannot start a second send while this one
		// waits.
		this.CancelInvoke(TrySending);
		waitingForResponse = true;
		string packedRuns = PackRunsForSending();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRuns);
		sendForm.AddField("hash", Hasher.HashWWW(packedRuns));
		WWW www = new WWW("https://game-server.example/api.php/sendRuns", sendForm);
		// Timeout is armed with a 10-second delay and cancelled only by a non-empty reply without
		// error. An error reply just clears waitingForResponse and leaves the runs queued.
		this.Reinvoke(Timeout, 10f);
		yield return www;
		if (www.error == null && !string.IsNullOrEmpty(www.text))
		{
			this.CancelInvoke(Timeout);
			ParseResponse(www.text);
		}
		waitingForResponse = false;
		yield return null;
	}

	private void ParseResponse(string response)
	{
		try
		{
			Dictionary<string, object> data = ResponseParser.Parse(response);
			// run_ids must be a list of strings; anything else throws and falls through to the
			// installation-id check below.
			List<string> ids = (data["run_ids"] as List<object>).Cast<string>().ToList();
			RemoveRuns(ids);
			// Starts the next batch if runs remain.
			TrySending();
		}
		catch (System.Exception)
		{
			try
			{
				Dictionary<string, object> body = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
				if (body == null)
				{
					throw new System.Exception("Malformed body");
				}
				string json = body["json"] as string;
				string hash = body["hash"] as string;
				if (!Hasher.IsHashOf(json, hash))
				{
					throw new System.Exception("Malformed data");
				}
				Dictionary<string, object> content = MiniJSON.Json.Deserialize(body["json"] as string) as Dictionary<string, object>;
				Dictionary<string, object> data = content["data"] as Dictionary<string, object>;
				// Only an explicit install_id_correct of 0 logs out. Every other failure in this
				// branch is swallowed, and the runs stay queued.
				if (data.ContainsKey("install_id_correct") && System.Convert.ToInt32(data["install_id_correct"]) == 0)
				{
					if (!isLoading)
					{
						GameController.instance.RestartGame(false);
						LogoutRequestor.LogoutSucceeded();
					}
					else
					{
						// LateInit acts on this flag once loading ends, then clears it.
						errorWhileLoading = true;
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
	}

	private void Timeout()
	{
		waitingForResponse = false;
		// Stopping the coroutine means a late reply is never parsed.
		this.StopCoroutine(SendRuns);
	}

	private void TrySending()
	{
		if (User.IsRegistered() && HasAnythingToSend())
		{
			if (Device.IsConnected() && !waitingForResponse)
			{
				this.StartCoroutine(SendRuns);
				this.CancelInvoke(TrySending);
			}
			else
			{
				// While registered runs remain, offline or busy attempts retry every 30 seconds;
				// nothing is scheduled for unregistered users.
				this.Reinvoke(TrySending, 30f);
			}
		}
	}

	public static void Reset()
	{
		instance.StopAllCoroutines();
		instance.CancelInvoke();
		// Only the in-memory queue is dropped; the SecurePrefs entries remain until a Save
		// rewrites them.
		instance.runDatas = new Dictionary<string, string>();
	}
}
