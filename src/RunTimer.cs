using UnityEngine;

/// <summary>
/// Counts the game time of a run in seconds and calls GameController.MinutePassed at each full
/// minute. Stop keeps the time for the run's results; Run starts again from zero.
/// </summary>
public class RunTimer : GameTimer
{
	public float time;

	float nextMinute;

	public void Run()
	{
		time = 0;
		nextMinute = 60;
		Begin();
	}

	void Update()
	{
		if (!paused)
		{
			time += Time.deltaTime;
			if (time >= nextMinute)
			{
				nextMinute += 60;
				control.MinutePassed();
			}
		}
	}
}
