/*
 * Offers a parameterless JumpOrSlideAnimCompleted hook that resets the Cap camera pose.
 */
using UnityEngine;

public class CapCameraAnimationCallback : MonoBehaviour
{

	public Cap cap;

	void JumpOrSlideAnimCompleted()
	{
		cap.ResetCam();
	}


}
