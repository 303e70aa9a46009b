using UnityEngine;

/// <summary>
/// One of GameController.tutorialColliders on the first street: the runner reaching it moves the
/// tutorial on to its step.
/// </summary>
public class TutorialStepTrigger : MonoBehaviour
{
	public GameController control;
	public int step;

	void OnTriggerEnter()
	{
		control.SwitchToTutorialStep(step);
	}
}
