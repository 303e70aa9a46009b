using UnityEngine;

/// <summary>
/// Times the active powers in game time: GameController.PowerRunningOut is called runningOutTime
/// seconds before the end and PowerRanOut at the end. A new Run replaces the time left.
/// </summary>
public class PowerTimer : GameTimer
{
	public float runningOutTime = 1.5f;

	float timeLeft;
	bool runningOutSent;

	public void Run(int seconds)
	{
		timeLeft = seconds;
		runningOutSent = false;
		Begin();
	}

	void Update()
	{
		if (!paused)
		{
			timeLeft -= Time.deltaTime;
			if (!runningOutSent && timeLeft <= runningOutTime)
			{
				runningOutSent = true;
				control.PowerRunningOut();
			}
			if (timeLeft <= 0)
			{
				enabled = false;
				control.PowerRanOut();
			}
		}
	}
}
