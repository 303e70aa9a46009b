/*
 * Records one finished run and turns it into the JSON that a run upload carries. The constructor
 * stamps a UTC time id, then stores distance, coins and points through encoded properties. GetJSON
 * first checks that the points still equal GameHelper.CalcPoints of the coins and distance, and
 * zeroes all three if they do not. It then serializes MakeDictionary. RunHistory keys its stored
 * runs by this id.
 */
using System.Collections.Generic;

public class RunData
{
	private const string idDictKey = "date";

	private const string distanceDictKey = "distance";

	private const string coinsDictKey = "coins";

	private const string pointsDictKey = "points";

	private const string outlookDictKey = "outlook";

	private const string newRecordDictKey = "is_new_record";

	private const string achievementsDictKey = "achievements";

	private const string usedPowersDictKey = "power_ups";

	private const string autoPostDictKey = "is_auto_post";

	private const string fingerDistanceDictKey = "finger_distance";

	private const string slidesDictKey = "slides";

	private const string jumpsDictKey = "jumps";

	private const string minigamesDictKey = "won_minigames";

	private const string timeDictKey = "time";

	/// <summary>
	/// The id is the UTC time as a four-digit year followed by two-digit month, day, hour, minute
	/// and second. Two runs created in the same second therefore share one id.
	/// </summary>
	public string id;

	private int distance;

	private int coins;

	private int points;

	private int outlook;

	private List<int> achievements;

	private int[] usedPowers;

	private bool isNewRecord;

	public bool hasAutoPost;

	private int jumps;

	private int slides;

	private int minigamesWon;

	private int time;

	private int fingerDistance;

	/// <summary>
	/// The backing field holds (value + 12) XOR 37, because + binds tighter than ^ in the setter;
	/// the getter XORs again and subtracts 12. For example, setting 100 stores 112 ^ 37 = 85, and
	/// reading gives (85 ^ 37) - 12 = 100.
	/// </summary>
	public int Distance
	{
		get
		{
			return (distance ^ 0x25) - 12;
		}
		set
		{
			distance = (37 ^ value + 12);
		}
	}

	/// <summary>
	/// Coins uses the same scheme with 81 and 50, and Points below uses 22 and 86, so each getter
	/// inverts its own setter.
	/// </summary>
	public int Coins
	{
		get
		{
			return (coins ^ 0x32) - 81;
		}
		set
		{
			coins = (50 ^ value + 81);
		}
	}

	public int Points
	{
		get
		{
			return (points ^ 0x56) - 22;
		}
		set
		{
			points = (86 ^ value + 22);
		}
	}

	public RunData(int coins, int distance, int outlook, List<int> achievements, int[] usedPowers, bool isNewRecord, bool hasAutoPost, int fingerDistance, int slides, int jumps, int minigamesWon, int time)
	{
		CalcID();
		Coins = coins;
		Distance = distance;
		// Points are computed from the raw arguments, and GetJSON later checks the decoded values
		// against the same formula.
		Points = GameHelper.CalcPoints(coins, distance);
		this.outlook = outlook;
		this.achievements = achievements;
		this.usedPowers = usedPowers;
		this.isNewRecord = isNewRecord;
		this.hasAutoPost = hasAutoPost;
		this.slides = slides;
		this.jumps = jumps;
		this.minigamesWon = minigamesWon;
		this.time = time;
		this.fingerDistance = fingerDistance;
	}

	private void CalcID()
	{
		System.DateTime utcNow = System.DateTime.UtcNow;
		// PadLeft keeps every part after the year at two digits, so ids of the same length compare
		// as text in time order.
		id = utcNow.Year.ToString() + utcNow.Month.ToString().PadLeft(2, '0') + utcNow.Day.ToString().PadLeft(2, '0') + utcNow.Hour.ToString().PadLeft(2, '0') + utcNow.Minute.ToString().PadLeft(2, '0') + utcNow.Second.ToString().PadLeft(2, '0');
	}

	public Dictionary<string, object> MakeDictionary()
	{
		Dictionary<string, object> result = new Dictionary<string, object>(5);
		result.Add(idDictKey, id);
		result.Add(distanceDictKey, Distance);
		result.Add(coinsDictKey, Coins);
		result.Add(pointsDictKey, Points);
		result.Add(newRecordDictKey, isNewRecord);
		result.Add(autoPostDictKey, hasAutoPost);
		result.Add(outlookDictKey, outlook);
		result.Add(achievementsDictKey, achievements);
		Dictionary<string, object> powers = new Dictionary<string, object>();
		// Only nonzero power-up counts are sent, keyed by their array index as text. For example,
		// {0, 3, 0, 1} becomes {"1":3, "3":1}.
		for (int i = 0; i < usedPowers.Length; i++)
		{
			if (usedPowers[i] != 0)
			{
				powers.Add(i.ToString(), usedPowers[i]);
			}
		}
		result.Add(usedPowersDictKey, powers);
		result.Add(jumpsDictKey, jumps);
		result.Add(slidesDictKey, slides);
		result.Add(minigamesDictKey, minigamesWon);
		result.Add(timeDictKey, time);
		result.Add(fingerDistanceDictKey, fingerDistance);
		return result;
	}

	public string GetJSON()
	{
		// A mismatch zeroes points, coins and distance in this object itself, not just in the
		// output, so later reads also see zero.
		if (Points != GameHelper.CalcPoints(Coins, Distance))
		{
			Points = 0;
			Coins = 0;
			Distance = 0;
		}
		return MiniJSON.Json.Serialize(MakeDictionary());
	}
}
