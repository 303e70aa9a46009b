/*
 * Turns device tilt into a steering value for the game controller, polling once per frame in a
 * coroutine. Init picks one source: the gyroscope when the device supports it, otherwise the
 * accelerometer. StartGyro and StopGyro start or stop the coroutine for that source. If there is
 * neither, StartGyro switches gyro steering off in the options.
 */
using UnityEngine;

public class GameGyroControl : MonoBehaviour{
	private GameController control;
	private Gyroscope gyro;
	private readonly float accelerometerUpdateInterval = 1 / 60f;
	private float lowPassKernelWidthInSeconds = 0.22f;
	private float lowPassFilterFactor;
	private Vector3 filteredAccelValue;
	private bool deviceHasGyro;
	private bool deviceHasAccel;
	private bool logState = true;


	public void Init(GameController control){
		this.control = control;
		// The assignment inside the condition means deviceHasAccel is set only when there is no
		// gyroscope, so the gyroscope always wins.
		if(deviceHasGyro = SystemInfo.supportsGyroscope){
			gyro = Input.gyro;
			gyro.updateInterval = 1 / 30f;
			// The gyro stays off until GetGyroState turns it on.
			gyro.enabled = false;
		}
		else if(deviceHasAccel = SystemInfo.supportsAccelerometer){
			// Smoothing factor = (1/60) / 0.22 ≈ 0.076, so each frame moves the filtered value
			// about 7.6% toward the new reading.
			lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
		}
	}

	public void StartGyro(){
		if(deviceHasGyro){
			this.RestartCoroutine(GetGyroState);
		}
		else if(deviceHasAccel){
			this.RestartCoroutine(GetAccelState);
		}
		else {
			Options.SteeringWithGyro = false;
		}
	}

	public void StopGyro(){
		if(deviceHasGyro){
			gyro.enabled = false;
			this.StopCoroutine(GetGyroState);
		}
		else if(deviceHasAccel){
			this.StopCoroutine(GetAccelState);
		}
	}

	private System.Collections.IEnumerator GetGyroState(){
		gyro.enabled = true;
		while(true){
			// Gravity x is clamped to ±0.3 and scaled to ±10; for example, 0.15 gives 5.
			control.GyroMovedTo(Mathf.Clamp(gyro.gravity.x, -0.3f, 0.3f) * 10f / 0.3f);
			yield return null;
		}
	}

	private System.Collections.IEnumerator GetAccelState(){
		// The filter starts from the first raw reading so the output doesn't ramp up from zero.
		Vector3 filteredAccelValue = Input.acceleration;
		yield return null;
		while(true){
			filteredAccelValue = Vector3.Lerp(filteredAccelValue, Input.acceleration, lowPassFilterFactor);
			// Clamped to ±0.22 and multiplied by 50, the output range is about ±11.
			control.GyroMovedTo(Mathf.Clamp(filteredAccelValue.x, -0.22f, 0.22f) * 10f * 5f);
			yield return null;
		}
	}
}
