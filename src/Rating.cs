/*
 * Asks the player to rate the app and stores the answer in PlayerPrefs as a state number, using
 * the values in the States note. On Start the popup appears only when the state is ask or delayed,
 * the device is online, the user is registered and the level is 3 or more. Rating or choosing
 * never stops further prompts. Delaying, or pressing back, asks again on a later start.
 */
using UnityEngine;

public class Rating : MonoBehaviour, IHardwareBackable
{
	const string prefsKey = "Rating";
	const string appBundle = "pl.prirorix.kapselrun";
	const string appStoreID = "YOUR_APP_STORE_ID";

	public GameObject popup;

	//States: ASK=0, DELAYED=1, RATED=2, NEVER=3;
	void Start()
	{
		Load();
	}

	void Load()
	{
		int state = PlayerPrefs.GetInt(prefsKey, 0);

		if (state < 2 && Device.IsConnected() && User.IsRegistered() && PlayerInfo.Level >= 3)
		{
			TogglePopup(true);
		}
	}

	void Save(int state)
	{
		PlayerPrefs.SetInt(prefsKey, state);
	}

	void Rate()
	{
		Save(2);

		string url = "market://details?id=" + appBundle;

		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}

	void TogglePopup(bool enable)
	{
		popup.SetActive(enable);
		if (enable)
		{
			HardwareBackHandler.Register(this);
		}
		else
		{
			HardwareBackHandler.Deregister(this);
		}
	}

	void RateAction()
	{
		TogglePopup(false);
		Rate();
	}

	void DelayRateAction()
	{
		TogglePopup(false);
		Save(1);
	}

	void NeverRateAction()
	{
		TogglePopup(false);
		Save(3);
	}

	public void HardwareBackAction()
	{
		DelayRateAction();
	}
}
