using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// One start of the game as a player runs it: the example program with its prefs and server files in
/// a folder of the test's own, fed typed commands one batch at a time.
/// </summary>
public sealed class Play : IDisposable
{
	const string Marker = "frames 0";

	readonly Process game;
	readonly StringBuilder all = new StringBuilder();

	/// <summary>
	/// A seed other than 0 makes the town and its items the same at each start.
	/// </summary>
	public Play(string folder, int seed = 0)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
			WorkingDirectory = folder
		};
		info.Environment["PLAYERPREFS_PATH"] = Path.Combine(folder, "game.prefs");
		info.Environment["GAME_SERVER_DATA"] = Path.Combine(folder, "game-server.json");
		info.Environment.Remove("GAME_SERVER_URL");
		if (seed != 0)
		{
			info.Environment["RANDOM_SEED"] = seed.ToString();
		}
		game = Process.Start(info);
		Do("");
	}

	/// <summary>
	/// All the start printed so far.
	/// </summary>
	public string Output
	{
		get { return all.ToString(); }
	}

	/// <summary>
	/// Types the commands (one a line) and returns what the game printed for them.
	/// </summary>
	public string Do(string commands)
	{
		game.StandardInput.Write(commands + "\n" + Marker + "\n");
		game.StandardInput.Flush();
		StringBuilder said = new StringBuilder();
		string line;
		while ((line = game.StandardOutput.ReadLine()) != null && !line.StartsWith(Marker + ":"))
		{
			said.AppendLine(line);
		}
		all.Append(said);
		return said.ToString();
	}

	/// <summary>
	/// The last screen that show prints.
	/// </summary>
	public string Show()
	{
		return Do("show");
	}

	/// <summary>
	/// Runs frames, a few at a time, until the screen shows what is looked for; returns that screen.
	/// </summary>
	public string Until(Func<string, bool> seen, int maxFrames = 3000, int step = 5)
	{
		for (int frames = 0; frames < maxFrames; frames += step)
		{
			string screen = Do("frames " + step + "\nshow");
			if (seen(screen))
			{
				return screen;
			}
		}
		throw new Exception("not seen in " + maxFrames + " frames:\n" + Do("show"));
	}

	/// <summary>
	/// A new player's start: a nick registered, the main menu up.
	/// </summary>
	public static Play Registered(string folder, string nick = "Tester", int seed = 0)
	{
		Play play = new Play(folder, seed);
		play.Do("press NickChooser OnTouchUp\ntype " + nick + "\npress RegisterPane AcceptNickAction\nframes 10");
		Assert.Contains("event: registered", play.Output);
		return play;
	}

	/// <summary>
	/// Ends the start (end of input) and returns all it printed.
	/// </summary>
	public string End()
	{
		if (!game.HasExited)
		{
			game.StandardInput.Close();
			all.Append(game.StandardOutput.ReadToEnd());
			Assert.True(game.WaitForExit(60000));
		}
		return Output;
	}

	public void Dispose()
	{
		End();
		game.Dispose();
	}

	/// <summary>
	/// A folder for one test's prefs and server files.
	/// </summary>
	public static string Folder()
	{
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"))).FullName;
	}

	/// <summary>
	/// Runs a test in a folder of its own (Folder) and deletes the folder after.
	/// </summary>
	public static void InFolder(Action<string> test)
	{
		string folder = Folder();
		try
		{
			test(folder);
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	/// <summary>
	/// The start's scene built and run in this process with the folder's prefs, so that what is not
	/// printed can be looked at; torn down after.
	/// </summary>
	public static void InScene(string folder, Action<Example.Scene, Example.CommandLoop> test)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(folder, "game.prefs"));
		Host.Clear();
		UnityEngine.Random.seed = 1;
		Example.Scene scene = Example.SceneBuilder.Build();
		try
		{
			using (Example.CommandLoop loop = new Example.CommandLoop(scene, TextWriter.Null))
			{
				test(scene, loop);
			}
		}
		finally
		{
			foreach (GameObject screen in UnityEngine.Object.FindObjectsOfType<GameObject>())
			{
				UnityEngine.Object.Destroy(screen);
			}
			Host.Frame(0.1f);
			Host.Clear();
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
		}
	}

	/// <summary>
	/// Saved state set before a start, through the game's own classes (as an earlier start would leave it).
	/// </summary>
	public static void Saved(string folder, Action set)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(folder, "game.prefs"));
		try
		{
			Host.Clear();
			set();
			PlayerPrefs.Save();
		}
		finally
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
			Host.Clear();
		}
	}
}
