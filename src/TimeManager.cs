using UnityEngine;

/// <summary>
/// The game's frame time. Time.deltaTime is already scaled by Time.timeScale, so pausing (scale 0)
/// or slowing the game stops or slows whatever moves by it.
/// </summary>
public static class TimeManager
{
	public static float deltaTime
	{
		get
		{
			return Time.deltaTime;
		}
	}
}
