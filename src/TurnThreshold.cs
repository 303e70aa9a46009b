using UnityEngine;

/// <summary>
/// A trigger across a turn piece at its turning point; tells the piece when the runner gets there.
/// </summary>
public class TurnThreshold : MonoBehaviour
{
	public TurnRoadSegment segment;

	private void OnTriggerEnter()
	{
		segment.ThresholdReached();
	}
}
