/*
 * Shop tiles for power-ups, plus the static store of what the player owns. PowerupItem shows a
 * count and a price, buys through PlayerInfo.TryToSpend, and leaves the award to
 * AwardItemAndRefresh overrides. Each subclass reads its count from Powerups or PlayerInfo in
 * RefreshNumber and increases it on purchase. UpgradablePowerupItem adds a level bar and per-level
 * prices, capped at level 6. Powerups keeps the levels and lives in static fields and saves all of
 * them whenever any one is set.
 */
using UnityEngine;

public class PowerupItem : MonoBehaviour
{
	public TextMesh numberDisplay;
	public int number;
	public string numberSuffix;

	public ShadowedTextMesh priceDisplay;
	public int price;

	public GameObject purchaseButton;

	/// <summary>
	/// True while the info side is showing. FlipAction toggles it and hides the purchase button for
	/// as long as it stays true.
	/// </summary>
	bool isFlipped;
	public GameObject infoPane;

	void Awake()
	{
		RefreshNumber();
		RefreshPrice();
	}

	void OnEnable()
	{
		RefreshNumber();
		RefreshPrice();
	}

	protected virtual void RefreshPrice()
	{
		priceDisplay.Text = price.ToString();
	}

	protected virtual void RefreshNumber()
	{
		numberDisplay.text = number + numberSuffix;
	}

	/// <summary>
	/// The award runs only when TryToBuy succeeds, so a refused spend leaves counts and prices
	/// unchanged.
	/// </summary>
	void ClickedAction()
	{
		if (TryToBuy())
		{
			AwardItemAndRefresh();
		}
	}

	protected virtual bool TryToBuy()
	{
		return PlayerInfo.TryToSpend(price);
	}

	/// <summary>
	/// The base does nothing. Subclasses increase their count, record the purchase and redraw.
	/// </summary>
	protected virtual void AwardItemAndRefresh()
	{

	}

	void FlipAction()
	{
		isFlipped = !isFlipped;
		infoPane.SetActive(isFlipped);
		TogglePurchaseButton(!isFlipped);
	}

	protected virtual void TogglePurchaseButton(bool enable)
	{
		purchaseButton.SetActive(enable);
	}
}

public class UpgradablePowerupItem : PowerupItem
{
	public GameObject[] levelIndicators;
	/// <summary>
	/// Holds the price for each level, indexed by the current level: at level 2 the next purchase
	/// costs priceTiers[2]. When the level is past the end of the array, the previous price stays.
	/// </summary>
	public int[] priceTiers;

	protected override void RefreshPrice()
	{
		if (number < priceTiers.Length)
		{
			price = priceTiers[number];
		}
		base.RefreshPrice();
	}

	protected override void RefreshNumber()
	{
		SetLevel(number);
		base.RefreshNumber();
	}

	/// <summary>
	/// Lights the first level indicators and clears the rest: at level 2 of 6, indicators 0 and 1
	/// are on and 2 to 5 are off. At level 6 the purchase button is hidden, and
	/// TogglePurchaseButton keeps it hidden.
	/// </summary>
	void SetLevel(int level)
	{
		for (int i = 0; i < level; i++)
		{
			levelIndicators[i].SetActive(true);
		}

		for (int i = level; i < levelIndicators.Length; i++)
		{
			levelIndicators[i].SetActive(false);
		}

		number = level;

		if (level == 6)
		{
			purchaseButton.SetActive(false);
		}
	}

	protected override bool TryToBuy()
	{
		// Checks the cap before spending, so no coins are taken at level 6.
		return number < 6 && PlayerInfo.TryToSpend(price);
	}

	protected override void TogglePurchaseButton(bool enable)
	{
		base.TogglePurchaseButton(enable && number < 6);
	}
}

public class ExtraTimePowerupItem : UpgradablePowerupItem
{
	/// <summary>
	/// Loads the saved level into number before the base draws the indicators and text from it.
	/// </summary>
	protected override void RefreshNumber()
	{
		number = Powerups.ExtraTimeLevel;
		base.RefreshNumber();
	}

	/// <summary>
	/// Incrementing the property saves at once. RefreshPrice runs after RefreshNumber, so the tier
	/// is chosen for the new level.
	/// </summary>
	protected override void AwardItemAndRefresh()
	{
		Powerups.ExtraTimeLevel++;
		ShopHistory.ItemPurchased(ShopHistory.ItemID.UpgradeExtraTime, Powerups.ExtraTimeLevel);
		RefreshNumber();
		RefreshPrice();
	}
}

public class DoubleCoinsPowerupItem : UpgradablePowerupItem
{
	protected override void RefreshNumber()
	{
		number = Powerups.DoubleCoinsLevel;
		base.RefreshNumber();
	}

