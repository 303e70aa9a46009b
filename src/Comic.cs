using UnityEngine;

/// <summary>
/// The intro comic, shown once after registration; a tap on it closes it.
/// </summary>
public class Comic : MonoBehaviour
{
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
		if (enable)
		{
			PlayerInfo.comicShown = true;
			PlayerInfo.Save();
		}
	}

	void CloseAction()
	{
		Toggle(false);
	}
}
