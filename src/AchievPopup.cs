using UnityEngine;

/// <summary>
/// Shows an unlocked achievement's message during the run for showTime seconds; a newer one
/// replaces it and restarts the time.
/// </summary>
public class AchievPopup : MonoBehaviour
{
	public ShadowedTextMesh messageDisplay;
	public float showTime = 2.5f;

	public void Init()
	{
		gameObject.SetActive(false);
	}

	public void Play(string message)
	{
		gameObject.SetActive(true);
		messageDisplay.Text = message;
		this.Reinvoke(Hide, showTime);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
