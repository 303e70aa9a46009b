using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of one or more prefabs and hands them out; an active copy is in use.
/// </summary>
public class Pool : MonoBehaviour
{
	public GameObject[] prefabs;
	private List<PoolItem>[] items;

	public int Size
	{
		get { return prefabs.Length; }
	}

	/// <summary>
	/// Makes copiesEach copies of every prefab; more are made later when all copies are out.
	/// </summary>
	public void Init(int copiesEach = 3)
	{
		items = new List<PoolItem>[prefabs.Length];

		for(int i = 0; i < prefabs.Length; i++)
		{
			items[i] = new List<PoolItem>();

			for(int j = 0; j < copiesEach; j++)
			{
				MakeCopy(i);
			}
		}
	}

	private PoolItem MakeCopy(int index)
	{
		GameObject copy = Instantiate(prefabs[index]) as GameObject;
		copy.transform.parent = transform;

		PoolItem item = copy.GetComponent<PoolItem>();
		item.Init(this);
		copy.SetActive(false);
		items[index].Add(item);

		return item;
	}

	public T GetItem<T>(int index) where T : PoolItem
	{
		PoolItem item = null;

		foreach(PoolItem copy in items[index])
		{
			if(!copy.gameObject.activeSelf)
			{
				item = copy;
				break;
			}
		}

		if(item == null)
		{
			item = MakeCopy(index);
		}

		item.gameObject.SetActive(true);
		item.Reset();

		return (T)item;
	}

	/// <summary>
	/// Looks at the prefab itself, so nothing is taken from the pool.
	/// </summary>
	public T PeekItem<T>(int index) where T : PoolItem
	{
		return prefabs[index].GetComponent<T>();
	}

	public T GetRandomItem<T>() where T : PoolItem
	{
		return GetItem<T>(Random.Range(0, prefabs.Length));
	}
}
