/*
 * End-to-end run tests that start the game through Play in a folder of saved state and send it
 * text commands. The commands are "frames", "show", "swipe", "press", "back" and "tilt". The
 * printed screen is read back with regular expressions. Started prepares a registered player past
 * the tutorial and the comic, then presses play. Drive acts as an autopilot, stepping two frames
 * at a time and dodging what the screen lists ahead until a condition or a crash prompt appears.
 * InScene tests reach into the live objects instead, where the screen does not show what they
 * check.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RunJobTests
{
	/// <summary>
	/// Runs the road as a player would by what show's "road ahead" lists: jumps gaps and barriers, slides
	/// under bars, steps aside from cars and (when turn) takes each final turn; until seen or a crash.
	/// </summary>
	static string Drive(Play play, Func<string, bool> seen, bool turn = true, int maxFrames = 2400)
	{
		// The screen is read every second frame. The condition is checked before moving, and any
		// BailoutPrompt (a crash) also ends the drive.
		for (int frames = 0; frames < maxFrames; frames += 2)
		{
			string said = play.Do("frames 2\nshow");
			if (seen(said) || said.Contains("BailoutPrompt"))
			{
				return said;
			}
			// Only the runner's own line is parsed: the lane and the list of items ahead, each
			// given as " name at z".
			Match ahead = Regex.Match(said, "runner in lane (\\w+);(.*)");
			string lane = ahead.Groups[1].Value, move = null;
			if (turn && said.Contains("no way on)"))
			{
				// When the screen reports a turn with no way on, the turn is taken on the side
				// named after "ahead (". Any other wording turns right.
				move = said.Contains("ahead (left") ? "left" : "right";
			}
			foreach (Match item in Regex.Matches(ahead.Groups[2].Value, " ([^,]+) at (\\d+)"))
			{
				string what = item.Groups[1].Value;
				int z = int.Parse(item.Groups[2].Value);
				// Only items 5 to 16 ahead, not coins, and either across all lanes or in the
				// runner's lane count. A later item in the list overrides an earlier move. For
				// example, in lane middle with "Car ... middle at 9", the runner steps left. An
				// item starting with S is slid under, and anything else is jumped.
				if (z >= 5 && z <= 16 && !what.Contains("coin") && (what.EndsWith("all lanes)") || what.EndsWith(lane)))
				{
					move = what.StartsWith("Car") ? (lane == "left" ? "right" : "left") : what.StartsWith("S") ? "down" : "up";
				}
			}
			if (move != null)
			{
				play.Do("swipe " + move);
			}
		}
		throw new Exception("not seen in " + maxFrames + " frames:\n" + play.Show());
	}

	static int Number(string screen, string pattern)
	{
		// Non-digits are stripped from the captured text, so spaced numbers such as "1 000" parse.
		// When the pattern does not match, the empty text makes int.Parse throw.
		return int.Parse(Regex.Replace(Regex.Match(screen, pattern).Groups[1].Value, "\\D", ""));
	}

	static int Distance(string screen)
	{
		return Number(screen, "\\| distance (\\d+)");
	}

	/// <summary>
	/// A registered player past the tutorial and the comic, with what set adds, in a run's countdown.
	/// </summary>
	static Play Started(string folder, int seed, Action set = null)
	{
		// The progress is written to the folder before the game starts. Setting experience or
		// coins here is what the started game will load.
		Play.Saved(folder, () =>
		{
			PlayerInfo.Load();
			PlayerInfo.tutorialCompleted = true;
			PlayerInfo.comicShown = true;
			if (set != null)
			{
				set();
			}
			PlayerInfo.Save();
		});
		Play play = Play.Registered(folder, seed: seed);
		play.Do("press UI PlayAction");
		return play;
	}

	[Fact]
	public void ARunCountsDownMovesTurnsOntoTheNextStreetAndItsCoinsBringALevel()
	{
		Play.InFolder(folder =>
		{
			using (Play play = Started(folder, 1, () => PlayerInfo.experience = 99))
			{
				// Twenty frames into a run, the countdown is still showing and distance has not
				// moved.
				string counting = play.Do("frames 20\nshow");
				Assert.Contains("Countdown", counting);
				Assert.Equal(0, Distance(counting));
				// Experience starts at 99, so the first coin of the run also raises the level to
				// 2.
				string coin = Drive(play, s => Number(s, "run coins (\\d+)") > 0);
				Assert.Contains("run coins 1 ", coin);
				Assert.Contains("event: level 2", coin);
				Assert.Contains("Level=\"2\"", coin);
				// Treats the road as clear when the countdown is over and every listed item is
				// more than 40 ahead. Lane swipes and free jumps or slides then cannot hit
				// anything.
				Func<string, bool> clear = s => !s.Contains("Countdown") && Regex.Matches(s, " at (\\d+)").All(m => int.Parse(m.Groups[1].Value) > 40);
				Drive(play, clear);
				Assert.Contains("runner in lane right", play.Do("swipe right\nframes 3\nshow"));
				Assert.Contains("runner in lane middle", play.Do("swipe left\nframes 3\nshow"));
				foreach (string way in new[] { "up", "down" })
				{
					Drive(play, clear);
					// Twenty frames lets the jump or slide finish, so it is counted in the saved
					// stats checked at the end.
					play.Do("swipe " + way + "\nframes 20");
				}
				// Play.Output accumulates, so two turn notices there mean the autopilot took the
				// first turn and reached the next street's turn without crashing.
				string next = Drive(play, s => Regex.Matches(play.Output, "no way on\\)").Count == 2);
				Assert.DoesNotContain("BailoutPrompt", next);
				Assert.Equal(Number(next, "Coins=\"(\\d+)\""), Number(next, "run coins (\\d+)"));
				play.Until(s => s.Contains("BailoutPrompt"));
				play.Do("press BailoutPrompt EndRunAction");
			}
			int jumps = 0, slides = 0;
			Play.Saved(folder, () =>
			{
				Stats.Load();
				jumps = Stats.OverallJumps;
				slides = Stats.OverallSlides;
			});
			Assert.True(jumps > 0 && slides > 0);
		});
	}

	/// <summary>
	/// In this process, as the start builds it, since the runner's clips are not printed.
	/// </summary>
	[Fact]
	public void ATurnJustAfterAJumpRunsOnUntilItsFinishClipHasPlayed()
	{
		// InScene runs the game in this process, so the runner object can be driven and queried
		// directly.
		Play.InFolder(folder => Play.InScene(folder, (scene, loop) =>
		{
			Cap cap = scene.control.cap;
			cap.Run();
			Assert.True(cap.Jump());
			loop.Execute("frames 3");
			cap.Turn(Direction.Left);
			loop.Execute("frames 20");
			// A turn started three frames after a jump is still in progress after 20 frames. It
			// only ends once FinishTurn has let its clip play out.
			Assert.True(cap.IsTurning());
			cap.FinishTurn();
			loop.Execute("frames 60");
			Assert.False(cap.IsTurning());
		}));
	}

	[Fact]
	public void BeatingTheRecordShowsTheBannerAndAnAchievementShowsItsPopup()
	{
		Play.InFolder(folder =>
		{
			using (Play play = Started(folder, 2, () =>
			{
				Stats.Load();
				// The stored record distance is 20, so passing it early brings up the banner. The
				// banner's value must lie above 20 and at most the current distance.
				Stats.SetStatValue((int)Stats.Stat.RecordDistance, 20);
				// Overall coins are preset so that coins picked up in this run can unlock a
				// collecting achievement.
				Stats.SetStatValue((int)Stats.Stat.OverallCoins, 495);
			}))
			{
				string record = Drive(play, s => s.Contains("RecordPopup"));
				Assert.InRange(Number(record, "Record=\"(\\d+)\""), 21, Distance(record));
				string achiev = Drive(play, s => s.Contains("event: achievement"));
				Assert.Contains("event: achievement Zbieracz gwiazdek I", achiev);
				Assert.Contains("AchievPopup: Message=\"Zbieracz gwiazdek I\"", achiev);
			}
		});
	}

	[Fact]
	public void CrashesContinueForDoublingLivesThenEndTheRunWhoseResultIsAddedAndSent()
	{
		Play.InFolder(folder =>
		{
			using (Play play = Started(folder, 3, () =>
			{
				PlayerInfo.Coins = 100;
				Powerups.Load();
				// Four lives and continue costs of 1, then 2, then 4. After two continues 4−1−2 =
				// 1 life remains, which cannot pay 4, so the third prompt offers no continue.
				Powerups.ExtraLives = 4;
			}))
			{
				foreach (string cost in new[] { "1", "2" })
				{
					string crash = play.Until(s => s.Contains("BailoutPrompt"));
					Assert.Contains("Cost=\"" + cost + "\"", crash);
					play.Do("press BailoutPrompt ContinueAction");
				}
				string last = play.Until(s => s.Contains("BailoutPrompt"));
				Assert.Contains("Cost=\"4\"", last);
				Assert.Contains("lives 1", last);
				Assert.DoesNotContain("ContinueAction", last);
				string over = play.Do("press BailoutPrompt EndRunAction\nframes 30\nshow");
				int coins = Number(over, "Coins=\"(\\d+)\""), distance = Number(over, "Distance=\"(\\d+)m\"");
				// Points are distance plus 10 per coin. The player's coins are the preset 100 plus
				// those from the run.
				Assert.Equal(distance + 10 * coins, Number(over, "Points=\"([\\d\\s]+)\""));
				Assert.Equal(100 + coins, Number(over, "  coins (\\d+)"));

				string again = play.Do("press UI RetryAction\nframes 10\nshow");
				Assert.Contains("Countdown", again);
				Assert.DoesNotContain("BailoutPrompt", again);
				Assert.Equal(0, Distance(again));
				JsonElement run = default(JsonElement);
				// The last entry in the fake server's saved runs for the account must match the
				// run just ended.
				foreach (JsonProperty sent in JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "game-server.json"))).RootElement.GetProperty("accounts")[0].GetProperty("runs").EnumerateObject())
				{
					run = sent.Value;
				}
				Assert.Equal(distance, run.GetProperty("distance").GetInt32());
				Assert.Equal(coins, run.GetProperty("coins").GetInt32());

				// A new run starts the cost at 1 again, so the single life left can pay and
				// Continue is offered. Ending the run without using it keeps "lives 1".
				Assert.Contains("ContinueAction", play.Until(s => s.Contains("BailoutPrompt")));
				Assert.Contains("GameOverPane", play.Do("press BailoutPrompt EndRunAction\nframes 30\nshow"));
				string menu = play.Do("press UI BackToMainAction\nframes 10\nshow");
				Assert.Contains("MainMenu", menu);
				Assert.Contains("lives 1", menu);
			}
			string queued = null;
			Play.Saved(folder, () => queued = SecurePrefs.GetString("SavedRunIDs"));
			// An empty queue of saved run IDs means every finished run reached the server.
			Assert.Equal("", queued);
		});
	}

	[Fact]
	public void ContinueAfterAMissedFinalTurnGoesOnToTheNextStreet()
	{
		Play.InFolder(folder =>
		{
			using (Play play = Started(folder, 1, () =>
			{
				Powerups.Load();
				Powerups.ExtraLives = 1;
			}))
			{
				// The autopilot dodges obstacles but never turns, and the condition never holds.
				// The drive ends only at the crash prompt. The output must show a missed turn and
				// no collision or fall.
				string missed = Drive(play, s => false, false);
				Assert.Contains("no way on)", play.Output);
				Assert.DoesNotMatch("ran into|fell at", play.Output);
				Assert.Contains("ContinueAction", missed);
				int distance = Distance(missed);
				string after = play.Do("press BailoutPrompt ContinueAction\nframes 30\nshow");
				Assert.DoesNotContain("error:", after);
				// After continuing, the runner line must again list something ahead, so a road was
				// laid past the missed turn.
				Assert.Matches("runner in lane \\w+; \\w", after);
				string on = Drive(play, s => s.Contains("event: turn ahead"));
				Assert.DoesNotContain("BailoutPrompt", on);
				Assert.True(Distance(on) > distance + 20);
			}
		});
	}

	[Fact]
	public void PauseBackAndTheAppInTheBackgroundStopTheRunUntilItResumes()
	{
		Play.InFolder(folder =>
		{
			using (Play play = Started(folder, 1))
			{
				// Each pair is a way to pause and a way to resume: the buttons, back twice, or the
				// app going to the background and returning. After returning, the pause pane still
				// needs its Resume button.
				foreach (string[] way in new[] { new[] { "press UI PauseAction", "press UI ResumeAction" }, new[] { "back", "back" }, new[] { "pause", "resume\npress UI ResumeAction" } })
				{
					int before = Distance(Drive(play, s => Distance(s) > 2 && !s.Contains("Countdown")));
					// Sixty paused frames must leave the distance where it was.
					string paused = play.Do(way[0] + "\nframes 60\nshow");
					Assert.Contains("PausePane", paused);
					Assert.Equal(before, Distance(paused));
					play.Do(way[1]);
					Assert.True(Distance(Drive(play, s => Distance(s) > before + 3)) > before + 3);
				}
			}
		});
	}

	[Fact]
	public void TheTutorialAwaitsItsSwipesGivesTheChosenGyroSteeringBackWhenDoneAndIsNotShownAgain()
	{
		Play.InFolder(folder =>
		{
			using (Play play = Play.Registered(folder, seed: 1))
			{
				// This player has not done the tutorial. Gyro steering is switched on in the
				// settings before playing.
				play.Do("press Comic CloseAction\npress UI ShowSettingsAction\npress SteeringToggle OnTouchUp\npress UI HideSettingsAction\npress UI PlayAction");
				Func<string, bool> arrow = s => s.Contains("TutorialArrow") && !s.Contains("Countdown");
				string first = play.Until(arrow);
				// A swipe other than the one the arrow asks for is ignored. The runner stays in
				// the middle lane and the run stays frozen.
				string wrong = play.Do("swipe left\nframes 30\nshow");
				Assert.True(arrow(wrong));
				Assert.Contains("runner in lane middle", wrong);
				Assert.Equal(Distance(first), Distance(wrong));
				Assert.Contains("runner in lane right", play.Do("swipe right\nframes 6\nshow"));
				foreach (string way in new[] { "left", "up", "down", "left" })
				{
					play.Until(arrow, 900, 2);
					// Up to five swipes are tried per step, because a swipe can land before the
					// tutorial accepts it.
					for (int i = 0; i < 5 && arrow(play.Show()); i++)
					{
						play.Do("swipe " + way);
					}
					Assert.False(arrow(play.Show()));
				}
				// Once the tutorial ends, tilting steers again, so the gyro choice made before it
				// was restored.
				Assert.Contains("runner in lane right", play.Do("tilt 1\nframes 10\nshow"));
				Assert.Contains("runner in lane left", play.Do("tilt -1\nframes 20\nshow"));
			}
			// The next start must remember the finished tutorial and run past distance 10 with no
			// arrow.
			using (Play next = new Play(folder, 1))
			{
				next.Do("press UI PlayAction");
				string run = Drive(next, s => Distance(s) > 10 || s.Contains("TutorialArrow"));
				Assert.DoesNotContain("TutorialArrow", run);
				Assert.True(Distance(run) > 10);
			}
		});
	}
}
