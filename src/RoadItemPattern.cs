using UnityEngine;

/// <summary>
/// Slots for one piece of road: a row of coin slots and one small obstacle slot, laid out for the
/// middle lane. The Move methods shift them sideways to a lane; lanes are 10 apart, as the runner's.
/// </summary>
public class RoadItemPattern : MonoBehaviour
{
	public Transform[] coinSlots;
	public Transform smallObstacleSlot;
	/// <summary>
	/// Extra yaw for a side obstacle placed in this pattern.
	/// </summary>
	public float addedRotation;
	private Side coinsSide = Side.Middle;
	private Side obstacleSide = Side.Middle;

	public Side currentObstacleSide
	{
		get { return obstacleSide; }
	}

	private static float LaneX(Side side)
	{
		switch(side)
		{
			case Side.Left:
				return -10f;
			case Side.Right:
				return 10f;
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Coin slots keep their shape and move by the distance between lanes; a wave ends in the lane
	/// it is moved to.
	/// </summary>
	private void MoveCoins(Side side)
	{
		float delta = LaneX(side) - LaneX(coinsSide);

		foreach(Transform coinSlot in coinSlots)
		{
			coinSlot.SetLocalPositionX(coinSlot.localPosition.x + delta);
		}

		coinsSide = side;
	}

	private void MoveSmallObstacle(Side side)
	{
		smallObstacleSlot.SetLocalPositionX(smallObstacleSlot.localPosition.x + LaneX(side) - LaneX(obstacleSide));
		obstacleSide = side;
	}

	public void MoveCoinsLeft()
	{
		MoveCoins(Side.Left);
	}

	public void MoveCoinsMiddle()
	{
		MoveCoins(Side.Middle);
	}

	public void MoveCoinsRight()
	{
		MoveCoins(Side.Right);
	}

	public void MoveSmallObstacleLeft()
	{
		MoveSmallObstacle(Side.Left);
	}

	public void MoveSmallObstacleMid()
	{
		MoveSmallObstacle(Side.Middle);
	}

	public void MoveSmallObstacleRight()
	{
		MoveSmallObstacle(Side.Right);
	}

	public void MoveEverything(Side side)
	{
		MoveCoins(side);
		MoveSmallObstacle(side);
	}

	public bool IsObstacleMid()
	{
		return obstacleSide == Side.Middle;
	}
}
