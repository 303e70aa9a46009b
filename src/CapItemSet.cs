using UnityEngine;

/// <summary>
/// One outfit of the shop, set up in the inspector; its id is its index in CapItemManager.itemSets.
/// </summary>
[System.Serializable]
public class CapItemSet
{
	public enum ID
	{
		None = 0,
		Cowboy,
		Pirate,
		Viking,
		Astronaut
	}

	public ID id;
	public string setName;
	public int price;
	public GameObject headItem;
	public Texture2D bootsTexture;
}
