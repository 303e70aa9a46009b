using UnityEngine;

public class MainCam : MonoBehaviour{
	private static Camera cam;


	/// <summary>
	/// The last MainCam to wake wins the static slot, and Get returns null before any Awake.
	/// </summary>
	private void Awake(){
		cam = camera;
	}

	public static Camera Get(){
		return cam;
	}
}
