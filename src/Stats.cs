using UnityEngine;

/// <summary>
/// The player's records and totals, kept in prefs between starts.
/// </summary>
public static class Stats
{
	/// <summary>
	/// The numbers are the share IDs of the stats and the slots the server fills (80).
	/// </summary>
	public enum Stat
	{
		RecordDistance = 51,
		RecordPoints = 52,
		RecordCoins = 53,
		RecordRunTime = 54,
		RecordSlides = 55,
		RecordJumps = 56,
		OverallDistance = 61,
		OverallPoints = 62,
		OverallCoins = 63,
		OverallRunTime = 64,
		OverallSlides = 65,
		OverallJumps = 66,
		OverallRuns = 67,
		OverallMinigamesWon = 68,
		FingerDistanceTravelled = 69,
		CapTextSeenTimes = 70,
		PowerupLifeUsedTimes = 71,
		PowerupTurboUsedTimes = 72,
		PowerupMagnetUsedTimes = 73,
		PowerupDoubleUsedTimes = 74,
		TotalPlayersDistance = 79,
		ContestsWon = 80
	}

	const string prefsKey = "Stats";

	/// <summary>
	/// Indexed by stat number; TotalPlayersDistance is kept in TotalDistanceByAllPlayers instead.
	/// </summary>
	static int[] values = new int[(int)Stat.ContestsWon + 1];

	static string totalDistanceByAllPlayers = "0";

	public static int RecordDistance
	{
		get
		{
			return values[(int)Stat.RecordDistance];
		}
	}

	public static int OverallPoints
	{
		get
		{
			return values[(int)Stat.OverallPoints];
		}
	}

	public static int OverallCoins
	{
		get
		{
			return values[(int)Stat.OverallCoins];
		}
	}

	public static int OverallSlides
	{
		get
		{
			return values[(int)Stat.OverallSlides];
		}
	}

	public static int OverallJumps
	{
		get
		{
			return values[(int)Stat.OverallJumps];
		}
	}

	public static int CapTextSeenTimes
	{
		get
		{
			return values[(int)Stat.CapTextSeenTimes];
		}
		set
		{
			values[(int)Stat.CapTextSeenTimes] = value;
		}
	}

	public static int PowerupLifeUsedTimes
	{
		get
		{
			return values[(int)Stat.PowerupLifeUsedTimes];
		}
		set
		{
			values[(int)Stat.PowerupLifeUsedTimes] = value;
		}
	}

	public static int PowerupTurboUsedTimes
	{
		get
		{
			return values[(int)Stat.PowerupTurboUsedTimes];
		}
		set
		{
			values[(int)Stat.PowerupTurboUsedTimes] = value;
		}
	}

	public static int PowerupMagnetUsedTimes
	{
		get
		{
			return values[(int)Stat.PowerupMagnetUsedTimes];
		}
		set
		{
			values[(int)Stat.PowerupMagnetUsedTimes] = value;
		}
	}

	public static int PowerupDoubleUsedTimes
	{
		get
		{
			return values[(int)Stat.PowerupDoubleUsedTimes];
		}
		set
		{
			values[(int)Stat.PowerupDoubleUsedTimes] = value;
		}
	}

	/// <summary>
	/// The distance of all players together as the server sends it; not saved.
	/// </summary>
	public static string TotalDistanceByAllPlayers
	{
		get
		{
			return totalDistanceByAllPlayers;
		}
		set
		{
			totalDistanceByAllPlayers = value;
		}
	}

	public static int GetStatValue(Stat stat)
	{
		return values[(int)stat];
	}

	public static void SetStatValue(int stat, int value)
	{
		values[stat] = value;
		Save();
	}

	/// <summary>
	/// Records keep the best single run; totals add the run up. Saved at once.
	/// </summary>
	public static void AddRunResults(RunData data, int time, int fingerDistance, int slides, int jumps, int minigamesWon)
	{
		SetRecord(Stat.RecordDistance, data.Distance);
		SetRecord(Stat.RecordPoints, data.Points);
		SetRecord(Stat.RecordCoins, data.Coins);
		SetRecord(Stat.RecordRunTime, time);
		SetRecord(Stat.RecordSlides, slides);
		SetRecord(Stat.RecordJumps, jumps);

		values[(int)Stat.OverallDistance] += data.Distance;
		values[(int)Stat.OverallPoints] += data.Points;
		values[(int)Stat.OverallCoins] += data.Coins;
		values[(int)Stat.OverallRunTime] += time;
		values[(int)Stat.OverallSlides] += slides;
		values[(int)Stat.OverallJumps] += jumps;
		values[(int)Stat.OverallRuns]++;
		values[(int)Stat.OverallMinigamesWon] += minigamesWon;
		values[(int)Stat.FingerDistanceTravelled] += fingerDistance;

		Save();
	}

	static void SetRecord(Stat stat, int value)
	{
		if (value > values[(int)stat])
		{
			values[(int)stat] = value;
		}
	}

	/// <summary>
	/// Stored as '.'-joined "number:value" pairs, one for each stat.
	/// </summary>
	public static void Save()
	{
		System.Text.StringBuilder saved = new System.Text.StringBuilder();
		foreach (Stat stat in System.Enum.GetValues(typeof(Stat)))
		{
			saved.Append((int)stat).Append(':').Append(values[(int)stat]).Append('.');
		}
		saved.RemoveLast();
		SecurePrefs.SetString(prefsKey, saved.ToString());
		PlayerPrefs.Save();
	}

	public static void Load()
	{
		values = new int[values.Length];
		// A missing, tampered or damaged entry leaves every stat at 0.
		try
		{
			string saved = SecurePrefs.GetString(prefsKey, string.Empty);
			if (!string.IsNullOrEmpty(saved))
			{
				foreach (string pair in saved.Split('.'))
				{
					string[] parts = pair.Split(':');
					values[int.Parse(parts[0])] = int.Parse(parts[1]);
				}
			}
		}
		catch (System.Exception)
		{
			values = new int[values.Length];
		}
	}
}
