/*
 * Lets the player page through the manager's item sets in the shop: it shows each set's name, has
 * the manager build that set's items, and offers a use or buy button depending on ownership.
 * currentItem indexes manager.itemSets and wraps at both ends. SwitchLeft and SwitchRight move
 * currentItem and then call ShowCurrentItem, which redraws everything. ClickedAction either equips
 * an owned set or spends the price to unlock it, reading and writing PlayerInfo. Toggle opens and
 * closes the shop and, on close, calls the manager's shop-exit setup.
 */
using UnityEngine;

public class ItemSetPane : MonoBehaviour 
{
	public TextMesh[] nameDisplay;

    public TextMesh[] priceDisplay;
	public GameObject button;
	public GameObject buyButton;
	public GameObject useButton;

    public GameObject capDisplayComps;
    public CapShadow capShadow;
	public Material nameUnderlayMat;

    public CapItemManager manager;

	/// <summary>
	/// Index into manager.itemSets. Awake starts it at PlayerInfo.UsedItemSet, so the first showing
	/// is the equipped set.
	/// </summary>
	int currentItem;
	/// <summary>
	/// Cached once in Awake and used only for wrapping, so sets added to the manager later are not
	/// reachable.
	/// </summary>
	int itemCount;
	CapItemSet currentSet;

	/// <summary>
	/// Tells which of the two name TextMeshes (0 or 1) is showing. Each redraw writes the hidden
	/// one and swaps, so nameDisplay needs at least two entries. currentPriceDisplayNum works the
	/// same way for priceDisplay.
	/// </summary>
	int currentNameDisplayNum;
    int currentPriceDisplayNum;

	void Awake()
	{
		itemCount = manager.Count();
		currentItem = (int)PlayerInfo.UsedItemSet;
	}

	void OnEnable()
	{
		ShowCurrentItem();
	}

	void SwitchLeft()
	{
		// Wraps to the last set: with itemCount 4, stepping left from 0 gives 3.
		currentItem--;
		if (currentItem < 0)
		{
			currentItem = itemCount - 1;
		}
		ShowCurrentItem();
	}

	void SwitchRight()
	{
		currentItem++;
		if (currentItem >= itemCount)
		{
			currentItem = 0;
		}
		ShowCurrentItem();
	}

	void ShowCurrentItem()
	{
		currentSet = manager.itemSets[currentItem];

		if (currentNameDisplayNum == 0)
		{
			nameDisplay[0].gameObject.SetActive(false);
			nameDisplay[1].text = currentSet.setName;
			nameDisplay[1].gameObject.SetActive(true);
			currentNameDisplayNum = 1;
		}
		else
		{
			nameDisplay[1].gameObject.SetActive(false);
			nameDisplay[0].text = currentSet.setName;
			nameDisplay[0].gameObject.SetActive(true);
			currentNameDisplayNum = 0;
		}

        manager.CreateItems(currentSet.id);

        // There are three states. The equipped set hides the button and tints the underlay green.
        // Set 0, or a set whose unlockedOutfits[currentItem - 1] is true, gets the use button. Any
        // other set shows its price and the buy button.
        if (currentItem == (int)PlayerInfo.UsedItemSet)
		{
			SetForUsed();
		}
		else if (currentItem == 0 || PlayerInfo.unlockedOutfits[currentItem - 1])
		{
			SetButtonForUse();
		}
		else
		{
            if (currentPriceDisplayNum == 0)
            {
                priceDisplay[0].gameObject.SetActive(false);
                priceDisplay[1].text = currentSet.price.ToString();
                priceDisplay[1].gameObject.SetActive(true);
                currentPriceDisplayNum = 1;
            }
            else
            {
                priceDisplay[1].gameObject.SetActive(false);
                priceDisplay[0].text = currentSet.price.ToString();
                priceDisplay[0].gameObject.SetActive(true);
                currentPriceDisplayNum = 0;
            }
			
			SetButtonForBuy();
		}
	}

    /// <summary>
    /// Does nothing on the equipped set. A purchase only unlocks the set and switches to the use
    /// button, so a second click is needed to equip it. If TryToSpend refuses, nothing changes.
    /// </summary>
    public void ClickedAction()
    {
        if (currentItem != (int)PlayerInfo.UsedItemSet)
        {
            if (currentItem == 0 || PlayerInfo.unlockedOutfits[currentItem - 1])
            {
                PlayerInfo.UsedItemSet = currentSet.id;
                SetForUsed();
            }
            else
            {
                if (PlayerInfo.TryToSpend(currentSet.price))
                {
                    PlayerInfo.UnlockOutfit(currentItem - 1);
					ShopHistory.ItemPurchased(ShopHistory.ItemID.Outfit, currentItem);
                    SetButtonForUse();
                }
            }
        }
    }

    void SetButtonForUse()
    {
        button.SetActive(true);
        useButton.SetActive(true);
        buyButton.SetActive(false);
        nameUnderlayMat.color = Color.white;
    }

    void SetButtonForBuy()
    {
        button.SetActive(true);
        useButton.SetActive(false);
        buyButton.SetActive(true);
        nameUnderlayMat.color = Color.white;
    }

    void SetForUsed()
    {
        button.SetActive(false);
        nameUnderlayMat.color = Color.green;
    }

	/// <summary>
	/// Closing resets the shadow, the manager's cap and its default items, and sets currentItem to
	/// 0. Opening turns the shadow on and prepares the cap. OnEnable redraws the current set
	/// whenever the object becomes active.
	/// </summary>
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
        capDisplayComps.SetActive(enable);
		if (!enable)
		{
	        capShadow.Reset();
            manager.ResetCapOnShopExit();
            manager.CreateItems();
            currentItem = 0;
        }
		else
		{
	        capShadow.Toggle(true);
            manager.SetupCapOnShopEnter();
        }
	}
}
