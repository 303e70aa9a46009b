using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Runs the start as a player does: the example program with typed commands on its input and its
	/// own prefs file; returns what it printed.
	/// </summary>
	static string Start(string prefs, string commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
			WorkingDirectory = Path.GetDirectoryName(prefs)
		};
		info.Environment["PLAYERPREFS_PATH"] = prefs;
		using (Process game = Process.Start(info))
		{
			game.StandardInput.Write(commands);
			game.StandardInput.Close();
			string output = game.StandardOutput.ReadToEnd();
			Assert.True(game.WaitForExit(60000));
			return output;
		}
	}

	/// <summary>
	/// The screen blocks that `show` printed, in order.
	/// </summary>
	static string[] Screens(string output)
	{
		return output.Split("screen at ", StringSplitOptions.None)[1..];
	}

	[Fact]
	public void NewPlayerRegistersANickAndTheNextStartOpensTheMainMenuWhereBackWorks()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N") + ".prefs");
		try
		{
			string first = Start(prefs, "show\npress NickChooser OnTouchUp\ntype Tester\npress RegisterPane AcceptNickAction\nframes 10\nquit\n");
			Assert.Contains("\n  RegisterPane", Screens(first)[0]);
			Assert.Contains("event: registered as user", first);

			string[] second = Screens(Start(prefs, "show\npress UI ShowShopAction\nback\nshow\nback\nshow\nquit\n"));
			Assert.Contains("\n  MainMenu", second[0]);
			Assert.DoesNotContain("RegisterPane", second[0]);
			Assert.DoesNotContain("ClosePopup", second[0]);
			Assert.Contains("UI PlayAction", second[1]);
			Assert.Contains("\n  ClosePopup", second[2]);
		}
		finally
		{
			File.Delete(prefs);
		}
	}
}
