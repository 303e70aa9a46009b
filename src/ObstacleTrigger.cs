/*
 * Trigger piece of an obstacle that reports a contact to its parent, along with whether this is
 * the front collider.
 */
using UnityEngine;

public class ObstacleTrigger : MonoBehaviour{
	public Obstacle parent;
	public bool frontCollider;


	private void OnTriggerEnter(){
		parent.ObstacleGotHit(frontCollider);
	}
}
