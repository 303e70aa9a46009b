using UnityEngine;

/// <summary>
/// A pooled piece of road. Its own transform is where the piece starts and where the item pattern
/// is laid; endAnchor is where the next piece starts.
/// </summary>
public class RoadSegment : PoolItem
{
	/// <summary>
	/// Normal is every plain piece and turn; a Hole or Balloon piece is special and starts a short
	/// section whose items TownBuilder lays with SpawnForHole or SpawnForBalloon.
	/// </summary>
	public enum Type { Normal, Hole, Balloon }

	public Type type;
	public Transform endAnchor;
	public Transform[] buildingSlots;
}
