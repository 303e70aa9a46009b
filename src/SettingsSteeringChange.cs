/*
 * Touch toggle between gyro and swipe steering, colouring the chosen material yellow and the other
 * grey. Without gyroscope or accelerometer support, swipe steering is forced and the control is
 * hidden.
 */
using UnityEngine;

public class SettingsSteeringChange : Touchable
{
	public Material gyroMaterial;
	public Material swipeMaterial;

	void Awake ()
	{
		if (SystemInfo.supportsGyroscope || SystemInfo.supportsAccelerometer)
		{
			ToggleSteeringToGyro(Options.SteeringWithGyro);
		}
		else
		{
			Options.SteeringWithGyro = false;
			gameObject.SetActive(false);
		}
	}

	void ToggleSteeringToGyro (bool enable)
	{
		Options.SteeringWithGyro = enable;

		if (enable)
		{
			// Setting the colour changes the material itself, so every renderer using it follows.
			gyroMaterial.color = Color.yellow;
			swipeMaterial.color = Color.grey;
		}
		else
		{
			gyroMaterial.color = Color.grey;
			swipeMaterial.color = Color.yellow;
		}
	}

	public override void OnTouchUp ()
	{
		ToggleSteeringToGyro(!Options.SteeringWithGyro);
	}
}
