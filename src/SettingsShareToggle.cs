/*
 * Touch control that flips the auto-post preference, shows the on or off object to match and logs
 * the new state. Start syncs the visuals with the stored value.
 */
using UnityEngine;

public class SettingsShareToggle : Touchable
{
	public GameObject onObject;
	public GameObject offObject;

	void Start ()
	{
		SetFor(User.WantsAutoPost);
	}

	void Toggle (bool enable)
	{
		User.WantsAutoPost = enable;
		SetFor(enable);
	}

	void Toggle ()
	{
		Toggle(!User.WantsAutoPost);
	}

	void SetFor (bool enable)
	{
		onObject.SetActive(enable);
		offObject.SetActive(!enable);
	}

	public override void OnTouchUp ()
	{
		Toggle();
		FlurryUniversal.LogEvent(User.WantsAutoPost ? "AUTO SHARE ON BUTTON" : "AUTO SHARE OFF BUTTON");
	}
}
