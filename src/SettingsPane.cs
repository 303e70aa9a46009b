/*
 * Settings screen that stacks its sections on enable. With Facebook, the quality block sits below
 * the Facebook block; otherwise it takes that block's place. Steering always follows quality.
 * Hardware back closes the logout confirmation first and the pane otherwise.
 */
using UnityEngine;

public class SettingsPane : MonoBehaviour, IHardwareBackable
{
	public GameObject logoutPopup;
	public GameObject fbSettings;
	public GameObject steeringSettings;
	public GameObject qualitySettings;
	public GameObject fpsObject;

	public Transform anchorAfterFB;
	public Transform anchorAfterQuality;

	void Awake ()
	{
	}

	void OnEnable ()
	{
		if (User.HasFB())
		{
			fbSettings.SetActive(true);

			// Anchors hold offsets relative to the block above, so each position is the offset
			// plus that block's position.
			qualitySettings.transform.localPosition =
				anchorAfterFB.localPosition +
				fbSettings.transform.localPosition;
		}
		else
		{
			fbSettings.SetActive(false);
			qualitySettings.transform.localPosition = fbSettings.transform.localPosition;
		}

		steeringSettings.transform.localPosition =
			anchorAfterQuality.localPosition +
			qualitySettings.transform.localPosition;
	}

	public void Toggle (bool enable)
	{
		gameObject.SetActive(enable);

		if (enable)
			HardwareBackHandler.Register(this);
		else
			HardwareBackHandler.Deregister(this);
	}

	public void HardwareBackAction ()
	{
		if (logoutPopup.activeSelf)
			HideLogoutPopup();
		else
			Toggle(false);
	}


	void LogoutAction ()
	{
		logoutPopup.SetActive(true);
	}

	void ConfirmLogoutAction ()
	{
		logoutPopup.SetActive(false);
		LogoutRequestor.Logout();
	}

	void HideLogoutPopup ()
	{
		logoutPopup.SetActive(false);
	}
}
