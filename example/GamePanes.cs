/*
 * Builds the in-run interface under one hidden root and wires each new component into fields of
 * the UIControl, the GameController and its two minigames. Every piece that is shown on its own is
 * added to scene.screens. Popups, the bailout prompt, the countdown and the tutorial arrow are
 * switched off right after they are built, so activating the root shows only the counters, the
 * pause button and the bars. The pause and game over panes are built last by their own helpers.
 * They hang from the UI root rather than from the run's root, so hiding the run's interface does
 * not hide them.
 */
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The UI of a run (counters, pause button, swipe area, record, bailout, countdown, level,
	/// minigame bars) and the pause and game over panes. UI units: x from -0.67 to 0.67, y from -1
	/// to 1 on the UI camera.
	/// </summary>
	public static class GamePanes
	{
		public static void Build(Scene scene, UIControl ui, GameController control)
		{
			// Starts inactive, and every child created below stays hidden with it until something
			// activates this object.
			GameObject gameUI = Make.Hidden("GameUI", ui);
			ui.gameUI = gameUI;
			scene.screens.Add(gameUI);

			// Behind everything else of the run, so buttons in front of it take their touches first.
			SwipeController swipe = Make.Add<SwipeController>("SwipeArea", gameUI, 0f, 0f, 1f);
			// The full-screen box, 1.4 by 2, is wider than the UI range of -0.67 to 0.67 and as
			// tall as -1 to 1, so a swipe anywhere on screen hits it.
			Make.Box(swipe.gameObject, 1.4f, 2f, 0.05f, false);

			ui.coinsDisplay = Make.Shadowed("Coins", gameUI, "0", -0.5f, 0.9f);
			ui.distanceDisplay = Make.Shadowed("Distance", gameUI, "0", -0.5f, 0.8f);
			// These two are plain GUIText components sitting at the root's origin, unlike the mesh
			// texts around them; nothing here positions or fills them.
			ui.coinsGUIDisplay = Make.Obj("CoinsGUI", gameUI).AddComponent<GUIText>();
			ui.coinsGUIDisplayShadow = Make.Obj("CoinsGUIShadow", gameUI).AddComponent<GUIText>();
			ui.gameUIPauseButton = Make.Button("PauseAction", gameUI, 0.55f, 0.9f, 0.15f, 0.15f);

			ui.levelIndicator = Make.Add<LevelIndicator>("LevelIndicator", gameUI, 0.3f, 0.9f);
			// Sits 0.08 below the indicator's centre and moves with the indicator.
			ui.levelIndicator.levelBar = Make.Add<LevelBar>("LevelBar", ui.levelIndicator, 0f, -0.08f);
			Make.Look(ui.levelIndicator.levelBar.gameObject, "LevelBar");
			ui.levelIndicator.levelDisplay = Make.Shadowed("Level", ui.levelIndicator, "1");

			RecordPopup record = Make.Add<RecordPopup>("RecordPopup", gameUI, 0f, 0.5f);
			record.recordDisplay = Make.Shadowed("Record", record, "");
			record.confetti1 = Make.Particles("Confetti1", record, -0.3f, 0f);
			record.confetti2 = Make.Particles("Confetti2", record, 0.3f, 0f);
			// Switched off on its own, so activating the run's root does not show it; its entry in
			// scene.screens lets it be shown separately.
			record.gameObject.SetActive(false);
			ui.gameUIRecordPopup = record;
			scene.screens.Add(record.gameObject);

			// A z of -0.3 puts the prompt in front of the counters and buttons of the run.
			BailoutPrompt bailout = Make.Add<BailoutPrompt>("BailoutPrompt", gameUI, 0f, 0f, -0.3f);
			bailout.costDisplay = Make.Shadowed("Cost", bailout, "1", 0f, 0.2f);
			bailout.continueButton = Make.Button("ContinueAction", bailout, 0f, 0f);
			// No field keeps this button; only its action name connects it to what it does.
			Make.Button("EndRunAction", bailout, 0f, -0.25f);
			bailout.gameObject.SetActive(false);
			ui.bailoutPrompt = bailout;
			scene.screens.Add(bailout.gameObject);

			ui.achievPopup = Make.Add<AchievPopup>("AchievPopup", gameUI, 0f, 0.65f);
			ui.achievPopup.messageDisplay = Make.Shadowed("Message", ui.achievPopup, "");
			scene.screens.Add(ui.achievPopup.gameObject);

			MinigameCoinsPopup coinsPopup = Make.Add<MinigameCoinsPopup>("MinigameCoinsPopup", gameUI, -0.4f, 0.9f);
			coinsPopup.display = Make.Text("Bonus", coinsPopup, "");
			coinsPopup.displayRenderer = coinsPopup.display.renderer;
			// The underlay sits 0.01 behind the bonus text, so the text draws over it.
			coinsPopup.underlayRenderer = Make.Look(Make.Obj("Underlay", coinsPopup, 0f, 0f, 0.01f), "Underlay");
			ui.coinsPopup = coinsPopup;

			Countdown countdown = Make.Add<Countdown>("Countdown", gameUI, 0f, 0.2f);
			Make.Look(countdown.gameObject, "Countdown");
			// The array follows the texture names: Count3, Count2, Count1, then CountGo.
			countdown.textures = new Texture2D[] { Make.Tex("Count3"), Make.Tex("Count2"), Make.Tex("Count1"), Make.Tex("CountGo") };
			countdown.gameObject.SetActive(false);
			ui.countdown = countdown;
			scene.screens.Add(countdown.gameObject);

			control.tutorialArrow = Make.Add<TutorialArrow>("TutorialArrow", gameUI, 0f, -0.3f);
			control.tutorialArrow.innerArrow = Make.Obj("Arrow", control.tutorialArrow);
			Make.Look(control.tutorialArrow.innerArrow, "Arrow");
			control.tutorialArrow.gameObject.SetActive(false);
			scene.screens.Add(control.tutorialArrow.gameObject);

			MinigameBar letterBar = Make.Add<MinigameBar>("LetterBar", gameUI, 0f, 0.7f);
			letterBar.textCompleted = Make.Shadowed("Completed", letterBar, "");
			letterBar.textToComplete = Make.Shadowed("ToComplete", letterBar, "");
			letterBar.offset = 1.5f;
			control.letterMinigame.uiBar = letterBar;

			OrderMinigameHelpBar helpBar = Make.Add<OrderMinigameHelpBar>("OrderHelpBar", gameUI, 0f, 0.5f);
			helpBar.left = Make.Obj("Left", helpBar, -0.4f, 0f);
			helpBar.left.AddComponent<UIFloatingElement>();
			helpBar.leftOffset = -0.5f;
			helpBar.right = Make.Obj("Right", helpBar, 0.4f, 0f);
			helpBar.right.AddComponent<UIFloatingElement>();
			helpBar.rightOffset = 0.5f;
			control.orderMinigame.helpBar = helpBar;

			// Parented to the right help element, so the clock follows it and sits 0.1 above that
			// element's centre.
			OrderMinigameClock clock = Make.Add<OrderMinigameClock>("OrderClock", helpBar.right, 0f, 0.1f);
			clock.control = control.orderMinigame;
			clock.timeDisplay = Make.Shadowed("Time", clock, "");
			control.orderMinigame.clock = clock;

			// Parented to ui rather than gameUI, so these panes keep their own active state while
			// the run's root is hidden.
			ui.pausePane = Pause(ui);
			scene.screens.Add(ui.pausePane.gameObject);
			ui.gameOverPane = GameOver(ui);
			scene.screens.Add(ui.gameOverPane.gameObject);
		}

		static PausePane Pause(UIControl ui)
		{
			PausePane pane = Make.Add<PausePane>("PausePane", ui);
			pane.coinsDisplay = Make.Text("Coins", pane, "", 0f, 0.4f);
			pane.distanceDisplay = Make.Text("Distance", pane, "", 0f, 0.3f);
			pane.pointsDisplay = Make.Text("Points", pane, "", 0f, 0.2f);
			Make.Button("ResumeAction", pane, 0f, -0.1f);
			Make.Button("BackToMainAction", pane, 0f, -0.35f);
			pane.gameObject.SetActive(false);
			return pane;
		}

		static GameOverPane GameOver(UIControl ui)
		{
			GameOverPane pane = Make.Add<GameOverPane>("GameOverPane", ui);
			// The rows step down 0.1 from 0.4, the same heights as the pause pane's texts.
			pane.coinsCounter = Counter("Coins", pane, 0.4f, "");
			pane.distanceCounter = Counter("Distance", pane, 0.3f, "m");
			pane.pointsCounter = Counter("Points", pane, 0.2f, "");
			pane.shareButton = Make.Button("ShareCurrentRunDataAction", pane, 0f, -0.1f);
			Make.Button("RetryAction", pane, 0f, -0.35f);
			Make.Button("BackToMainAction", pane, 0f, -0.6f);
			pane.gameObject.SetActive(false);
			return pane;
		}

		/// <summary>
		/// Builds a count-up row. The main display starts at "0" plus the suffix, giving "0m" for
		/// distance. A second display with the same name starts empty and inactive, and the suffix
		/// is also stored on the counter.
		/// </summary>
		static TextUpCounter Counter(string name, Component parent, float y, string suffix)
		{
			TextUpCounter counter = Make.Add<TextUpCounter>(name, parent, 0f, y);
			counter.display = Make.Text(name, counter, "0" + suffix);
			counter.alternateDisplay = Make.Text(name, counter, "");
			counter.alternateDisplay.gameObject.SetActive(false);
			counter.suffix = suffix;
			return counter;
		}
	}
}
