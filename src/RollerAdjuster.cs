/*
 * Sets its Roller's endY to initialY plus perItemY for each item, counting child transforms when
 * itemCount is 0. For example, 0.5 + 10 × 0.2 gives 2.5.
 */
using UnityEngine;

public class RollerAdjuster : MonoBehaviour 
{
    public float initialY;
    public float perItemY;
    public int itemCount;

	void Awake () 
    {
        var roller = GetComponent<Roller>();
        if (itemCount == 0)
        {
            itemCount = roller.transform.childCount;
        }
        roller.SetEndY(initialY + itemCount*perItemY);
	}
}
