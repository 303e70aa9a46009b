public static class PersistentAnchor
{
	private static UnityEngine.Transform anchor;
	private static bool created = false;

	public static UnityEngine.Transform Get()
	{
		if (!created)
		{
			Create();
		}
		return anchor;
	}

	/// <summary>
	/// Safe to call repeatedly; only the first call builds the anchor object.
	/// </summary>
	public static void Create()
	{
		if (!created)
		{
			anchor = new UnityEngine.GameObject("PersistentAnchor").transform;
			UnityEngine.Object.DontDestroyOnLoad(anchor);
			created = true;
		}
	}
}
