/*
 * A single static instance shows an error message. Confirming or pressing hardware back hides it
 * and fires AcceptedEvent. Init must store the instance before any static call. While
 * suppressErrors is true, toggling does nothing, so the overlay neither appears nor registers for
 * back presses.
 */
using UnityEngine;
using EventExtensions;

public class ErrorOverlay : MonoBehaviour, IHardwareBackable
{
	public static event EventDelegate AcceptedEvent;
	public static ErrorOverlay instance;
	public static bool suppressErrors;
	public ShadowedTextMesh errorMessageDisplay;

	public void Init ()
	{
		instance = this;
	}

	public static void Show (string errorMessage)
	{
		instance.InstanceShow(errorMessage);
	}

	public static void ShowNoNet ()
	{
		instance.InstanceShow("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
	}

	void InstanceShow (string errorMessage)
	{
		errorMessageDisplay.Text = errorMessage.FitIn(20, true);
		ToggleInstance(true);
	}

	public static void Hide ()
	{
		instance.InstanceHide();
	}

	void InstanceHide ()
	{
		ToggleInstance(false);
	}

	public void ConfirmAction ()
	{
		InstanceHide();
		// The overlay hides before the event fires, so a listener that shows a new error leaves it
		// visible.
		AcceptedEvent.Fire();
	}

	public static void Toggle (bool enable)
	{
		instance.ToggleInstance(enable);
	}

	public void ToggleInstance (bool enable)
	{
		if (!suppressErrors)
		{
			gameObject.SetActive(enable);

			if (enable)
				HardwareBackHandler.Register(this);
			else
				HardwareBackHandler.Deregister(this);
		}
	}

	public void HardwareBackAction ()
	{
		ConfirmAction();
	}
}
