/*
 * Static single-instance success message. Show sets the title, wraps the message at 20 characters
 * and shows the overlay, which stays registered for hardware back while visible. The hide button
 * and back both close it. Init must store the instance before any static call.
 */
using UnityEngine;

public class SuccessOverlay : MonoBehaviour, IHardwareBackable
{
	public static SuccessOverlay instance;
	public TextMesh titleDisplay;
	public ShadowedTextMesh messageDisplay;

	public void Init ()
	{
		instance = this;
	}

	public static void ShowDefault ()
	{
		Show("Super!", "Świetnie, że chcesz\nz nami zagrać");
	}

	public static void Show (string title, string message)
	{
		instance.ShowInstance(title, message);
	}

	public void ShowInstance (string title, string message)
	{
		titleDisplay.text = title;
		messageDisplay.Text = message.FitIn(20, true);

		ToggleInstance(true);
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

	void HideAction ()
	{
		ToggleInstance(false);
	}

	public void HardwareBackAction ()
	{
		ToggleInstance(false);
	}
}
