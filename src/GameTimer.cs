using UnityEngine;

/// <summary>
/// A timer of GameController's that counts game time in Update while it runs; Pause keeps it
/// running but still, and Unpause never starts a stopped one.
/// </summary>
public class GameTimer : MonoBehaviour
{
	protected GameController control;
	protected bool paused;

	public void Init(GameController control)
	{
		this.control = control;
		enabled = false;
	}

	protected void Begin()
	{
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
}
