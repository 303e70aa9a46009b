/*
 * Popup that offers a reconnect or a logout. Reconnect subscribes to login results, shows the
 * loading overlay and starts a login. On success the token is sent, and a completed send either
 * closes the popup or shows an error. Each handler unsubscribes itself, and Reset clears every
 * subscription whenever the popup is shown.
 */
using UnityEngine;

public class FBProblemPopup : MonoBehaviour, IHardwareBackable
{
	static FBProblemPopup instance;

	public void Init ()
	{
		instance = this;
	}

	/// <summary>
	/// Does nothing until Init has stored the instance.
	/// </summary>
	public static void Toggle (bool enable)
	{
		if (instance)
		{
			instance.gameObject.SetActive(enable);

			if (enable)
			{
				instance.Reset();
				HardwareBackHandler.Register(instance);
			}
			else
				HardwareBackHandler.Deregister(instance);
		}
	}

	void Reset ()
	{
		FBConnection.SuccessEvent -= AccessTokenAcquired;
		FBConnection.FailEvent -= Error;
		FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;
	}


	void Reconnect ()
	{
		FBConnection.SuccessEvent += AccessTokenAcquired;
		FBConnection.FailEvent += Error;

		LoadingOverlay.Toggle(true);

		FBConnection.Login();
	}

	void AccessTokenAcquired ()
	{
		FBConnection.SuccessEvent -= AccessTokenAcquired;
		FBConnection.FailEvent -= Error;

		FBTokenChanger.RequestCompletedEvent += TokenSendCompleted;

		// A false return means the send never started, so the completion handler is removed and
		// the no-network error is shown at once.
		if (!FBTokenChanger.Send(FBConnection.GetToken()))
		{
			FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;
			LoadingOverlay.Toggle(false);
			ErrorOverlay.ShowNoNet();
		}
	}

	void Error (string reason)
	{
		LoadingOverlay.Toggle(false);
		ErrorOverlay.Show(reason);
		FBConnection.SuccessEvent -= AccessTokenAcquired;
		FBConnection.FailEvent -= Error;
	}


	void TokenSendCompleted (bool success)
	{
		FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;

		if (success)
			Toggle(false);
		else
			ErrorOverlay.Show("WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");

		LoadingOverlay.Toggle(false);
	}


	void ReconnectAction ()
	{
		Reconnect();
	}


	void Logout ()
	{
		LogoutRequestor.Logout();
	}

	void LogoutAction ()
	{
		Logout();
	}

	public void HardwareBackAction ()
	{

	}
}
