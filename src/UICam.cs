/*
 * Caches the UI camera in a static field in Awake so Get can return it from anywhere. Get returns
 * null until Awake has run.
 */
using UnityEngine;

public class UICam : MonoBehaviour
{
	static Camera cam;

	void Awake()
	{
		cam = camera;
	}
	
	public static Camera Get()
	{
		return cam;
	}

}
