using System;
using System.IO;

namespace Example
{
	/// <summary>
	/// The start: the game server stand-in, the scene, then the typed commands from standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameServer.Server server = new GameServer.Server();
			string url = server.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
			// Progress is kept in a file, so a second start goes on from the first one.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")))
			{
				Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetFullPath("game.prefs"));
			}
			Console.WriteLine("game server stand-in at " + url + ", prefs in " + Environment.GetEnvironmentVariable("PLAYERPREFS_PATH"));

			Scene scene = SceneBuilder.Build();
			Console.WriteLine("scene built and started; type commands (show, tap, swipe left, press <object> <Action>, frames N, quit)");
			CommandLoop.Run(scene, Console.In, Console.Out);
			server.Stop();
			return 0;
		}
	}
}
