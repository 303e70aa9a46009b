using UnityEngine;

/// <summary>
/// Counts the game time of a run in seconds and calls GameController.MinutePassed at each full
/// minute. Stop keeps the time for the run's results; Run starts again from zero.
/// </summary>
public class RunTimer : MonoBehaviour
{
	public float time;

	GameController control;
	float nextMinute;
	bool paused;

	public void Init(GameController control)
	{
		this.control = control;
		enabled = false;
	}

	public void Run()
	{
		time = 0;
		nextMinute = 60;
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
			time += Time.deltaTime;
			if (time >= nextMinute)
			{
				nextMinute += 60;
				control.MinutePassed();
			}
		}
	}
}
