/*
 * Drives the game through Play scripts in one or two install folders to check account behaviour:
 * registration behind the EULA toggle, one account taken over by a second install (which logs the
 * first install out after its next run), logout, server popups and the survey reward. The server
 * state is kept in game-server.json. Tests seed that file or read it back, and they copy it
 * between folders so each install sees the other's changes. For the same reason, starts in
 * different folders run one after the other and never at the same time.
 */
using System;
using System.IO;
using Xunit;

public class AccountJobTests
{
	/// <summary>
	/// Three popups for the Main, Stats and Shop locations, of types Large, Small and Sad. Only the
	/// Stats one carries a shareId (7), so the share tests press its ShareAction. The tests write
	/// this as the whole server file before registering.
	/// </summary>
	const string Popups = "{\"billboards\":[{\"id\":1,\"type\":\"Large\",\"location\":\"Main\",\"title\":\"NOWOŚĆ\",\"message\":\"Zobacz naszą stronę\",\"url\":\"https://example.org/promo\",\"shareId\":0},"
		+ "{\"id\":3,\"type\":\"Small\",\"location\":\"Stats\",\"title\":\"UDOSTĘPNIJ\",\"message\":\"Pochwal się\",\"url\":\"\",\"shareId\":7},"
		+ "{\"id\":4,\"type\":\"Sad\",\"location\":\"Shop\",\"title\":\"PROMOCJA\",\"message\":\"Taniej w sklepie\",\"url\":\"\",\"shareId\":0}]}";

	/// <summary>
	/// Runs the test in a new folder (or two) and deletes them after.
	/// </summary>
	static void InFolders(Action<string, string> test)
	{
		// Folder b is made inside a's callback, so both folders exist for the whole test.
		Play.InFolder(a => Play.InFolder(b => test(a, b)));
	}

	static string Server(string folder)
	{
		return File.ReadAllText(Path.Combine(folder, "game-server.json"));
	}

	/// <summary>
	/// The second install's start reads the server file the first one left: starts run one after the other.
	/// </summary>
	static void CopyServer(string from, string to)
	{
		// Overwrite is on because the target folder may already hold a server file from its own
		// start.
		File.Copy(Path.Combine(from, "game-server.json"), Path.Combine(to, "game-server.json"), true);
	}

	static Play RegisteredFB(string folder)
	{
		Play play = new Play(folder);
		// The EULA toggle must be pressed before the register button, otherwise only the EULA
		// message appears (see the first test). The 30 frames give the registration time to
		// finish.
		play.Do("press RegisterPane EULAToggleAction\npress RegisterPane RegisterFBAction\nframes 30");
		return play;
	}

	[Fact]
	public void FacebookRegistrationNeedsTheEulaAndATakeoverLogsTheOtherInstallOutAtItsNextRunSend()
	{
		InFolders((a, b) =>
		{
			using (Play first = new Play(a))
			{
				// Without the toggle, the register press only shows the EULA message, and no
				// registration takes place.
				Assert.Contains("MUSISZ ZAAKCEPTOWAĆ REGULAMIN", first.Do("press RegisterPane RegisterFBAction\nframes 5\nshow"));
				first.Do("press RegisterPane EULAToggleAction\npress RegisterPane RegisterFBAction\nframes 30");
				Assert.Contains("event: registered as user 1", first.Output);
				Assert.Contains("\n  MainMenu", first.Show());
			}
			// Saves player data with tutorialCompleted and comicShown set in folder a, so later
			// starts there can reach the menu and the Play button.
			Play.Saved(a, () => { PlayerInfo.Load(); PlayerInfo.tutorialCompleted = true; PlayerInfo.comicShown = true; PlayerInfo.Save(); });
			// Install b starts from a's server state, so its registration meets an account already
			// tied to install a and first asks before taking it over.
			CopyServer(a, b);
			using (Play other = RegisteredFB(b))
			{
				Assert.Contains("RegWithLogoutPopup: Question=\"TO KONTO JEST UŻYWANE NA INNYM URZĄDZENIU\"", other.Show());
				// Until the takeover is confirmed, nothing is registered.
				Assert.DoesNotContain("event: registered", other.Output);
				Assert.Contains("\n  MainMenu", other.Do("press RegisterPane ConfirmRegWithLogoutAction\nframes 30\nshow"));
				Assert.Contains("event: registered as user 1", other.Output);
			}
			// The confirmed takeover stored b's install id on the account.
			Assert.Contains("\"installId\": \"install-2\"", Server(b));
			// Install a now sees the account owned by install-2, which takes effect when a next
			// sends a run.
			CopyServer(b, a);
			using (Play first = new Play(a, 1))
			{
				first.Do("press UI PlayAction");
				first.Until(screen => screen.Contains("BailoutPrompt"));
				first.Do("press BailoutPrompt EndRunAction\nframes 30");
				// The logout shows only on returning to the main menu after the run has ended, not
				// at start-up.
				string screen = first.Do("press UI BackToMainAction\nframes 30\nshow");
				Assert.Contains("ForceLoggedOutPopup: Message=\"ZOSTAŁEŚ WYLOGOWANY\"", screen);
				Assert.Contains("\n  RegisterPane", screen);
			}
		});
	}

