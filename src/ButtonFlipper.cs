using UnityEngine;

/// <summary>
/// Shows which of a pane's two page buttons is chosen: firstChosen while the first page is open,
/// secondChosen after a Flip; Reset goes back to the first.
/// </summary>
public class ButtonFlipper : MonoBehaviour
{
	public GameObject firstChosen;
	public GameObject secondChosen;

	bool flipped;

	public void Flip()
	{
		flipped = !flipped;
		Show();
	}

	public void Reset()
	{
		flipped = false;
		Show();
	}

	void Show()
	{
		firstChosen.SetActive(!flipped);
		secondChosen.SetActive(flipped);
	}
}
