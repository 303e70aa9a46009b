/*
 * Fills the pause screen with coins, distance in metres and points computed from both, formatted
 * with group separators through Helper.numberFormatter. It then runs a garbage collection and
 * shows the pane.
 */
using UnityEngine;

public class PausePane : MonoBehaviour
{
	public TextMesh coinsDisplay;
	public TextMesh distanceDisplay;
	public TextMesh pointsDisplay;

	public void Show (int coins, int distance)
	{
		coinsDisplay.text = coins.ToString("n0", Helper.numberFormatter);
		distanceDisplay.text = distance.ToString("n0", Helper.numberFormatter) + "m";
		pointsDisplay.text = GameHelper.CalcPoints(coins, distance).ToString("n0", Helper.numberFormatter);

		System.GC.Collect();

		gameObject.SetActive(true);
	}

	public void Hide ()
	{
		gameObject.SetActive(false);
	}

	public bool IsVisible ()
	{
		return gameObject.activeSelf;
	}
}
