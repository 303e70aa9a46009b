/*
 * Rotates the object about its local z axis at speed degrees per second. The angle accumulates in
 * a cached vector rather than being read back from the transform each frame.
 */
using UnityEngine;



public class Spinner : MonoBehaviour{

	public float speed = 300.0f;
	
	Vector3 currentRotation;
	Transform tf;

	
	void Awake(){
		tf = transform;
		currentRotation = tf.localEulerAngles;
	}
	
	
	void Update(){
		currentRotation.z += speed * Time.deltaTime;

		tf.localEulerAngles = currentRotation;
	}
	
}
