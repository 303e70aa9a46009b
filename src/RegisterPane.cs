/*
 * Registration screen offering a nick or a Facebook login. Init subscribes it to the static
 * FBConnection and NickRegistration events, and OnDestroy removes those subscriptions. The
 * Facebook login needs the terms checkbox (for unregistered users) and a connection; it shows
 * loading and arms a 60-second timeout that the result handlers cancel. On success the pane closes
 * and the main overlay appears, plus the comic if it has not been shown. Errors go to the pane's
 * own label while it is active and to a global overlay otherwise.
 */
using UnityEngine;
using System;

public class RegisterPane : MonoBehaviour, IHardwareBackable 
{
	public UIControl control;
	public NickRegistration registration;

	public GameObject error;
	public TextMesh errorDisplay;

	public NickChooser nickChooser;

	public Renderer eulaCheckmark;
	bool eulaAccepted;

    public GameObject regWithLogoutPopup;

    public GameObject forceLoggedOutPopup;

    public FBAllowPostingPopup allowPostingPopup;

    public void Init()
    {
        FBConnection.SuccessEvent += FBFinished;
        FBConnection.FailEvent += FBError;
		NickRegistration.SuccessEvent += RegistrationSuccessful;
		NickRegistration.FailEvent += RegistrationFailed;

        NickRegistration.ConfirmationRequiredEvent += ShowConfirmationPopup;
    }

