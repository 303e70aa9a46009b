using EventExtensions;
using UnityEngine;

/// <summary>
/// The graphics quality level, kept in PlayerPrefs; High until the player picks another.
/// </summary>
public static class QualityManager
{
	public enum Level
	{
		Low,
		Med,
		High
	}

	private const string prefsKey = "QualityLevel";

	public static event EventDelegate QualityChangedEvent;

	private static Level level;
	private static bool loaded;

	public static Level currentLevel
	{
		get
		{
			if (!loaded)
			{
				level = (Level)PlayerPrefs.GetInt(prefsKey, (int)Level.High);
				loaded = true;
			}
			return level;
		}
	}

	public static void SetQuality(Level newLevel)
	{
		level = newLevel;
		loaded = true;
		PlayerPrefs.SetInt(prefsKey, (int)newLevel);
		PlayerPrefs.Save();
		QualityChangedEvent.Fire();
	}
}
