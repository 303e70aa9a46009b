/*
 * While shown, the popup is registered for hardware back. Both the close button and back hide it
 * and deregister it.
 */
using UnityEngine;

public class FBAllowPostingPopup : MonoBehaviour, IHardwareBackable
{
	public void Toggle (bool enable)
	{
		gameObject.SetActive(enable);

		if (enable)
			HardwareBackHandler.Register(this);
		else
			HardwareBackHandler.Deregister(this);
	}

	void CloseAction ()
	{
		Toggle(false);
	}

	public void HardwareBackAction ()
	{
		Toggle(false);
	}
}
