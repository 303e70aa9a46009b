using UnityEngine;

/// <summary>
/// A trigger across a turn piece at its turning point; tells the piece when the runner gets there.
/// </summary>
public class TurnThreshold : MonoBehaviour
{
	public TurnRoadSegment segment;

	private void OnEnable()
	{
		collider.enabled = true;
	}

	/// <summary>
	/// Once a use of the piece: after a turn the trigger lies along the new road, where a lane
	/// change or Continue's turn would meet it again.
	/// </summary>
	private void OnTriggerEnter()
	{
		collider.enabled = false;
		segment.ThresholdReached();
	}
}
