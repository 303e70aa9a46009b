using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays streets of pooled road pieces, buildings and items ahead of the runner and returns the
/// street behind to the pools. A street is a row of pieces that ends in a final turn.
/// </summary>
public class TownBuilder : MonoBehaviour
{
	public RoadSegmentManager segmentManager;
	public RoadItemSpawner itemSpawner;
	public Pool buildingPool;
	private Town town;
	private List<PoolItem> currentStreet = new List<PoolItem>(), lastStreet = new List<PoolItem>();
	/// <summary>
	/// The first street never changes, so the tutorial objects of the scene can stand along it.
	/// </summary>
	private readonly RoadSegment.Type[] firstStreet = { RoadSegment.Type.Normal, RoadSegment.Type.Normal,
		RoadSegment.Type.Hole, RoadSegment.Type.Normal, RoadSegment.Type.Balloon };

	public void Init(GameController control, Town town)
	{
		this.town = town;
		segmentManager.Init();
		itemSpawner.Init(town.spawnablesAnchor);
		buildingPool.Init();
	}

	public void BuildFirstStreet()
	{
		StartStreet();
		Transform anchor = town.startingAnchor;

		foreach(RoadSegment.Type type in firstStreet)
		{
			if(type == RoadSegment.Type.Normal)
			{
				anchor = PlayerInfo.tutorialCompleted ? AddStraight(anchor) : AddSegment(segmentManager.GetStraight(), anchor);
			}
			else
			{
				anchor = AddSection(segmentManager.GetSpecialStraight(type), anchor);
			}
		}

		AddSegment(segmentManager.GetFinalTurn(RoadSegment.Type.Normal), anchor);
	}

	public void BuildStreetFrom(Transform anchor, int segments)
	{
		StartStreet();

		// One street in three has a crossing halfway along.
		int midTurnIndex = (Random.Range(0, 3) == 0) ? segments / 2 : -1;
		int i = 0;

		// The last piece is the final turn.
		while(i < segments - 1)
		{
			// A special section never starts right after a turn and must end before the next turn.
			int sectionEnd = (midTurnIndex > i) ? midTurnIndex : segments - 1;

			if(i == midTurnIndex)
			{
				anchor = AddSegment(segmentManager.GetMidTurn(), anchor);
				i++;
			}
			else if(i > 0 && i + SectionLength(RoadSegment.Type.Hole) <= sectionEnd && Random.Range(0, 4) == 0)
			{
				RoadSegment special = segmentManager.GetSpecialStraight();
				i += SectionLength(special.type);
				anchor = AddSection(special, anchor);
			}
			else
			{
				anchor = AddStraight(anchor);
				i++;
			}
		}

		AddSegment(segmentManager.GetFinalTurn(), anchor);
	}

	public void BuildMinigameStreet(Transform anchor, string[][] wordGrid, int[] correctWordIndices)
	{
		StartStreet();

		// An empty piece before the words lets the town finish turning, and two after them leave
		// room for the jump that ends the minigame before the turn.
		anchor = AddSegment(segmentManager.GetStraight(), anchor);

		for(int i = 0; i < wordGrid.Length; i++)
		{
			RoadSegment segment = segmentManager.GetStraight();
			anchor = AddSegment(segment, anchor);
			itemSpawner.SpawnMinigameTexts(segment.transform, wordGrid[i], correctWordIndices[i]);
		}

		anchor = AddSegment(segmentManager.GetStraight(), anchor);
		anchor = AddSegment(segmentManager.GetStraight(), anchor);
		AddSegment(segmentManager.GetFinalTurn(), anchor);
	}

	public void CleanupLastStreet()
	{
		RemoveAll(lastStreet);
		itemSpawner.ClearLast();
	}

	public void Reset()
	{
		RemoveAll(lastStreet);
		RemoveAll(currentStreet);
		itemSpawner.ClearAll();
		BuildFirstStreet();
	}

	private void StartStreet()
	{
		lastStreet = currentStreet;
		currentStreet = new List<PoolItem>();
		itemSpawner.ChangeStreet();
	}

	private void RemoveAll(List<PoolItem> street)
	{
		foreach(PoolItem item in street)
		{
			item.Remove();
		}

		street.Clear();
	}

	/// <summary>
	/// Pieces a special piece and the plain pieces after it take; the item patterns run over all of
	/// them.
	/// </summary>
	private static int SectionLength(RoadSegment.Type type)
	{
		return (type == RoadSegment.Type.Hole) ? 3 : 2;
	}

	private Transform AddSection(RoadSegment special, Transform anchor)
	{
		RoadSegment segment = special;

		for(int segmentNum = 0; segmentNum < SectionLength(special.type); segmentNum++)
		{
			if(segmentNum > 0)
			{
				segment = segmentManager.GetStraight();
			}

			anchor = AddSegment(segment, anchor);

			if(special.type == RoadSegment.Type.Hole)
			{
				itemSpawner.SpawnForHole(segment.transform, segmentNum, special.type);
			}
			else
			{
				itemSpawner.SpawnForBalloon(segment.transform, segmentNum);
			}
		}

		return anchor;
	}

	private Transform AddStraight(Transform anchor)
	{
		RoadSegment segment = segmentManager.GetStraight();
		anchor = AddSegment(segment, anchor);
		itemSpawner.SpawnRandom(segment.transform);

		return anchor;
	}

	/// <summary>
	/// Puts the piece's start on the anchor, fills its building slots and returns its end anchor.
	/// </summary>
	private Transform AddSegment(RoadSegment segment, Transform anchor)
	{
		Transform segmentTransform = segment.transform;
		town.AddSegment(segmentTransform);
		segmentTransform.CopyPosRotFrom(anchor);
		currentStreet.Add(segment);

		foreach(Transform slot in segment.buildingSlots)
		{
			PoolItem building = buildingPool.GetRandomItem<PoolItem>();
			town.AddBuilding(building.transform);
			building.transform.CopyPosRotFrom(slot);
			currentStreet.Add(building);
		}

		return segment.endAnchor;
	}
}
