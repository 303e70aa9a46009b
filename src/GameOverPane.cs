/*
 * Shows the end-of-run results by counting coins, distance and points up from zero over 0.6
 * seconds. The share button appears unless the user has Facebook and auto-post is on.
 */
using UnityEngine;

public class GameOverPane : MonoBehaviour
{
	public TextUpCounter coinsCounter;
	public TextUpCounter distanceCounter;
	public TextUpCounter pointsCounter;
	public GameObject shareButton;

	public void Show (int coins, int distance, int points)
	{
		gameObject.SetActive(true);

		AudioControl.instance.PlayCountUp();
		coinsCounter.Play(0f, coins, 0.6f);
		distanceCounter.Play(0f, distance, 0.6f);
		pointsCounter.Play(0f, points, 0.6f);

		System.GC.Collect();

		shareButton.SetActive(!User.WantsAutoPost || !User.HasFB());
	}

	public void Hide ()
	{
		gameObject.SetActive(false);
	}
}
