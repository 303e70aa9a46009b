using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PowerAndMinigameTests
{
	static readonly string[] Lanes = { "left", "middle", "right" };

	/// <summary>
	/// A registered player past the tutorial (with what set adds to the saved state) in a run.
	/// </summary>
	static Play Start(string folder, int seed, Action set = null)
	{
		using (Play.Registered(folder))
		{
		}
		Play.Saved(folder, () =>
		{
			PlayerInfo.Load();
			PlayerInfo.tutorialCompleted = true;
			PlayerInfo.Save();
			Powerups.Load();
			set?.Invoke();
		});
		Play play = new Play(folder, seed);
		play.Do("press UI PlayAction\nframes 45");
		return play;
	}

	/// <summary>
	/// What the road ahead shows: each thing, its lane (the runner's for what spans all lanes) and
	/// distance.
	/// </summary>
	static (string what, int lane, int z)[] Ahead(string screen, out int me)
	{
		Match road = Regex.Match(screen, "road ahead: runner in lane (\\w+);(.*)");
		int runner = me = Array.IndexOf(Lanes, road.Groups[1].Value);
		return Regex.Matches(road.Groups[2].Value, " ([^,]+?)(?: in lane (\\w+))? at (\\d+)").Select(m => (m.Groups[1].Value, m.Groups[2].Value == "" ? runner : Array.IndexOf(Lanes, m.Groups[2].Value), int.Parse(m.Groups[3].Value))).ToArray();
	}

	/// <summary>
	/// How far the town carried a thing of the road ahead between two screens (less than 40, the
	/// length of a road piece, so that no two like things are taken for one).
	/// </summary>
	static int Moved(string before, string after)
	{
		int me;
		var later = Ahead(after, out me);
		return Ahead(before, out me).SelectMany(a => later.Where(b => b.what == a.what && b.lane == a.lane && a.z > b.z && a.z - b.z < 40).Select(b => a.z - b.z)).First();
	}

	static int RunCoins(string said)
	{
		return int.Parse(Regex.Matches(said, "run coins (\\d+)").Last().Groups[1].Value);
	}

	/// <summary>
	/// Runs frames until what they print shows what is looked for or maxFrames have run, reading the
	/// road ahead: jumps gaps and barriers, slides under bars, leaves a car's lane, takes final turns
	/// (and then keeps its lane a while) and moves to the nearest wanted thing (a frame at a time when
	/// it is near), else to the home lane. Returns what was printed last.
	/// </summary>
	static string Drive(Play play, Func<string, bool> seen, string want, int maxFrames, int home = -1)
	{
		string said = "";
		for (int frames = 0, calm = 0, step = 2; frames < maxFrames; frames += step, calm -= step)
		{
			said += play.Do("frames " + step + "\nshow");
			if (seen(said))
			{
				return said;
			}
			Assert.DoesNotContain("BailoutPrompt", said);
			int me;
			var items = Ahead(said, out me);
			said = "";
			Func<int, int, bool> blocked = (lane, near) => items.Any(i => i.lane == lane && !i.what.Contains("coin") && !i.what.StartsWith("word") && i.z < (i.what.StartsWith("Car") ? 70 : near));
			var turn = items.FirstOrDefault(i => i.what.StartsWith("turn"));
			var goal = items.FirstOrDefault(i => i.z > 2 && i.what.Contains(want));
			bool car = items.Any(i => i.lane == me && i.what.StartsWith("Car"));
			step = items.Any(i => i.z < 12 && i.what.Contains(want)) ? 1 : 2;
			string swipe = null;
			if (turn.what != null && turn.z < 14 && calm <= 0 && !turn.what.EndsWith("straight"))
			{
				swipe = turn.what.Contains("left") ? "left" : "right";
				calm = 24;
			}
			else if (items.Any(i => i.lane == me && i.z < 14 && (i.what.StartsWith("Gap") || i.what == "Barrier")))
			{
				swipe = "up";
			}
			else if (items.Any(i => i.lane == me && i.z < 14 && i.what == "SwingBar"))
			{
				swipe = "down";
			}
			else if (me >= 0 && calm <= 0 && (turn.what == null || turn.z > 35))
			{
				int to = car ? (me != 1 ? 1 : blocked(0, 35) ? 2 : 0) : goal.what != null ? goal.lane : home < 0 ? me : home;
				int next = me + Math.Sign(to - me);
				if (to != me && !blocked(next, 35) && (car || !blocked(me, 30)))
				{
					swipe = to < me ? "left" : "right";
				}
			}
			if (swipe != null)
			{
				said = play.Do("swipe " + swipe);
				frames += 6;
				calm -= 6;
			}
		}
		return said + play.Show();
	}

	/// <summary>
	/// A start with the seed and saved state given, driven to the pick-up of a coin of that type.
	/// </summary>
	static Play PickedUp(string folder, int seed, string coin, Action set = null)
	{
		Play play = Start(folder, seed, set);
		Assert.Contains("picked up a " + coin + " coin", Drive(play, s => s.Contains("picked up a " + coin + " coin"), coin + " coin", 900));
		return play;
	}

	[Fact]
	public void RocketCarriesTheRunnerAtTwiceTheSpeedForFivePlusItsLevelSeconds()
	{
		Play.InFolder(folder =>
		{
			using (Play play = PickedUp(folder, 1, "Rocket", () => Powerups.TurboLevel = 3))
			{
				// The town's way in 10 frames around the rocket's end, 8 s after the pick-up: 4/3 units a
				// frame on foot, twice that on the rocket, so 5 rocket frames there give 20.
				string before = play.Do("frames " + (8 * 30 - 5) + "\nshow");
				Assert.InRange(Moved(before, play.Do("frames 10\nshow")) * 3 / 4.0 - 10, 3, 7);
			}
		});
	}

	[Fact]
	public void MagnetDrawsCoinsFromTheOtherLanesForFivePlusItsLevelSeconds()
	{
		// The same run with the magnet at level 0 and 5, kept in the middle lane: the same coins in
		// the first 5 s after the pick-up, and more in the next 5 s at level 5.
		int[][] coins = new int[2][];
		for (int level = 0; level < 2; level++)
		{
			Play.InFolder(folder =>
			{
				using (Play play = PickedUp(folder, 5, "Magnet", () => Powerups.MagnetLevel = level * 5))
				{
					coins[level] = new int[] { RunCoins(Drive(play, s => false, "Magnet coin", 140, 1)), RunCoins(Drive(play, s => false, "Magnet coin", 150, 1)) };
				}
			});
		}
		Assert.Equal(coins[0][0], coins[1][0]);
		Assert.True(coins[1][1] - coins[1][0] > coins[0][1] - coins[0][0] + 5);
	}

	[Fact]
	public void DoubleCoinsCountEachCoinTwiceForFivePlusItsLevelSeconds()
	{
		Play.InFolder(folder =>
		{
			using (Play play = PickedUp(folder, 12, "DoubleCoins", () => Powerups.DoubleCoinsLevel = 2))
			{
				Drive(play, s => false, "DoubleCoins coin", 360, 1);
				// The run coins from the last count before the pick-up on (a swipe's frames may hold the
				// pick-up): each coin counts 2 in the 7 s after it, and 1 from then on.
				string run = play.Output.Substring(play.Output.LastIndexOf("\nframes", play.Output.IndexOf("picked up a DoubleCoins coin")));
				var counts = Regex.Matches(run, "t=([\\d.]+)s, run coins (\\d+)").Select(m => (t: double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), coins: int.Parse(m.Groups[2].Value))).ToArray();
				var gains = counts.Skip(1).Select((c, i) => (t: c.t - counts[0].t, coins: c.coins - counts[i].coins)).Where(g => g.coins > 0).ToArray();
				Assert.Contains(gains, g => g.t < 7);
				Assert.All(gains.Where(g => g.t < 7), g => Assert.Equal(0, g.coins % 2));
				Assert.Contains(gains, g => g.t > 7.3 && g.coins % 2 == 1);
			}
		});
	}

	[Fact]
	public void LetterCoinsSpellingThePhraseWinItsBonus()
	{
		Play.InFolder(folder =>
		{
			using (Play play = Start(folder, 21))
			{
				Assert.Contains("Bonus=\"+500\"", Drive(play, s => s.Contains("Bonus="), "Letter coin", 4500));
				string phrase = Regex.Match(play.Output, "ToComplete=\"([^\"]+)\"").Groups[1].Value;
				Assert.Equal(phrase.Replace(" ", "").Length, Regex.Matches(play.Output, "picked up a Letter coin").Count);
				Assert.Contains("Completed=\"" + phrase + "\"", play.Do("frames 15\nshow"));
			}
		});
	}

	[Fact]
	public void WordStreetWinsThroughEachWordInTurnAndFailsOnMissedOnes()
	{
		for (int win = 0; win < 2; win++)
		{
			Play.InFolder(folder =>
			{
				using (Play play = PickedUp(folder, 33, "Minigame"))
				{
					// The next turn leads into the street of words; the runner takes each shown word, or
					// keeps to the left lane.
					int coins = RunCoins(Drive(play, s => s.Contains("word \""), "Minigame coin", 300));
					string end = Drive(play, s => s.Contains("Bonus=") || !s.Contains("word \""), win == 1 ? "word" : "Minigame coin", 600, 0);
					string hits = string.Join(" ", Regex.Matches(play.Output, "ran through the word \"(\\S+)\"").Select(m => m.Groups[1].Value));
					if (win == 1)
					{
						Assert.Equal("MIASTO NIGDY NIE ŚPI", hits);
						Assert.Contains("Bonus=\"+200\"", end);
						Assert.Equal(coins + 200, RunCoins(end));
					}
					else
					{
						// The first two words missed (the next two taken out of turn): no bonus, and the town
						// back from the street's 0.7 to full speed.
						Assert.Equal("NIE ŚPI", hits);
						Assert.InRange(Moved(end, play.Do("frames 15\nshow")), 19, 21);
						Assert.DoesNotContain("Bonus=", play.Output);
					}
				}
			});
		}
	}

	[Fact]
	public void OrderMinigameWinsWithEachWordOnItsSlotAndFailsWhenTheClockRunsOut()
	{
		for (int win = 0; win < 2; win++)
		{
			Play.InFolder(folder =>
			{
				using (Play play = PickedUp(folder, 2, "Minigame"))
				{
					// The spin up to the table, where the run stops while the clock runs.
					string table = play.Do("frames 40\nshow");
					var words = Regex.Matches(table, "Word(\\d) OnTouchUp @(\\d+),(\\d+)").OrderBy(m => m.Groups[1].Value).ToArray();
					var slots = Regex.Matches(table, "Slot\\d @(\\d+),(\\d+)").ToArray();
					Assert.Equal(3, words.Length);
					Assert.Equal(3, slots.Length);
					int coins = RunCoins(table);
					string said = "";
					for (int i = 0; i < 3; i++)
					{
						// A word dropped on another word's slot stays on the table.
						var slot = slots[win == 1 ? i : (i + 1) % 3];
						said = play.Do("drag " + words[i].Groups[2] + " " + words[i].Groups[3] + " " + slot.Groups[1] + " " + slot.Groups[2] + "\nshow");
					}
					if (win == 1)
					{
						Assert.Contains("Bonus=\"+200\"", said);
						Assert.Equal(coins + 200, RunCoins(said));
						Assert.DoesNotContain("Word", Regex.Match(said, "OrderTable.*").Value);
					}
					else
					{
						Assert.Contains("Word0=", said);
						Assert.Contains("Time=\"3\"", said);
						string after = play.Until(s => !s.Contains("Word0="), 150, 1);
						Assert.DoesNotContain("Bonus=", after);
						Assert.Equal(coins, RunCoins(after));
					}
				}
			});
		}
	}
}
