public static class PowerupClass
{
	/// <summary>
	/// Indices of the per-run power-up counts; Max is the count.
	/// </summary>
	public enum Power
	{
		Revive,
		Rocket,
		Magnet,
		DoubleCoins,
		Max
	}
}
