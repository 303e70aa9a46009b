using UnityEngine;

/// <summary>
/// The player's achievements and their unlocked tiers, kept in prefs between starts.
/// </summary>
public static class Achievements
{
	public enum Type
	{
		Points,
		Coins,
		Slides,
		Jumps,
		OverallSlides,
		OverallJumps
	}

	const string prefsKey = "Achievements";

	/// <summary>
	/// One entry for each Type, in the enum's order. Share IDs start at 100, ten for each type.
	/// </summary>
	static Achievement[] achievements = new Achievement[]
	{
		new Achievement("Punktomaniak", "Zdobądź łącznie {0} punktów", new int[] { 1000, 10000, 50000, 200000, 1000000 }, 100),
		new Achievement("Zbieracz gwiazdek", "Zbierz łącznie {0} gwiazdek", new int[] { 500, 2500, 10000, 50000, 200000 }, 110),
		new SingleTierAchievement("Ślizgacz", "Wykonaj {0} ślizgów w jednym biegu", new int[] { 25 }, 120),
		new SingleTierAchievement("Skoczek", "Wykonaj {0} skoków w jednym biegu", new int[] { 25 }, 130),
		new Achievement("Mistrz ślizgu", "Wykonaj łącznie {0} ślizgów", new int[] { 100, 500, 2000 }, 140),
		new Achievement("Mistrz skoku", "Wykonaj łącznie {0} skoków", new int[] { 100, 500, 2000 }, 150)
	};

	/// <summary>
	/// Unlocks the next tier of the type if value reaches it; Achievement fires UnlockedEvent.
	/// </summary>
	public static void TryUnlocking(Type type, int value)
	{
		achievements[(int)type].TryToAdvance(value);
	}

	/// <summary>
	/// tier is 1-based.
	/// </summary>
	public static string GetName(Type type, int tier)
	{
		return achievements[(int)type].GetName(tier);
	}

	/// <summary>
	/// tier is 0-based.
	/// </summary>
	public static string GetDescription(Type type, int tier)
	{
		return achievements[(int)type].GetDescription(tier);
	}

	/// <summary>
	/// tier is 1-based.
	/// </summary>
	public static bool IsUnlocked(Type type, int tier)
	{
		return achievements[(int)type].IsUnlocked(tier);
	}

	/// <summary>
	/// Stored as one '.'-joined string with a bit string of completed tiers for each type.
	/// </summary>
	public static void Save()
	{
		System.Text.StringBuilder saved = new System.Text.StringBuilder();
		foreach (Achievement achievement in achievements)
		{
			foreach (bool completed in achievement.completedTiers)
			{
				saved.Append(completed.ToBitString());
			}
			saved.Append('.');
		}
		saved.RemoveLast();
		SecurePrefs.SetString(prefsKey, saved.ToString());
		PlayerPrefs.Save();
	}

	public static void Load()
	{
		foreach (Achievement achievement in achievements)
		{
			achievement.Reset();
		}
		// A missing, tampered or damaged entry leaves everything locked; a type whose tier count
		// changed starts again.
		try
		{
			string[] saved = SecurePrefs.GetString(prefsKey, string.Empty).Split('.');
			for (int i = 0; i < achievements.Length && i < saved.Length; i++)
			{
				if (saved[i].Length == achievements[i].completedTiers.Length)
				{
					bool[] completion = new bool[saved[i].Length];
					for (int j = 0; j < completion.Length; j++)
					{
						completion[j] = saved[i][j] == '1';
					}
					achievements[i].SetCompletion(completion);
				}
			}
		}
		catch (System.Exception)
		{
		}
	}
}
