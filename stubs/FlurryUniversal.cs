// Stand-in for the Flurry analytics plug-in façade: prints the events instead of sending them.
using System;

public static class FlurryUniversal
{
	public static void Init ()
	{
	}

	public static void LogEvent (string name)
	{
		Console.WriteLine("Flurry event " + name);
	}
}