    void OnDestroy()
    {
        FBConnection.SuccessEvent -= FBFinished;
        FBConnection.FailEvent -= FBError;
        NickRegistration.SuccessEvent -= RegistrationSuccessful;
        NickRegistration.FailEvent -= RegistrationFailed;

        NickRegistration.ConfirmationRequiredEvent -= ShowConfirmationPopup;
    }

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
		if (enable)
		{
			HardwareBackHandler.Register(this);
		}
		else
		{
			HardwareBackHandler.Deregister(this);
		}
	}

	public void CancelledNick()
	{

	}

	public void AcceptedNick(string nick)
	{
		ShowLoading();
		registration.RegisterNick(nick);
	}

	public void AcceptNickAction()
	{
		// Ignored while the on-screen keyboard is open, so the nick is taken only after editing
		// ends.
		if (!TouchScreenKeyboard.visible)
		{
			AcceptedNick(nickChooser.nick);
		}
	}

    void FBFinished()
    {
        if (!User.HasFB())
        {
            // Only an account without Facebook linked is registered with the login's mail and
            // token.
            registration.RegisterFB(FBConnection.GetMail(), FBConnection.GetToken());
        }
    }

    void FBError(string reason)
    {
        this.CancelInvoke(Timeout);

        var permissions = FacebookUniversal.GetSessionPermissions();
        // If either permission is missing, the permission popup is shown instead of the generic
        // error.
        if (!permissions.Contains("email") || !permissions.Contains("publish_actions"))
        {
            allowPostingPopup.Toggle(true);
            LoadingOverlay.Toggle(false);
        }
        else
        {
            ShowError("WYSTĄPIŁ BŁĄD. SPRÓBUJ PÓŹNIEJ");
        }
    }

	void RegistrationSuccessful()
	{
        BillboardGetter.GetBillboards();
        
        LoadingOverlay.Toggle(false);
		// The closing steps run only while the pane is open. The billboard fetch and the loading
		// overlay reset happen either way.
		if (gameObject.activeSelf)
		{
            Toggle(false);
            control.ToggleMainOverlay(true);
            if (!PlayerInfo.comicShown)
            {
                control.ShowComic();
            }
		}

		this.CancelInvoke(Timeout);
	}

	void RegistrationFailed(string reason)
	{
		ShowError(reason);

		this.CancelInvoke(Timeout);
	}

    void ShowConfirmationPopup()
    {
        regWithLogoutPopup.SetActive(true);
    }

	void ShowLoading()
	{
		LoadingOverlay.Toggle(true);
		error.SetActive(false);
		SuccessOverlay.Toggle(false);
	}

	/// <summary>
	/// Text passes through FitIn with 35 for the in-pane label and 25 for the global overlay.
	/// </summary>
	public void ShowError(string reason)
	{
		LoadingOverlay.Toggle(false);
		if (gameObject.activeSelf)
		{
			error.SetActive(true);
			errorDisplay.text = reason.FitIn(35);
		}
		else
		{
			ErrorOverlay.Show(reason.FitIn(25));
		}
		SuccessOverlay.Toggle(false);
	}

	public void ShowSuccess()
	{
		LoadingOverlay.Toggle(false);
		error.SetActive(false);

		if (gameObject.activeSelf)
		{
			SuccessOverlay.Toggle(true);
			Toggle(false);
            control.ToggleMainOverlay(true);
			if (!PlayerInfo.comicShown)
			{
				control.ShowComic();
			}
		}

		this.CancelInvoke(Timeout);
	}

	public void ErrorConfirmed()
	{
		error.SetActive(false);
		// When offline, acknowledging an error also closes the pane.
		if (!Device.IsConnected())
		{
			Toggle(false);
		}
	}

	public void RegisterFBAction()
	{

		FlurryUniversal.LogEvent("FB CONNECT BUTTON");

        // Users who are already registered skip the terms check.
        if (!User.IsRegistered() && !eulaAccepted)
		{
			ShowError("MUSISZ ZAAKCEPTOWAĆ REGULAMIN");
		}
		else
		{
			if (Device.IsConnected())
			{
				ShowLoading();

				// If no success or failure handler cancels it first, Timeout reports a connection
				// error after 60 seconds.
				this.Reinvoke(Timeout, 60f);

				FBConnection.Login();
			}
			else
			{
				ShowError("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
			}
		}
	}

	void Timeout()
	{
		// Calls FBConnection.ClearWorking before reporting the connection error.
		FBConnection.ClearWorking();
		ShowError("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
	}

    void InstallIDRequestCompleted(bool success)
    {
        // Unsubscribes first, so each confirmation gets exactly one result callback.
        InstallIDChanger.RequestCompletedEvent -= InstallIDRequestCompleted;

        if (success)
        {
            registration.AcceptPendingData();
        }
        else
        {
            registration.FailRegistration();
        }
    }

	void RegisterNickAction()
	{
		if (Device.IsConnected())
		{
			AcceptedNick(string.Empty);
		}
		else
		{
			ShowError("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
		}
	}

	void EULAToggleAction()
	{
		eulaAccepted = !eulaAccepted;
		eulaCheckmark.enabled = eulaAccepted;
	}

	void EULAShowAction()
	{
		Application.OpenURL("https://contest.example/pl/Zasady-konkursu");
	}

    /// <summary>
    /// Sends the pending registration's id and install ID. InstallIDRequestCompleted then accepts
    /// the pending data or fails the registration.
    /// </summary>
    void ConfirmRegWithLogoutAction()
    {
        regWithLogoutPopup.SetActive(false);
        LoadingOverlay.Toggle(true);

        InstallIDChanger.RequestCompletedEvent += InstallIDRequestCompleted;
        InstallIDChanger.Send(registration.pendingRegData.id, registration.pendingInstallID);
    }

    void CancelRegWithLogoutAction()
    {
        regWithLogoutPopup.SetActive(false);
        registration.FailRegistration();
    }

    void HideLoggedOutPopupAction()
    {
        forceLoggedOutPopup.SetActive(false);
    }

    /// <summary>
    /// Back only closes the forced-logout popup; otherwise it does nothing, so back cannot leave
    /// this pane.
    /// </summary>
    public void HardwareBackAction()
    {
        if (forceLoggedOutPopup.activeSelf)
        {
            forceLoggedOutPopup.SetActive(false);
        }
    }
}
