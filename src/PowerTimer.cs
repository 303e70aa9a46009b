using UnityEngine;

/// <summary>
/// Times the active powers in game time: GameController.PowerRunningOut is called runningOutTime
/// seconds before the end and PowerRanOut at the end. A new Run replaces the time left.
/// </summary>
public class PowerTimer : MonoBehaviour
{
	public float runningOutTime = 1.5f;

	GameController control;
	float timeLeft;
	bool runningOutSent;
	bool paused;

	public void Init(GameController control)
	{
		this.control = control;
		enabled = false;
	}

	public void Run(int seconds)
	{
		timeLeft = seconds;
		runningOutSent = false;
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
