using UnityEngine;
using EventExtensions;

/// <summary>
/// The player's progress: level, coins and outfits, kept in prefs between starts.
/// </summary>
public static class PlayerInfo
{
	const string prefsKey = "PlayerInfo";

	static int level = 1;
	static int coins;
	static CapItemSet.ID usedItemSet;
	static bool comicShownValue;

	/// <summary>
	/// Raised for every coin, so it is not saved on each change but with the rest on the next Save.
	/// </summary>
	public static int experience;

	public static bool tutorialCompleted;

	/// <summary>
	/// Index i is the outfit with CapItemSet.ID i + 1; the default outfit (None) is always owned.
	/// </summary>
	public static bool[] unlockedOutfits = new bool[System.Enum.GetValues(typeof(CapItemSet.ID)).Length - 1];

	public static event EventDelegate LevelUpEvent;

	public static int Level
	{
		get
		{
			return level;
		}
	}

	/// <summary>
	/// Every level needs 100 experience more than the one before.
	/// </summary>
	public static int experienceToLevel
	{
		get
		{
			return level * 100;
		}
	}

	/// <summary>
	/// Every change is saved at once.
	/// </summary>
	public static int Coins
	{
		get
		{
			return coins;
		}
		set
		{
			coins = value;
			Save();
		}
	}

	public static CapItemSet.ID UsedItemSet
	{
		get
		{
			return usedItemSet;
		}
		set
		{
			usedItemSet = value;
			Save();
		}
	}

	public static bool comicShown
	{
		get
		{
			return comicShownValue;
		}
		set
		{
			comicShownValue = value;
			Save();
		}
	}

	public static void LevelUp()
	{
		level++;
		experience = 0;
		Save();
		LevelUpEvent.Fire();
	}

	/// <summary>
	/// Takes the price only if the player has enough coins.
	/// </summary>
	public static bool TryToSpend(int price)
	{
		if (coins >= price)
		{
			ShopHistory.StarsSpent += price;
			Coins -= price;
			return true;
		}
		return false;
	}

	public static void UnlockOutfit(int index)
	{
		unlockedOutfits[index] = true;
		Save();
	}

	/// <summary>
	/// Stored as one '.'-joined string: level, experience, coins, outfit in use, tutorial and comic
	/// flags, then one bit for each outfit.
	/// </summary>
	public static void Save()
	{
		System.Text.StringBuilder outfits = new System.Text.StringBuilder();
		foreach (bool unlocked in unlockedOutfits)
		{
			outfits.Append(unlocked.ToBitString());
		}
		SecurePrefs.SetString(prefsKey, string.Join(".",
			level.ToString(),
			experience.ToString(),
			coins.ToString(),
			((int)usedItemSet).ToString(),
			tutorialCompleted.ToBitString(),
			comicShownValue.ToBitString(),
			outfits.ToString()));
		PlayerPrefs.Save();
	}

	public static void Load()
	{
		SetNewPlayer();
		// A missing, tampered or damaged entry leaves a new player's progress.
		try
		{
			string saved = SecurePrefs.GetString(prefsKey, string.Empty);
			if (!string.IsNullOrEmpty(saved))
			{
				string[] parts = saved.Split('.');
				level = int.Parse(parts[0]);
				experience = int.Parse(parts[1]);
				coins = int.Parse(parts[2]);
				usedItemSet = (CapItemSet.ID)int.Parse(parts[3]);
				tutorialCompleted = parts[4] == "1";
				comicShownValue = parts[5] == "1";
				for (int i = 0; i < unlockedOutfits.Length && i < parts[6].Length; i++)
				{
					unlockedOutfits[i] = parts[6][i] == '1';
				}
			}
		}
		catch (System.Exception)
		{
			SetNewPlayer();
		}
	}

	static void SetNewPlayer()
	{
		level = 1;
		experience = 0;
		coins = 0;
		usedItemSet = CapItemSet.ID.None;
		tutorialCompleted = false;
		comicShownValue = false;
		unlockedOutfits = new bool[unlockedOutfits.Length];
	}
}
