/*
 * Raises the static HitEvent with this trigger's hit animation point and front flag whenever a
 * collider enters it.
 */
using UnityEngine;
using EventExtensions;

public class RoadObstacleTrigger : MonoBehaviour
{
	public bool front = false;
	public Transform hitAnimPoint;

	private void OnTriggerEnter()
	{
		FireEvent();
	}

	protected void FireEvent()
	{
		HitEvent.Fire(hitAnimPoint, front);
	}

	public static event EventDelegate<Transform, bool> HitEvent;
}
