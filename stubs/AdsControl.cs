// Stand-in for the ad-network plug-in: shows no ads and sells nothing.
public static class AdsControl
{
	public static void Create ()
	{
	}
}
