using UnityEngine;
using EventExtensions;

/// <summary>
/// A crossing or corner. Its own trigger covers the piece: entering it fires EnteredEvent, and
/// leaving it after the runner turned here fires FinalTurnExitedEvent. A TurnThreshold child at
/// the turning point fires TurnMissedEvent.
/// </summary>
public class TurnRoadSegment : RoadSegment
{
	public static event EventDelegate<TurnRoadSegment> EnteredEvent;
	public static event EventDelegate FinalTurnExitedEvent;
	public static event EventDelegate TurnMissedEvent;
	public Transform turningPoint;
	public Transform leftAnchor, rightAnchor;
	public bool shouldCleanAfterItself;

	public override void Reset()
	{
		shouldCleanAfterItself = false;
	}

	public override void Remove()
	{
		turningPoint.parent = transform;
		base.Remove();
	}

	private void OnTriggerEnter()
	{
		// Town reads the turning point's localPosition as a position in the town, so the point
		// moves up beside the piece, under the roads anchor; Remove takes it back.
		turningPoint.parent = transform.parent;
		EnteredEvent.Fire(this);
	}

	public void ThresholdReached()
	{
		TurnMissedEvent.Fire();
	}

	private void OnTriggerExit()
	{
		if(shouldCleanAfterItself)
		{
			shouldCleanAfterItself = false;
			FinalTurnExitedEvent.Fire();
		}
	}

	public bool CanTurnLeft()
	{
		return leftAnchor != null;
	}

	public bool CanTurnRight()
	{
		return rightAnchor != null;
	}

	/// <summary>
	/// A final turn has no way straight on, so the street ends there.
	/// </summary>
	public bool IsFinal()
	{
		return endAnchor == null;
	}

	public Transform GetNextSegmentAnchor(Direction dir)
	{
		switch(dir)
		{
			case Direction.Left:
				return GetNextSegmentAnchorLeft();
			case Direction.Right:
				return GetNextSegmentAnchorRight();
			default:
				return endAnchor;
		}
	}

	public Transform GetNextSegmentAnchorLeft()
	{
		return leftAnchor;
	}

	public Transform GetNextSegmentAnchorRight()
	{
		return rightAnchor;
	}
}
