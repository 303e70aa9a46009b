using System.Collections.Generic;

/// <summary>
/// Holds popups until the player reaches the menu they belong to.
/// </summary>
public static class PopupManager
{
	public enum MenuLocation
	{
		Main,
		Game,
		GameOver,
		Shop,
		Stats,
		Ranking
	}

	static List<PopupData> queue = new List<PopupData>();

	static MenuLocation currentLocation;

	public static void Enqueue(PopupData data)
	{
		queue.Add(data);
		ShowNext();
	}

	public static void ChangedLocation(MenuLocation location)
	{
		currentLocation = location;
		ShowNext();
	}

	/// <summary>
	/// Only one popup is shown at a time, so the first one queued for this place is shown and the
	/// rest wait for the next visit.
	/// </summary>
	static void ShowNext()
	{
		if (Popup.instance != null)
		{
			return;
		}
		for (int i = 0; i < queue.Count; i++)
		{
			if (queue[i].location == currentLocation)
			{
				PopupData data = queue[i];
				queue.RemoveAt(i);
				Popup.Create(data);
				return;
			}
		}
	}
}
