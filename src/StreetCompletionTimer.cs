using UnityEngine;

/// <summary>
/// Ends the run through GameController.StreetTimeout when a street is not finished within timeLimit
/// seconds of game time.
/// </summary>
public class StreetCompletionTimer : MonoBehaviour
{
	public float timeLimit = 20f;

	GameController control;
	float timeLeft;
	bool paused;

	public void Init(GameController control)
	{
		this.control = control;
		enabled = false;
	}

	public void Restart()
	{
		timeLeft = timeLimit;
		paused = false;
		enabled = true;
	}

	public void Stop()
	{
		enabled = false;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Unpause()
	{
		paused = false;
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
