/*
 * Dresses the Cap for an item set id: it clears the current head item, instantiates the matching
 * set's head item onto the Cap, and puts that set's boots texture or the default one on the shared
 * cap material. Entering the shop switches the Cap text to shop mode and rebuilds the items;
 * leaving switches it back.
 */
using UnityEngine;

public class CapItemManager : MonoBehaviour
{
	public Cap cap;
	public CapItemSet[] itemSets;
	CapItemSet currentSet;
	public Material capMaterial;
	public Texture2D defaultShoesTexture;

	public void SetupCapOnShopEnter()
	{
		cap.ToggleShopMode(true);

		CreateItems();
	}

	public void ResetCapOnShopExit()
	{
		cap.ToggleShopMode(false);
	}
	
	public void CreateItems()
	{
		CreateItems(PlayerInfo.UsedItemSet);
	}
	
	public void CreateItems(CapItemSet.ID setID)
	{
		ClearItems();

		// With None, no head item is created and the default shoes texture is used.
		if (setID != CapItemSet.ID.None)
		{
			//let's find the set
			foreach (CapItemSet set in itemSets)
			{
				// The first set with a matching id wins.
				if (set.id == setID)
				{
					currentSet = set;
					break;
				}
			}

            if (currentSet != null)
            {
				if (currentSet.headItem != null)
				{
					GameObject item = Object.Instantiate(currentSet.headItem) as GameObject;
					cap.SetHeadItem(item);
				}
				if (currentSet.bootsTexture != null)
				{
					capMaterial.mainTexture = currentSet.bootsTexture;
				}
				else
				{
					capMaterial.mainTexture = defaultShoesTexture;
				}
			}
		}
		else
		{
			capMaterial.mainTexture = defaultShoesTexture;
		}
	}

	public int Count()
	{
		return itemSets.Length;
	}

	void ClearItems()
	{
		cap.ClearItems();
	}
}
