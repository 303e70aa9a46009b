/*
 * Lazily creates one root Transform that survives scene loads, for other objects to hang under.
 */
using UnityEngine;

public static class PersistentAnchor
{
	private static Transform anchor;
	private static bool created = false;

	public static Transform Get()
	{
		if (!created)
		{
			Create();
		}
		return anchor;
	}

	public static void Create()
	{
		if (!created)
		{
			anchor = new GameObject("PersistentAnchor").transform;
			// Keeps the anchor alive across scene changes.
			Object.DontDestroyOnLoad(anchor);
			created = true;
		}
	}
}
