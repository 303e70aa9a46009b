/*
 * Checks the first two starts: a new player registers a nick, the next start opens the main menu
 * directly, back leaves the shop for the menu, and back in the menu opens the quit popup.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void NewPlayerRegistersANickAndTheNextStartOpensTheMainMenuWhereBackWorks()
	{
		Play.InFolder(folder =>
		{
			using (Play first = new Play(folder))
			{
				Assert.Contains("\n  RegisterPane", first.Show());
				first.Do("press NickChooser OnTouchUp\ntype Tester\npress RegisterPane AcceptNickAction\nframes 10");
				Assert.Contains("event: registered as user", first.Output);
			}
			using (Play second = new Play(folder))
			{
				string menu = second.Show();
				Assert.Contains("\n  MainMenu", menu);
				Assert.DoesNotContain("RegisterPane", menu);
				Assert.DoesNotContain("ClosePopup", menu);
				Assert.Contains("UI PlayAction", second.Do("press UI ShowShopAction\nback\nshow"));
				Assert.Contains("\n  ClosePopup", second.Do("back\nshow"));
			}
		});
	}
}
