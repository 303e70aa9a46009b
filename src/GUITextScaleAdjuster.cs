/*
 * At Start, divides the x scale by 1.777 and multiplies it by the screen aspect, then removes
 * itself.
 */
using UnityEngine;

public class GUITextScaleAdjuster : MonoBehaviour
{
	void Start ()
	{
		Transform tf = transform;
		Vector3 localScale = tf.localScale;
		localScale.x = localScale.x / 1.777f * Device.ScreenAspectRaw;
		tf.localScale = localScale;

		Destroy(this);
	}
}
