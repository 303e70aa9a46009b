using UnityEngine;

/// <summary>
/// The main menu. While another pane is open over it (isTopPane false) its buttons take no touches.
/// </summary>
public class MainPane : MonoBehaviour
{
	public Collider[] buttons;

	public bool isTopPane
	{
		set
		{
			foreach (Collider button in buttons)
			{
				button.enabled = value;
			}
		}
	}

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}
}
