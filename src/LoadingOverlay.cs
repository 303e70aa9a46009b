/*
 * Static single-instance loading screen. While shown, it is registered for hardware back with an
 * empty action, so back leaves it open.
 */
using UnityEngine;

public class LoadingOverlay : MonoBehaviour, IHardwareBackable
{
	public static LoadingOverlay instance;

	public void Init ()
	{
		instance = this;
	}

	public static void Toggle (bool enable)
	{
		instance.ToggleInstance(enable);
	}

	public void ToggleInstance (bool enable)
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
