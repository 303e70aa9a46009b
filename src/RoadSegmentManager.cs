/*
 * Hands out pooled road segments: straight pieces from a pool initialised with 25, and special
 * straights, mid turns and final turns either at random or chosen by segment type.
 */
using UnityEngine;

public class RoadSegmentManager : MonoBehaviour
{
	public Pool straightPool, specialPool, midTurnPool, finalTurnPool;
	
	public void Init()
	{
		straightPool.Init(25);
		specialPool.Init();
		finalTurnPool.Init();
		midTurnPool.Init();
	}
	
	public RoadSegment GetStraight()
	{
		return straightPool.GetItem<RoadSegment>(0);
	}

    public RoadSegment GetSpecialStraight()
    {
        return specialPool.GetRandomItem<RoadSegment>();
    }

    public RoadSegment GetSpecialStraight(RoadSegment.Type type)
    {
        RoadSegment specialStraight = null;

        // PeekItem inspects each index, and only the first index whose type matches is passed to
        // GetItem; if no segment has that type, null is returned and callers must handle it.
        for(int i = 0; i < specialPool.Size; i++)
        {
            if(specialPool.PeekItem<RoadSegment>(i).type == type)
            {
                specialStraight = specialPool.GetItem<RoadSegment>(i);
                break;
            }
        }

        return specialStraight;
    }

    public RoadSegment GetFinalTurn()
    {
        return finalTurnPool.GetRandomItem<RoadSegment>();
    }

    public RoadSegment GetFinalTurn(RoadSegment.Type type)
    {
        RoadSegment finalTurn = null;

        // Same first-match search over the final turn pool, returning null when no final turn has
        // the type.
        for(int i = 0; i < finalTurnPool.Size; i++)
        {
            if(finalTurnPool.PeekItem<RoadSegment>(i).type == type)
            {
                finalTurn = finalTurnPool.GetItem<RoadSegment>(i);
                break;
            }
        }

        return finalTurn;
    }

    public RoadSegment GetMidTurn()
    {
        return midTurnPool.GetRandomItem<RoadSegment>();
    }
}
