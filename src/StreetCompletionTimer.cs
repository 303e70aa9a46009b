using UnityEngine;

/// <summary>
/// Ends the run through GameController.StreetTimeout when a street is not finished within timeLimit
/// seconds of game time.
/// </summary>
public class StreetCompletionTimer : GameTimer
{
	public float timeLimit = 20f;

	float timeLeft;

	public void Restart()
	{
		timeLeft = timeLimit;
		Begin();
	}

	void Update()
	{
		if (!paused)
		{
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0)
			{
				enabled = false;
				control.StreetTimeout();
			}
		}
	}
}
