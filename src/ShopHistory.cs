/*
 * Reports shop state to the server once a purchase session ends. ItemPurchased only raises
 * hasBoughtAnything. PurchasingFinished then calls TrySending, which posts a snapshot of current
 * item counts, upgrade levels and outfit flags, plus the stars spent since the last accepted
 * report. An accepted reply zeroes StarsSpent and clears the flag. While the flag stays set,
 * offline or busy attempts retry every 30 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopHistory : MonoBehaviour
{
	/// <summary>
	/// These numeric values are the keys sent to the server; outfits use 100 plus a one-based
	/// index.
	/// </summary>
	public enum ItemID
	{
		ExtraLife = 1,
		LevelUp,
		UpgradeMagnet = 11,
		UpgradeTurbo,
		UpgradeExtraTime,
		UpgradeDoubleCoins,
		Outfit = 100
	}

	private const string savedShopStatusPrefsName = "SavedShopItems";

	private static ShopHistory instance;

	private static bool created = false;

	private static int starsSpent;

	public static bool hasBoughtAnything;

	private bool waitingForResponse;

	/// <summary>
	/// Each set writes straight to PlayerPrefs. Load restores the value and must be called
	/// separately, since Create does not call it.
	/// </summary>
	public static int StarsSpent
	{
		get
		{
			return starsSpent;
		}
		set
		{
			starsSpent = value;
			Save();
		}
	}

	public static void Create()
	{
		if (!created)
		{
			CreationHelper.SpawnScriptInstance<ShopHistory>().Init();
			created = true;
		}
	}

	private void Init()
	{
		instance = this;
	}

	private void Start()
	{
	}

	/// <summary>
	/// The id and count are not used; the upload reads totals from Powerups and PlayerInfo instead.
	/// </summary>
	public static void ItemPurchased(ItemID id, int num)
	{
		hasBoughtAnything = true;
	}

	public static void PurchasingFinished()
	{
		instance.FinalizePurchases();
	}

	private void FinalizePurchases()
	{
		TrySending();
	}

	private string PackBuysForSending()
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("user_id", User.ID);
		request.Add("installation_id", User.InstallID);
		Dictionary<string, object> shopItems = new Dictionary<string, object>();
		shopItems.Add(((int)ItemID.ExtraLife).ToString(), Powerups.ExtraLives);
		shopItems.Add(((int)ItemID.LevelUp).ToString(), PlayerInfo.Level);
		shopItems.Add(((int)ItemID.UpgradeMagnet).ToString(), Powerups.MagnetLevel);
		shopItems.Add(((int)ItemID.UpgradeTurbo).ToString(), Powerups.TurboLevel);
		shopItems.Add(((int)ItemID.UpgradeExtraTime).ToString(), Powerups.ExtraTimeLevel);
		shopItems.Add(((int)ItemID.UpgradeDoubleCoins).ToString(), Powerups.DoubleCoinsLevel);
		for (int i = 0; i < PlayerInfo.unlockedOutfits.Length; i++)
		{
			// Outfit i goes under key 101 + i as 1 or 0. For example, unlockedOutfits {true,
			// false} adds "101":1 and "102":0.
			shopItems.Add(((int)ItemID.Outfit + i + 1).ToString(), PlayerInfo.unlockedOutfits[i].ToBit());
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("shop_items", shopItems);
		data.Add("stars_spent", StarsSpent);
		request.Add("data", data);
		return MiniJSON.Json.Serialize(request);
	}

	private IEnumerator SendBuys()
	{
		waitingForResponse = true;
		string packedBuys = PackBuysForSending();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedBuys);
		sendForm.AddField("hash", Hasher.HashWWW(packedBuys));
		WWW www = new WWW("https://game-server.example/api.php/shop", sendForm);
		this.Reinvoke(Timeout, 10f);
		yield return www;
		if (www.error == null && !string.IsNullOrEmpty(www.text))
		{
			this.CancelInvoke(Timeout);
			ParseResponse(www.text);
		}
		waitingForResponse = false;
		yield return null;
	}

	private void ParseResponse(string response)
	{
		try
		{
			// Parse throws on a bad hash, a bad body or status 0, so the counters below reset only
			// after an accepted reply.
			ResponseParser.Parse(response);
			StarsSpent = 0;
			hasBoughtAnything = false;
		}
		catch (System.Exception)
		{
		}
	}

	private void Timeout()
	{
		// hasBoughtAnything stays set, so the next TrySending call sends the same snapshot again.
		this.StopCoroutine(SendBuys);
		waitingForResponse = false;
	}

	private void TrySending()
	{
		if (User.IsRegistered() && hasBoughtAnything)
		{
			if (Device.IsConnected() && !waitingForResponse)
			{
				this.StartCoroutine(SendBuys);
				this.CancelInvoke(TrySending);
			}
			else
			{
				this.Reinvoke(TrySending, 30f);
			}
		}
	}

	public static void Load()
	{
		starsSpent = PlayerPrefs.GetInt(savedShopStatusPrefsName, 0);
	}

	public static void Save()
	{
		PlayerPrefs.SetInt(savedShopStatusPrefsName, starsSpent);
	}

	public static void Reset()
	{
		// Requires Create to have run, since instance is read without a check.
		instance.StopAllCoroutines();
		instance.CancelInvoke();
	}
}
