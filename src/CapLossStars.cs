/*
 * Each frame, keeps this object a fixed height above the head bone; Toggle shows or hides it as a
 * whole.
 */
using UnityEngine;

public class CapLossStars : MonoBehaviour {

	public float height;
	public Transform headBone;
	Transform tf;

	void Awake()
	{
		tf = transform;
	}

	void Update()
	{
		Vector3 headPosition = headBone.position;
		tf.position = new Vector3(headPosition.x, headPosition.y + height, headPosition.z);
	}

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}


}
