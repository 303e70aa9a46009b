/// <summary>
/// Floors before the cast: -1.5 gives -2, where a plain cast would give -1.
/// </summary>
public static class FloatExtensions
{
	public static int ToFloorInt(this float f)
	{
		return (int)System.Math.Floor(f);
	}
}
