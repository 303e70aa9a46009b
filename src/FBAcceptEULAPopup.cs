/*
 * Shows or hides the popup and registers it for hardware back, whose empty action leaves it open.
 */
using UnityEngine;

public class FBAcceptEULAPopup : MonoBehaviour, IHardwareBackable
{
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

	}
}
