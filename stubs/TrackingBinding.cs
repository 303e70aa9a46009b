// Stand-in for the install-tracking plug-in binding: sends nothing.
public static class TrackingBinding
{
	public static void SendTracks ()
	{
	}
}
