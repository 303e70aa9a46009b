using UnityEngine;

/// <summary>
/// Receives the touches that an STouchSCamController finds on this object's collider or its children's.
/// </summary>
public class Touchable : MonoBehaviour
{
	public virtual void OnTouchDown()
	{
	}

	public virtual void OnTouchDrag()
	{
	}

	public virtual void OnTouchUp()
	{
	}
}
