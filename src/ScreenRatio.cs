/// <summary>
/// Screen aspect classes; RatioUnset means not computed yet.
/// </summary>
public enum ScreenRatio
{
	RatioUnset,
	Ratio43,
	Ratio32,
	Ratio1610,
	Ratio169
}
