/*
 * Each time the obstacle is enabled, its moving part swings from 0 to -90 degrees on x over four
 * seconds, after a random delay under one second. The tween stops when the obstacle is disabled.
 */
using UnityEngine;

public class MovingObstacle : MonoBehaviour{
	public GameObject movingPart;


	private void OnEnable(){
		movingPart.transform.SetLocalEulerX(0f);
		iTween.RotateTo(movingPart, iTween.Hash("x", -90f, "islocal", true, "time", 4f, "delay", Random.value));
	}

	private void OnDisable(){
		iTween.Stop(movingPart);
	}
}
