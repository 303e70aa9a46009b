using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventExtensions;

/// <summary>
/// Registers the player on the game server with a nick or a Facebook login. An account that is in
/// use on another install waits in pendingRegData until the player confirms taking it over.
/// </summary>
public class NickRegistration : MonoBehaviour
{
	public class RegData
	{
		public string id;

		public RegData(string id)
		{
			this.id = id;
		}
	}

	public static event EventDelegate SuccessEvent;

	public static event EventDelegate<string> FailEvent;

	public static event EventDelegate ConfirmationRequiredEvent;

	public RegData pendingRegData;

	public string pendingInstallID;

	private string url;

	private string packedRequest;

	private bool registeringFB;

	private bool waitingForResponse;

	public void RegisterNick(string nick)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("nick", nick);
		TrySending("https://game-server.example/api.php/registerNick", request, false);
	}

	public void RegisterFB(string mail, string token)
	{
		// A player already registered with a nick sends the account, so Facebook is added to it.
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("user_id", User.ID);
		request.Add("installation_id", User.InstallID);
		request.Add("mail", mail);
		request.Add("fb_token", token);
		TrySending("https://game-server.example/api.php/registerFB", request, true);
	}

	public void AcceptPendingData()
	{
		User.LogIn(pendingRegData.id, pendingInstallID, true);
		pendingRegData = null;
		pendingInstallID = null;
		SuccessEvent.Fire();
	}

	public void FailRegistration()
	{
		pendingRegData = null;
		pendingInstallID = null;
		FailEvent.Fire("REJESTRACJA NIE POWIODŁA SIĘ");
	}

	private void TrySending(string url, Dictionary<string, object> request, bool fb)
	{
		if (!Device.IsConnected())
		{
			FailEvent.Fire("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
		}
		else if (!waitingForResponse)
		{
			// While a registration is running a second one is dropped; the running one reports.
			this.url = url;
			packedRequest = MiniJSON.Json.Serialize(request);
			registeringFB = fb;
			this.StartCoroutine(Register);
		}
	}

	private IEnumerator Register()
	{
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		WWW www = new WWW(url, sendForm);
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
			FailEvent.Fire("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
		}
	}

	private void ParseResponse(string response)
	{
		string id;
		string installId;
		bool confirmationRequired;
		try
		{
			Dictionary<string, object> data = ResponseParser.Parse(response);
			id = data["user_id"] as string;
			installId = data["install_id"] as string;
			confirmationRequired = data.ContainsKey("confirmation_required") && System.Convert.ToInt32(data["confirmation_required"]) == 1;
		}
		catch (System.Exception)
		{
			FailEvent.Fire("WYSTĄPIŁ BŁĄD. SPRÓBUJ PÓŹNIEJ");
			return;
		}
		if (confirmationRequired)
		{
			// The account is used on another install: taking it over logs that one out, so the
			// player is asked first and InstallIDChanger sends the new install id.
			pendingRegData = new RegData(id);
			pendingInstallID = installId;
			ConfirmationRequiredEvent.Fire();
		}
		else
		{
			User.LogIn(id, installId, registeringFB);
			SuccessEvent.Fire();
		}
	}

	private void Timeout()
	{
		this.StopCoroutine(Register);
		waitingForResponse = false;
		FailEvent.Fire("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
	}
}
