using UnityEngine;

public static class CreationHelper
{
	/// <summary>
	/// Instantiates the prefab under parent at the given local position.
	/// </summary>
	public static GameObject SpawnLocal(GameObject prefab, Transform parent, Vector3 localPos)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = localPos;
		return go;
	}

	public static T SpawnLocal<T>(Object prefab, Transform parent, Vector3 localPos) where T : Component
	{
		return SpawnLocal(prefab as GameObject, parent, localPos).GetComponent<T>();
	}

	/// <summary>
	/// A new object holding only the script, kept under the persistent anchor so it survives scene
	/// loads.
	/// </summary>
	public static T SpawnScriptInstance<T>() where T : Component
	{
		return SpawnScriptInstance<T>(PersistentAnchor.Get());
	}

	public static T SpawnScriptInstance<T>(Transform parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}
}
