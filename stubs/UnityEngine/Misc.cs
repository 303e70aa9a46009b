// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application (OpenURL fetches the game server's pages as a browser would), SystemInfo and their enums (device facts set by the host).
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool quitRequested;

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
			// The game server's pages are fetched as the device's browser would; other addresses are only printed.
			string target = WWW.ServerAddress(url);
			if (target != null)
			{
				try
				{
					WWW.client.GetAsync(target).GetAwaiter().GetResult().Dispose();
				}
				catch (Exception e)
				{
					Console.WriteLine("OpenURL failed: " + e.GetBaseException().Message);
				}
			}
		}

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			quitRequested = true;
		}
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope = true;
		public static bool supportsAccelerometer = true;
		public static bool supportsShadows = true;
	}
}
