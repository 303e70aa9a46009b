public static class GameHelper
{
	/// <summary>
	/// A run's points: one per metre and ten per coin.
	/// </summary>
	public static int CalcPoints(int coins, int distance)
	{
		return distance + coins * 10;
	}
}
