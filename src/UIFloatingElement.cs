using UnityEngine;

/// <summary>
/// A UI element placed for a 16:9 screen that keeps to its side of the screen on other aspects.
/// </summary>
public class UIFloatingElement : MonoBehaviour
{
	/// <summary>
	/// Scales the local x by Device.UIRange relative to 16:9, where it is 0.5625 (9/16). Call once.
	/// </summary>
	public void AdjustPosition()
	{
		Vector3 position = transform.localPosition;
		position.x = position.x / 0.5625f * Device.UIRange;
		transform.localPosition = position;
	}
}