	protected override void AwardItemAndRefresh()
	{
		Powerups.DoubleCoinsLevel++;
		ShopHistory.ItemPurchased(ShopHistory.ItemID.UpgradeDoubleCoins, Powerups.DoubleCoinsLevel);
		RefreshNumber();
		RefreshPrice();
    }
}

public class MagnetPowerupItem : UpgradablePowerupItem
{
    protected override void RefreshNumber()
    {
        number = Powerups.MagnetLevel;
        base.RefreshNumber();
    }

    protected override void AwardItemAndRefresh()
    {
        Powerups.MagnetLevel++;
		ShopHistory.ItemPurchased(ShopHistory.ItemID.UpgradeMagnet, Powerups.MagnetLevel);
        RefreshNumber();
        RefreshPrice();
    }
}

public class LevelPowerupItem : PowerupItem
{
	/// <summary>
	/// Replaces the base OnEnable message, so re-enabling refreshes only the number; the price text
	/// comes from Awake.
	/// </summary>
	void OnEnable()
	{
		RefreshNumber();
	}

	protected override void RefreshNumber()
	{
		number = PlayerInfo.Level;
		base.RefreshNumber();
	}

	protected override void AwardItemAndRefresh()
	{
		PlayerInfo.LevelUp();
		// Records the purchase with the level reached after levelling up.
		ShopHistory.ItemPurchased(ShopHistory.ItemID.LevelUp, PlayerInfo.Level);
		RefreshNumber();
	}
}

public class LifePowerupItem : PowerupItem
{
	void OnEnable()
	{
        RefreshNumber();
	}

	protected override void RefreshNumber()
	{
        number = Powerups.ExtraLives;
		base.RefreshNumber();
	}

	protected override void AwardItemAndRefresh()
	{
        Powerups.ExtraLives++;
		ShopHistory.ItemPurchased(ShopHistory.ItemID.ExtraLife, Powerups.ExtraLives);
		RefreshNumber();
	}
}

/// <summary>
/// Owned power-up levels and extra lives, kept in prefs; every change is saved at once.
/// </summary>
public static class Powerups
{
	/// <summary>
	/// One prefs entry holds all five counts.
	/// </summary>
	const string prefsKey = "Powerups";

	static int turboLevel;
	static int magnetLevel;
	static int extraTimeLevel;
	static int doubleCoinsLevel;
	static int extraLives;

	public static int TurboLevel
	{
		get
		{
			return turboLevel;
		}
		set
		{
			turboLevel = value;
			Save();
		}
	}

	public static int MagnetLevel
	{
		get
		{
			return magnetLevel;
		}
		set
		{
			magnetLevel = value;
			Save();
		}
	}

	public static int ExtraTimeLevel
	{
		get
		{
			return extraTimeLevel;
		}
		set
		{
			extraTimeLevel = value;
			Save();
		}
	}

	public static int DoubleCoinsLevel
	{
		get
		{
			return doubleCoinsLevel;
		}
		set
		{
			doubleCoinsLevel = value;
			Save();
		}
	}

	public static int ExtraLives
	{
		get
		{
			return extraLives;
		}
		set
		{
			extraLives = value;
			Save();
		}
	}

	/// <summary>
	/// Stored as one '.'-joined string in the order turbo, magnet, extra time, double coins, lives.
	/// </summary>
	static void Save()
	{
		// PlayerPrefs.Save writes to disk immediately, so every property set costs a disk write.
		SecurePrefs.SetString(prefsKey, string.Join(".",
			turboLevel.ToString(),
			magnetLevel.ToString(),
			extraTimeLevel.ToString(),
			doubleCoinsLevel.ToString(),
			extraLives.ToString()));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Fills the static fields from prefs. Until this runs, every count reads as zero.
	/// </summary>
	public static void Load()
	{
		// A missing, tampered or damaged entry leaves nothing owned.
		try
		{
			// The default has five zero parts, so a missing entry parses like a fresh save. Fewer
			// than five parts makes an index throw into the catch, which zeroes all five counts,
			// including those already parsed.
			string[] parts = SecurePrefs.GetString(prefsKey, "0.0.0.0.0").Split('.');
			turboLevel = int.Parse(parts[0]);
			magnetLevel = int.Parse(parts[1]);
			extraTimeLevel = int.Parse(parts[2]);
			doubleCoinsLevel = int.Parse(parts[3]);
			extraLives = int.Parse(parts[4]);
		}
		catch (System.Exception)
		{
			turboLevel = 0;
			magnetLevel = 0;
			extraTimeLevel = 0;
			doubleCoinsLevel = 0;
			extraLives = 0;
		}
	}
}
