using UnityEngine;

/// <summary>
/// After a crash, offers to continue the run for cost extra lives or to end it. A player with fewer
/// extra lives than the cost can only end it.
/// </summary>
public class BailoutPrompt : MonoBehaviour
{
	public ShadowedTextMesh costDisplay;
	public GameObject continueButton;

	public void Play(int cost)
	{
		gameObject.SetActive(true);
		costDisplay.Text = cost.ToString();
		continueButton.SetActive(Powerups.ExtraLives >= cost);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void ContinueAction()
	{
		Hide();
		UIControl.instance.BailoutAccepted();
	}

	void EndRunAction()
	{
		Hide();
		UIControl.instance.BailoutIgnored();
	}
}
