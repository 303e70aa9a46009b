/*
 * Settings and menu tests that start the game through Play in a folder of a player who has already
 * registered. Each test checks what is shown or what is saved for the next start. Run first
 * registers with one throwaway start, then applies a test's own saved-state change and marks the
 * comic as shown. After that the test runs its own starts.
 */
using System;
using UnityEngine;
using Xunit;

public class SettingsJobTests
{
	/// <summary>
	/// Runs a test on a registered player's folder, its saved state set after the registering start.
	/// </summary>
	static void Run(Action<string> test, Action set = null)
	{
		// The registering start is disposed before Saved runs, so the loaded PlayerInfo and User
		// already hold its saved data. The extra set then edits that data.
		Play.InFolder(folder =>
		{
			Play.Registered(folder).Dispose();
			Play.Saved(folder, () =>
			{
				PlayerInfo.Load();
				User.Load();
				set?.Invoke();
				PlayerInfo.comicShown = true;
			});
			test(folder);
		});
	}

	[Fact]
	public void VolumesAndAutoShareChosenInTheSettingsAreKeptForTheNextStart()
	{
		Run(folder =>
		{
			using (Play first = new Play(folder))
			{
				// The default slider handles sit at x 392. Dragging music to 248 and sound to 464
				// moves them, and the next start must show the handles where they were left.
				Assert.Contains("MusicSlider OnTouchUp @392,432, SoundSlider OnTouchUp @392,336", first.Do("press UI ShowSettingsAction\nshow"));
				Assert.Contains("Off=\"AUTO-POST: NIE\"", first.Show());
				first.Do("drag 392 432 248 432\ndrag 392 336 464 336\npress AutoShareToggle OnTouchUp");
			}
			using (Play second = new Play(folder))
			{
				string settings = second.Do("press UI ShowSettingsAction\nshow");
				Assert.Contains("MusicSlider OnTouchUp @248,432, SoundSlider OnTouchUp @464,336", settings);
				Assert.Contains("On=\"AUTO-POST: TAK\"", settings);
			}
		}, () => User.LogIn(User.ID, User.InstallID, true));
	}

	[Fact]
	public void GyroSteeringChosenInTheSettingsMovesTheRunnerByTilt()
	{
		Run(folder =>
		{
			using (Play play = new Play(folder, 1))
			{
				play.Do("press UI ShowSettingsAction\npress SteeringToggle OnTouchUp\npress UI HideSettingsAction\npress UI PlayAction");
				// The tutorial is preset as completed, so the run starts directly. Tilt is tried
				// once distance has left 0.
				play.Until(screen => !screen.Contains("| distance 0 |"));
				Assert.Contains("runner in lane right", play.Do("tilt 1\nframes 10\nshow"));
				Assert.Contains("runner in lane left", play.Do("tilt -1\nframes 20\nshow"));
			}
		}, () => PlayerInfo.tutorialCompleted = true);
	}

	/// <summary>
	/// In this process, as the start builds and runs it, so that what is not printed can be looked at:
	/// the sources' volume and the town's godrays and expensive props; the quality is kept in the prefs.
	/// </summary>
	[Fact]
	public void AudioFollowsTheVolumeAndTheTownTheQualityChosenInTheSettings()
	{
		Run(folder =>
		{
			Play.InScene(folder, (scene, loop) =>
			{
				loop.Execute("press UI ShowSettingsAction");
				loop.Execute("drag 392 432 248 432");
				loop.Execute("drag 392 336 464 336");
				// Music was dragged down and sound up, so the music source drops below 0.5 and the
				// jump sound rises above 0.75.
				Assert.True(scene.control.audioControl.music.volume < 0.5f);
				Assert.True(scene.control.audioControl.jump.volume > 0.75f);
				Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Godray>());
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<Prop>(), prop => prop.isExpensive);
				loop.Execute("press QualitySettings LowAction");
				// Three frames after picking low quality, the godrays and expensive props are
				// gone. The level stays in the "QualityLevel" pref.
				loop.Execute("frames 3");
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<Godray>());
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Prop>(), prop => prop.isExpensive);
			});
			int quality = -1;
			Play.Saved(folder, () => quality = PlayerPrefs.GetInt("QualityLevel", -1));
			Assert.Equal((int)QualityManager.Level.Low, quality);
		});
	}

	[Fact]
	public void InfoPaneClosesAndTheQuitPopupClosesOrQuits()
	{
		Run(folder =>
		{
			using (Play play = new Play(folder))
			{
				Assert.Contains("\n  InfoPane", play.Do("press UI InfoAction\nshow"));
				string menu = play.Do("press UI InfoCloseAction\nshow");
				Assert.Contains("\n  MainMenu", menu);
				Assert.DoesNotContain("\n  InfoPane", menu);
				// Back in the main menu opens the quit popup instead of quitting. Quitting needs
				// back followed by the Quit button.
				Assert.Contains("\n  ClosePopup", play.Do("back\nshow"));
				Assert.DoesNotContain("\n  ClosePopup", play.Do("press UI HideClosePopupAction\nshow"));
				Assert.Contains("Application.Quit\nthe game has quit", play.Do("back\npress UI QuitAction"));
			}
		});
	}

	[Fact]
	public void RatingPromptComesBackAfterLaterButNotAfterRateOrNever()
	{
		foreach (string answer in new[] { "RateAction", "NeverRateAction" })
		{
			Run(folder =>
			{
				using (Play play = new Play(folder))
				{
					Assert.DoesNotContain("\n  RatingPopup", play.Show());
				}
				Play.Saved(folder, () =>
				{
					PlayerInfo.Load();
					// Run already raised the level once. This second LevelUp, after a start
					// without the prompt, makes the next start show it.
					PlayerInfo.LevelUp();
				});
				foreach (string action in new[] { "DelayRateAction", answer })
				{
					using (Play play = new Play(folder))
					{
						Assert.Contains("\n  RatingPopup", play.Show());
						// Later brings the prompt back on the next start. Rate or Never stops it
						// for good.
						play.Do("press Rating " + action);
					}
				}
				using (Play play = new Play(folder))
				{
					Assert.DoesNotContain("\n  RatingPopup", play.Show());
				}
			}, PlayerInfo.LevelUp);
		}
	}

	[Fact]
	public void RegistrationOfflineShowsTheErrorAndOnlineRegisters()
	{
		Play.InFolder(folder =>
		{
			using (Play play = new Play(folder))
			{
				string error = play.Do("offline\npress NickChooser OnTouchUp\ntype Tester\npress RegisterPane AcceptNickAction\nshow");
				Assert.Contains("RegistrationError: Message=\"POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM\"", error);
				Assert.DoesNotContain("registered as user", error);
				// Once the offline error is confirmed and the game is back online, the same nick
				// submission registers.
				Assert.Contains("event: registered as user", play.Do("online\npress RegisterPane ErrorConfirmed\npress RegisterPane AcceptNickAction\nframes 10"));
			}
		});
	}
}
