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
			// Progress and the server's state are kept in files, so a second start goes on from the first one.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")))
			{
				Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetFullPath("game.prefs"));
			}
			string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_DATA")))
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(Path.GetDirectoryName(Path.GetFullPath(prefs)), "game-server.json"));
			}
			GameServer.Server server = new GameServer.Server();
			string url = server.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
			Console.WriteLine("game server stand-in at " + url + ", its state in " + Environment.GetEnvironmentVariable("GAME_SERVER_DATA") + ", prefs in " + prefs);

			Scene scene = SceneBuilder.Build();
			Console.WriteLine("scene built and started; type commands (show, tap, swipe left, press <object> <Action>, frames N, quit)");
			CommandLoop.Run(scene, Console.In, Console.Out);
			server.Stop();
			return 0;
		}
	}
}