	[Fact]
	public void AFacebookPlayerOfAnEarlierStartLogsOutAndTheNextStartAsksForARegistration()
	{
		InFolders((a, b) =>
		{
			RegisteredFB(a).Dispose();
			using (Play play = new Play(a))
			{
				play.Do("press UI ShowSettingsAction\npress SettingsPane LogoutAction");
				Assert.Contains("\n  RegisterPane", play.Do("press SettingsPane ConfirmLogoutAction\nframes 10\nshow"));
			}
			// Logging out clears the install id on the server account, so the next start in the
			// same folder asks for a registration again.
			Assert.Contains("\"installId\": null", Server(a));
			using (Play next = new Play(a))
			{
				Assert.Contains("\n  RegisterPane", next.Show());
			}
		});
	}

	[Fact]
	public void FacebookProblemFromAPopupShareLogsOutOrReconnectsWithANewToken()
	{
		InFolders((a, b) =>
		{
			File.WriteAllText(Path.Combine(a, "game-server.json"), Popups);
			using (Play play = Play.Registered(a))
			{
				// Closes the Main popup, opens stats, presses share on the Stats popup, waits,
				// goes back and shows the screen. The same script is used twice, before and after
				// re-registering.
				const string share = "press PopupLarge(Clone) CloseAction\npress UI ShowStatsAction\npress PopupSmall(Clone) ShareAction\nframes 10\nback\nshow";
				string screen = play.Do("press Comic CloseAction\n" + share);
				Assert.Contains("FBProblemPopup: Message=\"PROBLEM Z FACEBOOKIEM\"", screen);
				// Logout from the problem popup clears the install id and returns to the register
				// pane.
				screen = play.Do("press FBProblemPopup LogoutAction\nframes 10\nshow");
				Assert.Contains("\n  RegisterPane", screen);
				Assert.DoesNotContain("FBProblemPopup:", screen);
				Assert.Contains("\"installId\": null", Server(a));

				// Registers again under the nick Second, then closes the Stats popup and hides
				// stats so the share script can run again from the main menu.
				play.Do("press NickChooser OnTouchUp\ntype Second\npress RegisterPane AcceptNickAction\nframes 10\npress PopupSmall(Clone) CloseAction\npress UI HideStatsAction\nframes 1");
				Assert.Contains("FBProblemPopup:", play.Do(share));
				Assert.DoesNotContain("FBProblemPopup:", play.Do("press FBProblemPopup ReconnectAction\nframes 10\nshow"));
			}
			// The reconnect left account 2 holding a new token.
			Assert.Matches("\"id\": \"2\",[^}]*\"fbToken\": \"local-test-token-1\"", Server(a));
		});
	}

	[Fact]
	public void ServerPopupsShowAtTheirMenuAndTheirButtonsWork()
	{
		InFolders((a, b) =>
		{
			File.WriteAllText(Path.Combine(a, "game-server.json"), Popups);
			using (Play play = Play.Registered(a))
			{
				string screen = play.Do("press Comic CloseAction\nshow");
				Assert.Contains("PopupLarge(Clone): Title=\"NOWOŚĆ\" Message=\"Zobacz naszą stronę\"", screen);
				// The URL button logs the link and, as the next line checks, leaves the popup
				// open.
				Assert.Contains("OpenURL https://example.org/promo", play.Do("press PopupLarge(Clone) OpenURLAction"));
				Assert.Contains("PopupLarge(Clone)", play.Show());
				Assert.DoesNotContain("(Clone):", play.Do("press PopupLarge(Clone) CloseAction\nshow"));
				screen = play.Do("press UI ShowShopAction\nshow");
				Assert.Contains("\n  ShopPane", screen);
				// The Shop popup appears only once the shop pane is open.
				Assert.Contains("PopupSad(Clone): Title=\"PROMOCJA\"", screen);
			}
		});
	}

	[Fact]
	public void SurveyIsRewardedOnceWhenThePlayerComesBack()
	{
		InFolders((a, b) =>
		{
			using (Play play = Play.Registered(a))
			{
				// The survey pays on return from a pause: 1000 coins and the thank-you popup.
				string screen = play.Do("press Comic CloseAction\npress UI SurveyAction\nframes 5\npause\nresume\nframes 10\nshow");
				Assert.Contains("Title=\"Dziękujemy za twoją opinię!\"", screen);
				Assert.Contains("coins 1000 ", screen);
				// A second pause and resume pays nothing more, so coins stay at 1000 and no popup
				// appears.
				screen = play.Do("press PopupSmall(Clone) CloseAction\npause\nresume\nframes 10\nshow");
				Assert.DoesNotContain("(Clone):", screen);
				Assert.Contains("coins 1000 ", screen);
			}
		});
	}
}
