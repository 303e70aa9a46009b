/*
 * Checks main-menu screens through Play scripts on a registered install: shop purchases and what
 * they report to the server, an outfit that stays worn, the tab the shop reopens on, stats and
 * missions with their share buttons, rankings with a contest and the invite bonus, and shares sent
 * with a run. Tests seed state either in saved player data through Play.Saved or in
 * game-server.json through Edit. They then start a new Play on the folder and read results back
 * from the screen text and from the first account in that file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class MenuJobTests
{
	[Fact]
	public void ShopSellsUpgradesLivesAndLevelsOnlyForCoinsOwnedAndReportsEachSpendOnce()
	{
		Play.InFolder(folder =>
		{
			// Registers and ends the first start, so later starts read its saved data.
			Play.Registered(folder).End();
			Play.Saved(folder, () => { PlayerInfo.Load(); PlayerInfo.Coins = 7000; });
			using (Play play = new Play(folder))
			{
				// Buys Magnet, ExtraLife, LevelUp and Magnet again. The coins fall from 7000 to
				// 500, so 6500 were spent, and the level and lives rise to 2 and 1.
				string shop = play.Do("press UI ShowShopAction\npress Magnet ClickedAction\npress ExtraLife ClickedAction\npress LevelUp ClickedAction\npress Magnet ClickedAction\nshow");
				Assert.Contains("Number=\"0\" Price=\"500\" Number=\"1\" Price=\"1000\"", shop);
				Assert.Contains("coins 500 | run coins 0 | distance 0 | level 2 | lives 1", shop);
				// Hiding the shop and letting frames pass sends the spending to the server.
				play.Do("press UI HideShopAction\nframes 10");
				JsonNode account = Account(folder);
				Assert.Equal(6500, (int)account["starsSpent"]);
				// Counts bought per server item id: 1, 2, 1 and 0 for ids 1, 2, 11 and 12.
				Assert.Equal(new[] { 1, 2, 1, 0 }, new[] { "1", "2", "11", "12" }.Select(id => (int)account["shopItems"][id]));
				// Turbo takes the last 500 coins. The total rises to 7000 and not 13500, so each
				// spend is reported only once.
				play.Do("press UI ShowShopAction\npress Turbo ClickedAction\npress UI HideShopAction\nframes 10");
				account = Account(folder);
				Assert.Equal(7000, (int)account["starsSpent"]);
				Assert.Equal(1, (int)account["shopItems"]["12"]);
			}
		});
	}

	[Fact]
	public void OutfitBoughtAndPutOnIsStillWornAtTheNextStart()
	{
		Play.InFolder(folder =>
		{
			Play.Registered(folder).End();
			// 2500 coins: the outfit takes 2000, leaving 500.
			Play.Saved(folder, () => { PlayerInfo.Load(); PlayerInfo.Coins = 2500; });
			using (Play play = new Play(folder))
			{
				string bought = play.Do("press UI ShowShopAction\npress ShopPane SwitchToSecondPageAction\npress ItemSetPane SwitchRight\npress ItemSetPane ClickedAction\nshow");
				Assert.Contains("Name0=\"KOWBOJ\" Use=\"UŻYJ\"", bought);
				Assert.Contains("coins 500 |", bought);
				// The second click puts the bought outfit on, and hiding the shop reports item
				// 101.
				play.Do("press ItemSetPane ClickedAction\npress UI HideShopAction\nframes 10");
				Assert.Equal(1, (int)Account(folder)["shopItems"]["101"]);
			}
			using (Play next = new Play(folder))
			{
				string worn = next.Do("press UI ShowShopAction\npress ShopPane SwitchToSecondPageAction\nshow");
				// At the next start the outfit shows as worn, and it offers no click action.
				Assert.Contains("ShopPane: Name1=\"KOWBOJ\"\n", worn);
				Assert.DoesNotContain("ItemSetPane ClickedAction", worn);
			}
		});
	}

	[Fact]
	public void ShopReopensOnThePowerUpsWithTheirTabChosen()
	{
		Play.InFolder(folder =>
		{
			Play.Registered(folder).End();
			// InScene gives direct access to the scene objects, so the test can check which panes
			// are active.
			Play.InScene(folder, (scene, loop) =>
			{
				loop.Execute("press UI ShowShopAction");
				loop.Execute("press ShopPane SwitchToSecondPageAction");
				loop.Execute("press UI HideShopAction");
				loop.Execute("press UI ShowShopAction");
				// Though the shop was left on its second page, it reopens on the power-up pane
				// with the first tab chosen.
				Assert.True(scene.ui.shop.powerupPane.gameObject.activeSelf);
				Assert.True(scene.ui.shop.buttonFlipper.firstChosen.activeSelf);
				Assert.False(scene.ui.shop.buttonFlipper.secondChosen.activeSelf);
			});
		});
	}

	[Fact]
	public void StatsShowAllPlayersDistanceAndAMissionTheRunUnlockedWhoseShareAsksANickPlayerToJoinFacebook()
	{
		Play.InFolder(folder =>
		{
			Play.Registered(folder).End();
			Play.Saved(folder, () =>
			{
				PlayerInfo.Load();
				PlayerInfo.tutorialCompleted = true;
				PlayerInfo.Save();
				Stats.Load();
				// OverallPoints is set to 999 before the run.
				Stats.SetStatValue((int)Stats.Stat.OverallPoints, 999);
			});
			// Adds a second account with a run of 4000, so the total over all players exceeds 4000
			// once this player has run.
			Edit(folder, state => state["accounts"].AsArray().Add(new JsonObject { ["id"] = "2", ["runs"] = Runs(4000) }));
			using (Play play = new Play(folder, 7))
			{
				Run(play);
				Assert.Contains("Label=\"RecordDistance\"", play.Do("press UI BackToMainAction\nframes 30\npress UI ShowStatsAction\nframes 10\nshow"));
				string stats = play.Do("press StatsPage SwitchToSecondPageAction\nshow");
				// Sums the distance of every run of every account in the server file. The page
				// must show exactly this total, formatted by Helper.FormatStringAsDistance.
				long total = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "game-server.json")))["accounts"].AsArray()
					.Sum(a => a["runs"].AsObject().Sum(r => (long)r.Value["distance"]));
				Assert.True(total > 4000);
				Assert.Contains("Label=\"TotalPlayersDistance\" Value=\"" + Helper.FormatStringAsDistance(total.ToString()) + "\"", stats);
				Assert.DoesNotContain("Label=\"TotalPlayersDistance\"", play.Do("press StatsPage SwitchToFirstPageAction\nshow"));
				string missions = play.Do("press StatsPane SwitchToSecondPageAction\nshow");
				// Only the mission this run unlocked, 0_1, has a share button.
				Assert.Contains("Achiev0_1 ShareAction", missions);
				Assert.DoesNotContain("Achiev0_2 ShareAction", missions);
				// Sharing as a nick player asks the player to join Facebook (the
				// FBAcceptEULAPopup) and records no share.
				Assert.Contains("\n  FBAcceptEULAPopup", play.Do("press Achiev0_1 ShareAction\nframes 5\nshow"));
				Assert.Empty(Account(folder)["shares"].AsArray());
			}
		});
	}

	[Fact]
	public void RankingsOpenOnTheContestWhenOneRunsElseOnTheOverallPageAndGiveTheInviteBonusOnce()
	{
		Play.InFolder(folder =>
		{
			// Seeds a single account with the nick Other before the first start, so the overall
			// ranking has a row to show.
			Edit(folder, state => state["accounts"] = new JsonArray(new JsonObject { ["id"] = "1", ["nick"] = "Other", ["runs"] = Runs(10) }));
			using (Play first = RegisteredFB(folder))
			{
				string overall = first.Do("press UI ShowRankingsAction\nframes 10\nshow");
				Assert.Contains("Name=\"Other\"", overall);
				Assert.DoesNotContain("Title=", overall);
			}
			// Adding a contest makes the next opening of rankings land on the contest page instead
			// of the overall page.
			Edit(folder, state => state["contest"] = new JsonObject { ["id"] = 3, ["url"] = "https://contest.example/rules" });
			using (Play play = new Play(folder))
			{
				string contest = play.Do("press UI ShowRankingsAction\nframes 10\nshow");
				Assert.Contains("Title=\"ZAGRAJ I WALCZ O NAGRODY\"", contest);
				Assert.DoesNotContain("Name=\"Other\"", contest);
				Assert.Contains("coins 1000 |", play.Do("press RankingPane InviteFriendsAction\nframes 5\nshow"));
				// Reopening stays on the contest, the invite button is gone and coins remain 1000,
				// so the bonus was given once.
				string again = play.Do("press UI HideRankingsAction\npress UI ShowRankingsAction\nframes 10\nshow");
				Assert.Contains("Title=\"ZAGRAJ I WALCZ O NAGRODY\"", again);
				Assert.DoesNotContain("InviteFriendsAction", again);
				Assert.Contains("coins 1000 |", again);
			}
		});
	}

	[Fact]
	public void FacebookPlayerSharesAStatAndARunWhoseShareFlagIsSentWithIt()
	{
		Play.InFolder(folder =>
		{
			RegisteredFB(folder).End();
			Play.Saved(folder, () => { PlayerInfo.Load(); PlayerInfo.tutorialCompleted = true; PlayerInfo.Save(); });
			using (Play play = new Play(folder, 7))
			{
				Assert.Contains("Udostępniono na Facebooku", play.Do("press UI ShowStatsAction\nframes 10\npress StatsPage SwitchToSecondPageAction\npress OverallDistance ShareAction\nframes 10\nshow"));
				play.Do("press SuccessOverlay HideAction\npress UI HideStatsAction");
				Run(play);
				// Shares the run just played, then returns to the main menu, which sends the run
				// with its share flag.
				play.Do("press UI ShareCurrentRunDataAction\npress UI BackToMainAction\nframes 30");
			}
			JsonNode account = Account(folder);
			Assert.Equal((int)Stats.Stat.OverallDistance, (int)account["shares"][0]["Key"]);
			// The account holds only this run, and its is_auto_post flag is true.
			Assert.True((bool)account["runs"].AsObject().Single().Value["is_auto_post"]);
		});
	}

	static Play RegisteredFB(string folder)
	{
		Play play = new Play(folder);
		play.Do("press RegisterPane EULAToggleAction\npress RegisterPane RegisterFBAction\nframes 30");
		// Unlike the helper in AccountJobTests, this one also checks that the registration
		// happened.
		Assert.Contains("event: registered", play.Output);
		return play;
	}

	/// <summary>
	/// Plays until the runner crashes and ends the run at the bailout prompt.
	/// </summary>
	static void Run(Play play)
	{
		play.Do("press UI PlayAction");
		// Plays frames until the bailout prompt shows its end button.
		play.Until(screen => screen.Contains("BailoutPrompt EndRunAction"));
		play.Do("press BailoutPrompt EndRunAction\nframes 30");
	}

	static JsonObject Runs(int distance)
	{
		// One run under key 1, with equal distance and points.
		return new JsonObject { ["1"] = new JsonObject { ["distance"] = distance, ["points"] = distance } };
	}

	static JsonNode Account(string folder)
	{
		// Reads the first account, which is the one these tests register.
		return JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "game-server.json")))["accounts"][0];
	}

	static void Edit(string folder, Action<JsonNode> change)
	{
		string file = Path.Combine(folder, "game-server.json");
		// A missing file starts as an empty object, so Edit can seed state before any start.
		JsonNode state = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : new JsonObject();
		change(state);
		File.WriteAllText(file, state.ToJsonString());
	}
}
