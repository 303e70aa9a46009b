/*
 * Builds every menu pane in code. Each pane hangs from the UI root, is stored in its UIControl
 * field and is added to scene.screens, and nested popups are added too so they can be shown on
 * their own. Every pane and popup is switched off once built. Depth decides what covers what:
 * menus opened over the main menu sit at -0.2, popups at -0.3 to -0.7, overlays at -1, and the
 * account-in-use popup at -1.1. The popup and ranking row templates are built at the scene root,
 * with no parent. The popups are handed to Resources.Register, and the ranking row goes through
 * Make.Prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The menus around a run: registration, main menu, settings, shop, stats, ranking, info, the
	/// quit popup, comic, overlays, the Facebook popups and the rating prompt. Panes opened over the
	/// main menu sit a little nearer the UI camera.
	/// </summary>
	public static class MenuPanes
	{
		public static void Build(Scene scene, UIControl ui, Cap cap, CapItemManager items, CapShadow capShadow)
		{
			ui.registrationPane = Registration(ui);
			scene.screens.Add(ui.registrationPane.gameObject);
			// The registration pane's nested popups are listed apart from the pane, so each can be
			// shown without the others.
			scene.screens.Add(ui.registrationPane.error);
			scene.screens.Add(ui.registrationPane.regWithLogoutPopup);
			scene.screens.Add(ui.registrationPane.forceLoggedOutPopup);
			scene.screens.Add(ui.registrationPane.allowPostingPopup.gameObject);
			ui.mainMenu = MainMenu(ui);
			scene.screens.Add(ui.mainMenu.gameObject);
			ui.settings = Settings(ui);
			scene.screens.Add(ui.settings.gameObject);
			scene.screens.Add(ui.settings.logoutPopup);
			ui.shop = Shop(ui, items, capShadow);
			scene.screens.Add(ui.shop.gameObject);
			ui.statsPane = StatsScreen(ui);
			scene.screens.Add(ui.statsPane.gameObject);
			ui.rankingPane = RankingScreen(ui);
			scene.screens.Add(ui.rankingPane.gameObject);
			ui.infoPane = Info(ui);
			scene.screens.Add(ui.infoPane.gameObject);

			// At -0.5 the quit question sits in front of every pane at -0.2 or less.
			ui.closePopup = Make.Obj("ClosePopup", ui, 0f, 0f, -0.5f);
			Make.Text("Question", ui.closePopup, "WYJŚĆ Z GRY?", 0f, 0.2f);
			Make.Button("QuitAction", ui.closePopup, -0.2f, -0.1f, 0.3f);
			Make.Button("HideClosePopupAction", ui.closePopup, 0.2f, -0.1f, 0.3f);
			ui.closePopup.SetActive(false);
			scene.screens.Add(ui.closePopup);

			ui.comic = Make.Add<Comic>("Comic", ui, 0f, 0f, -0.4f);
			Make.Look(ui.comic.gameObject, "ComicPage");
			// A single button the size of the whole page, 1.3 by 2, so a touch anywhere on the
			// comic sends its close action.
			Make.Button("CloseAction", ui.comic, 0f, 0f, 1.3f, 2f);
			ui.comic.gameObject.SetActive(false);
			scene.screens.Add(ui.comic.gameObject);

			ui.fbProblemPopup = Make.Add<FBProblemPopup>("FBProblemPopup", ui, 0f, 0f, -0.6f);
			Make.Text("Message", ui.fbProblemPopup, "PROBLEM Z FACEBOOKIEM", 0f, 0.2f);
			Make.Button("ReconnectAction", ui.fbProblemPopup, 0f, -0.1f);
			Make.Button("LogoutAction", ui.fbProblemPopup, 0f, -0.35f);
			ui.fbProblemPopup.gameObject.SetActive(false);
			scene.screens.Add(ui.fbProblemPopup.gameObject);

			ui.fbAcceptEULAPopup = Make.Add<FBAcceptEULAPopup>("FBAcceptEULAPopup", ui, 0f, 0f, -0.6f);
			Make.Text("Message", ui.fbAcceptEULAPopup, "AKCEPTUJESZ REGULAMIN?", 0f, 0.2f);
			Make.Button("EULAAccepted", ui.fbAcceptEULAPopup, -0.2f, -0.1f, 0.3f);
			Make.Button("EULANotAccepted", ui.fbAcceptEULAPopup, 0.2f, -0.1f, 0.3f);
			ui.fbAcceptEULAPopup.gameObject.SetActive(false);
			scene.screens.Add(ui.fbAcceptEULAPopup.gameObject);

			ui.loadingOverlay = Make.Add<LoadingOverlay>("LoadingOverlay", ui, 0f, 0f, -1f);
			Make.Text("Label", ui.loadingOverlay, "ŁADOWANIE...");
			// A screen-sized box at -1 lies in front of the panes' buttons while the overlay is
			// shown.
			Make.Box(ui.loadingOverlay.gameObject, 1.4f, 2f, 0.05f, false);
			ui.loadingOverlay.gameObject.SetActive(false);
			scene.screens.Add(ui.loadingOverlay.gameObject);

			ui.errorOverlay = Make.Add<ErrorOverlay>("ErrorOverlay", ui, 0f, 0f, -1f);
			ui.errorOverlay.errorMessageDisplay = Make.Shadowed("Message", ui.errorOverlay, "", 0f, 0.2f);
			Make.Button("ConfirmAction", ui.errorOverlay, 0f, -0.2f);
			ui.errorOverlay.gameObject.SetActive(false);
			scene.screens.Add(ui.errorOverlay.gameObject);

			ui.successOverlay = Make.Add<SuccessOverlay>("SuccessOverlay", ui, 0f, 0f, -1f);
			ui.successOverlay.titleDisplay = Make.Text("Title", ui.successOverlay, "", 0f, 0.35f);
			ui.successOverlay.messageDisplay = Make.Shadowed("Message", ui.successOverlay, "", 0f, 0.15f);
			Make.Button("HideAction", ui.successOverlay, 0f, -0.2f);
			ui.successOverlay.gameObject.SetActive(false);
			scene.screens.Add(ui.successOverlay.gameObject);

			Rating rating = Make.Add<Rating>("Rating", ui);
			rating.popup = Make.Obj("RatingPopup", rating, 0f, 0f, -0.7f);
			Make.Text("Question", rating.popup, "OCEŃ GRĘ", 0f, 0.3f);
			Make.Button("RateAction", rating.popup, 0f, 0.05f);
			Make.Button("DelayRateAction", rating.popup, 0f, -0.2f);
			Make.Button("NeverRateAction", rating.popup, 0f, -0.45f);
			rating.popup.SetActive(false);
			scene.screens.Add(rating.popup);

			// Each template is registered under a path key. Every template is built the same way
			// and differs only in its name and material.
			Resources.Register("Prefabs/Popups/PopupHappy", PopupPrefab("PopupHappy"));
			Resources.Register("Prefabs/Popups/PopupSad", PopupPrefab("PopupSad"));
			Resources.Register("Prefabs/Popups/PopupSmall", PopupPrefab("PopupSmall"));
			Resources.Register("Prefabs/Popups/PopupLarge", PopupPrefab("PopupLarge"));
			// Built at the scene root and registered directly, without going through Make.Prefab.
			TutorialGo go = Make.Obj("TutorialGO", null).AddComponent<TutorialGo>();
			Make.Look(go.gameObject, "TutorialGo");
			Resources.Register("Prefabs/Other/TutorialGO", go.gameObject);
		}

		static RegisterPane Registration(UIControl ui)
		{
			RegisterPane pane = Make.Add<RegisterPane>("RegisterPane", ui);
			pane.control = ui;
			// Attached to its own object under ui, not under the pane, so it stays active when the
			// pane is hidden.
			pane.registration = Make.Add<NickRegistration>("NickRegistration", ui);
			Make.Text("Title", pane, "REJESTRACJA", 0f, 0.7f);
			pane.nickChooser = Make.Add<NickChooser>("NickChooser", pane, 0f, 0.3f);
			Make.Box(pane.nickChooser.gameObject, 0.8f, 0.15f, 0.05f, false);
			pane.nickChooser.display = Make.Text("Nick", pane.nickChooser, "");
			Make.Button("AcceptNickAction", pane, 0f, 0f);
			Make.Button("RegisterNickAction", pane, 0f, -0.25f);
			Make.Button("RegisterFBAction", pane, 0f, -0.5f);
			// A small toggle, 0.12 wide. Its checkmark renderer starts disabled, so the box begins
			// unticked.
			GameObject eula = Make.Button("EULAToggleAction", pane, -0.3f, -0.75f, 0.12f);
			pane.eulaCheckmark = Make.Look(Make.Obj("Checkmark", eula), "Checkmark");
			pane.eulaCheckmark.enabled = false;
			Make.Button("EULAShowAction", pane, 0.15f, -0.75f);

			pane.error = Make.Obj("RegistrationError", pane, 0f, 0f, -0.3f);
			pane.errorDisplay = Make.Text("Message", pane.error, "", 0f, 0.1f);
			Make.Button("ErrorConfirmed", pane.error, 0f, -0.15f);
			pane.error.SetActive(false);

			// At -1.1 this popup is nearer than anything else built here, the overlays at -1
			// included.
			pane.regWithLogoutPopup = Make.Obj("RegWithLogoutPopup", pane, 0f, 0f, -1.1f);
			Make.Text("Question", pane.regWithLogoutPopup, "TO KONTO JEST UŻYWANE NA INNYM URZĄDZENIU", 0f, 0.2f);
			Make.Button("ConfirmRegWithLogoutAction", pane.regWithLogoutPopup, -0.2f, -0.1f, 0.3f);
			Make.Button("CancelRegWithLogoutAction", pane.regWithLogoutPopup, 0.2f, -0.1f, 0.3f);
			pane.regWithLogoutPopup.SetActive(false);

			pane.forceLoggedOutPopup = Make.Obj("ForceLoggedOutPopup", pane, 0f, 0f, -0.3f);
			Make.Text("Message", pane.forceLoggedOutPopup, "ZOSTAŁEŚ WYLOGOWANY", 0f, 0.2f);
			Make.Button("HideLoggedOutPopupAction", pane.forceLoggedOutPopup, 0f, -0.1f);
			pane.forceLoggedOutPopup.SetActive(false);

			pane.allowPostingPopup = Make.Add<FBAllowPostingPopup>("FBAllowPostingPopup", pane, 0f, 0f, -0.3f);
			Make.Text("Message", pane.allowPostingPopup, "ZEZWÓL NA PUBLIKOWANIE", 0f, 0.2f);
			Make.Button("CloseAction", pane.allowPostingPopup, 0f, -0.1f);
			pane.allowPostingPopup.gameObject.SetActive(false);

			pane.gameObject.SetActive(false);
			return pane;
		}

		static MainPane MainMenu(UIControl ui)
		{
			MainPane pane = Make.Add<MainPane>("MainMenu", ui);
			GameObject survey = Make.Button("SurveyAction", pane, 0f, -0.85f);
			survey.AddComponent<SurveyButton>();
			GameObject[] buttons =
			{
				Make.Button("PlayAction", pane, 0f, 0f, 0.6f, 0.3f),
				Make.Button("ShowShopAction", pane, -0.4f, -0.6f, 0.3f),
				Make.Button("ShowStatsAction", pane, 0f, -0.6f, 0.3f),
				Make.Button("ShowRankingsAction", pane, 0.4f, -0.6f, 0.3f),
				Make.Button("ShowSettingsAction", pane, 0.5f, 0.88f, 0.15f, 0.15f),
				Make.Button("InfoAction", pane, -0.5f, 0.88f, 0.15f, 0.15f),
				survey
			};
			// The colliders come out in the array's order, with survey last. Each entry is a
			// Make.Button with a BoxCollider, so no slot is null.
			pane.buttons = System.Array.ConvertAll(buttons, b => b.GetComponent<Collider>());
			pane.gameObject.SetActive(false);
			return pane;
		}

		static SettingsPane Settings(UIControl ui)
		{
			SettingsPane pane = Make.Add<SettingsPane>("SettingsPane", ui, 0f, 0f, -0.2f);
			Make.Button("HideSettingsAction", pane, 0.5f, 0.88f, 0.15f, 0.15f);

			// Sits at y 0.6, the same spot as the quality group below. Each group has its own
			// anchor 0.3 lower.
			pane.fbSettings = Make.Obj("FBSettings", pane, 0f, 0.6f);
			SettingsShareToggle share = Make.Add<SettingsShareToggle>("AutoShareToggle", pane.fbSettings, -0.2f, 0f);
			Make.Box(share.gameObject, 0.3f, 0.12f, 0.05f, false);
			share.onObject = Make.Text("On", share, "AUTO-POST: TAK").gameObject;
			share.offObject = Make.Text("Off", share, "AUTO-POST: NIE").gameObject;
			Make.Button("LogoutAction", pane.fbSettings, 0.3f, 0f, 0.3f);
			pane.anchorAfterFB = Make.Obj("AnchorAfterFB", pane, 0f, -0.3f).transform;

			pane.qualitySettings = Make.Obj("QualitySettings", pane, 0f, 0.6f);
			SettingsDetails details = pane.qualitySettings.AddComponent<SettingsDetails>();
			details.activeMat = Make.Mat("UnderlayActive");
			details.inactiveMat = Make.Mat("UnderlayInactive");
			// The Renderer taken here is the MeshRenderer that Make.Button added through
			// Make.Look.
			details.lowUnderlay = Make.Button("LowAction", pane.qualitySettings, -0.4f, 0f, 0.3f).GetComponent<Renderer>();
			details.medUnderlay = Make.Button("MedAction", pane.qualitySettings, 0f, 0f, 0.3f).GetComponent<Renderer>();
			details.hiUnderlay = Make.Button("HighAction", pane.qualitySettings, 0.4f, 0f, 0.3f).GetComponent<Renderer>();
			details.low = Make.Shadowed("Low", details.lowUnderlay, "NISKA");
			details.med = Make.Shadowed("Med", details.medUnderlay, "ŚREDNIA");
			details.hi = Make.Shadowed("High", details.hiUnderlay, "WYSOKA");
			// The loading text sits 0.1 in front of the quality buttons and starts hidden.
			details.loadingOverlay = Make.Hidden("QualityLoading", pane.qualitySettings, 0f, 0f, -0.1f);
			Make.Text("Label", details.loadingOverlay, "ŁADOWANIE...");
			pane.anchorAfterQuality = Make.Obj("AnchorAfterQuality", pane, 0f, -0.3f).transform;

			pane.steeringSettings = Make.Obj("SteeringSettings", pane, 0f, 0.3f);
			SettingsSteeringChange steering = Make.Add<SettingsSteeringChange>("SteeringToggle", pane.steeringSettings);
			Make.Box(steering.gameObject, 0.6f, 0.12f, 0.05f, false);
			// Only the two materials are kept, and each comes from its own half of the toggle.
			steering.gyroMaterial = Make.Look(Make.Obj("Gyro", steering, -0.15f, 0f), "SteeringGyro").sharedMaterial;
			steering.swipeMaterial = Make.Look(Make.Obj("Swipe", steering, 0.15f, 0f), "SteeringSwipe").sharedMaterial;

			Slider("Music", pane, -0.1f, true);
			Slider("Sound", pane, -0.3f, false);
			// Hidden from the start at the bottom of the pane.
			pane.fpsObject = Make.Hidden("Fps", pane, 0f, -0.9f);

			pane.logoutPopup = Make.Obj("LogoutPopup", pane, 0f, 0f, -0.3f);
			Make.Text("Question", pane.logoutPopup, "WYLOGOWAĆ?", 0f, 0.2f);
			Make.Button("ConfirmLogoutAction", pane.logoutPopup, -0.2f, -0.1f, 0.3f);
			Make.Button("HideLogoutPopup", pane.logoutPopup, 0.2f, -0.1f, 0.3f);
			pane.logoutPopup.SetActive(false);

			pane.gameObject.SetActive(false);
			return pane;
		}

		/// <summary>
		/// Builds one volume row: a bar at x -0.3 and a handle 0.05 in front of it with a 0.1 box.
		/// startX and endX give the handle a travel 0.6 wide, from -0.3 to 0.3. music chooses
		/// whether the slider is marked as the music slider.
		/// </summary>
		static void Slider(string name, SettingsPane pane, float y, bool music)
		{
			GameObject row = Make.Obj(name, pane, 0f, y);
			Transform bar = Make.Obj("Bar", row, -0.3f, 0f).transform;
			Make.Look(bar.gameObject, "VolumeBar");
			VolumeSlider slider = Make.Add<VolumeSlider>(name + "Slider", row, 0f, 0f, -0.05f);
			Make.Box(slider.gameObject, 0.1f, 0.1f, 0.05f, false);
			slider.isMusic = music;
			slider.startX = -0.3f;
			slider.endX = 0.3f;
			slider.bar = bar;
		}

		static ShopPane Shop(UIControl ui, CapItemManager items, CapShadow capShadow)
		{
			ShopPane pane = Make.Add<ShopPane>("ShopPane", ui, 0f, 0f, -0.2f);
			Make.Button("HideShopAction", pane, 0.5f, 0.88f, 0.15f, 0.15f);
			pane.buttonFlipper = Flipper(pane, 0.7f);

			PowerupPane powerups = Make.Add<PowerupPane>("PowerupPane", pane);
			powerups.rollerEndCoord = 1.2f;
			// At z 0.2 the touch area lies behind the item buttons, so those buttons stay in front
			// of it. The 1.3 by 1.4 box covers most of the pane.
			RollerControl touch = Make.Add<RollerControl>("ItemsTouch", powerups, 0f, -0.1f, 0.2f);
			Make.Box(touch.gameObject, 1.3f, 1.4f, 0.05f, false);
			powerups.roller = Make.Add<Roller>("Items", powerups);
			touch.roller = powerups.roller;
			// One array instance is handed to all four upgradable items, so a change to one item's
			// tiers shows in all four.
			int[] tiers = { 500, 1000, 2000, 4000, 8000, 16000 };
			// The rows step down 0.25, from 0.45 for Turbo to -0.8 for ExtraLife.
			Upgrade(Make.Add<TurboPowerupItem>("Turbo", powerups.roller, 0f, 0.45f), tiers);
			Upgrade(Make.Add<MagnetPowerupItem>("Magnet", powerups.roller, 0f, 0.2f), tiers);
			Upgrade(Make.Add<DoubleCoinsPowerupItem>("DoubleCoins", powerups.roller, 0f, -0.05f), tiers);
			Upgrade(Make.Add<ExtraTimePowerupItem>("ExtraTime", powerups.roller, 0f, -0.3f), tiers);
			Item(Make.Add<LevelPowerupItem>("LevelUp", powerups.roller, 0f, -0.55f), 5000);
			Item(Make.Add<LifePowerupItem>("ExtraLife", powerups.roller, 0f, -0.8f), 1000);
			pane.powerupPane = powerups;

			ItemSetPane outfits = Make.Add<ItemSetPane>("ItemSetPane", pane);
			outfits.manager = items;
			outfits.capShadow = capShadow;
			// Two name texts share the same spot, and so do the two price texts below.
			outfits.nameDisplay = new TextMesh[] { Make.Text("Name0", outfits, "", 0f, 0.4f), Make.Text("Name1", outfits, "", 0f, 0.4f) };
			outfits.nameUnderlayMat = Make.Look(Make.Obj("NameUnderlay", outfits, 0f, 0.4f, 0.01f), "NameUnderlay").sharedMaterial;
			outfits.button = Make.Button("ClickedAction", outfits, 0f, -0.5f);
			outfits.buyButton = Make.Text("Buy", outfits.button, "KUP").gameObject;
			outfits.priceDisplay = new TextMesh[] { Make.Text("Price0", outfits.buyButton, "", 0f, 0.2f), Make.Text("Price1", outfits.buyButton, "", 0f, 0.2f) };
			outfits.useButton = Make.Text("Use", outfits.button, "UŻYJ").gameObject;
			Make.Button("SwitchLeft", outfits, -0.5f, 0f, 0.15f, 0.3f);
			Make.Button("SwitchRight", outfits, 0.5f, 0f, 0.15f, 0.3f);
			// Parented under the cap anchor's parent, outside the UI tree, 3 further along z, and
			// hidden.
			outfits.capDisplayComps = Make.Hidden("ShopCapDisplay", items.cap.anchor.parent, 0f, 0f, 3f);
			Make.Look(outfits.capDisplayComps, "Pedestal");
			pane.itemSetPane = outfits;

			pane.gameObject.SetActive(false);
			return pane;
		}

		/// <summary>
		/// Wires one shop row: the count on the left at -0.4, the price at 0.1, the buy button at
		/// 0.4 and a small flip button at -0.55. It also adds a hidden info panel labelled with the
		/// object's name in capitals, so "Magnet" becomes "MAGNET".
		/// </summary>
		static void Item(PowerupItem item, int price)
		{
			item.numberDisplay = Make.Text("Number", item, "0", -0.4f, 0f);
			item.priceDisplay = Make.Shadowed("Price", item, "", 0.1f, 0f);
			item.price = price;
			item.purchaseButton = Make.Button("ClickedAction", item, 0.4f, 0f, 0.25f);
			Make.Button("FlipAction", item, -0.55f, 0f, 0.1f, 0.1f);
			item.infoPane = Make.Hidden("Info", item, 0f, 0f, -0.02f);
			Make.Text("Text", item.infoPane, item.name.ToUpperInvariant());
		}

		/// <summary>
		/// Adds six level dots stepping 0.05 right from -0.3, the last at -0.05, then builds the
		/// common row. The starting price is the first tier, 500 here, so priceTiers must hold at
		/// least one entry.
		/// </summary>
		static void Upgrade(UpgradablePowerupItem item, int[] priceTiers)
		{
			item.priceTiers = priceTiers;
			item.levelIndicators = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				item.levelIndicators[i] = Make.Obj("Level" + (i + 1), item, -0.3f + 0.05f * i, -0.07f);
				Make.Look(item.levelIndicators[i], "LevelDot");
			}
			Item(item, priceTiers[0]);
		}

		/// <summary>
		/// The pane's two tab buttons and the flipper that marks the chosen one.
		/// </summary>
		static ButtonFlipper Flipper(Component pane, float y)
		{
			Make.Button("SwitchToFirstPageAction", pane, -0.25f, y, 0.4f);
			Make.Button("SwitchToSecondPageAction", pane, 0.25f, y, 0.4f);
			ButtonFlipper flipper = Make.Add<ButtonFlipper>("ButtonFlipper", pane, 0f, y, 0.01f);
			flipper.firstChosen = Make.Obj("FirstChosen", flipper, -0.25f, 0f);
			Make.Look(flipper.firstChosen, "TabChosen");
			flipper.secondChosen = Make.Hidden("SecondChosen", flipper, 0.25f, 0f);
			Make.Look(flipper.secondChosen, "TabChosen");
			return flipper;
		}

		static StatsPane StatsScreen(UIControl ui)
		{
			StatsPane pane = Make.Add<StatsPane>("StatsPane", ui, 0f, 0f, -0.2f);
			Make.Button("HideStatsAction", pane, 0.5f, 0.88f, 0.15f, 0.15f);
			pane.buttonFlipper = Flipper(pane, 0.7f);

			pane.statsPage = Make.Obj("StatsPage", pane);
			StatsPage page = pane.statsPage.AddComponent<StatsPage>();
			// Two empty, named meshes that the tab mesh filters switch between.
			page.activeUnderlayMesh = new Mesh { name = "TabActive" };
			page.inactiveUnderlayMesh = new Mesh { name = "TabInactive" };
			// These tabs reuse the flipper's page actions. The single-run tab starts with the
			// active mesh and the total tab with the inactive one, which matches the single-run
			// page being visible at start.
			GameObject singleTab = Make.Button("SwitchToFirstPageAction", page, -0.25f, 0.5f, 0.4f);
			page.singleRunMeshFilter = singleTab.AddComponent<MeshFilter>();
			page.singleRunMeshFilter.sharedMesh = page.activeUnderlayMesh;
			page.singleRunLabel = Make.Shadowed("SingleRunLabel", singleTab, "REKORDY");
			GameObject totalTab = Make.Button("SwitchToSecondPageAction", page, 0.25f, 0.5f, 0.4f);
			page.totalMeshFilter = totalTab.AddComponent<MeshFilter>();
			page.totalMeshFilter.sharedMesh = page.inactiveUnderlayMesh;
			page.totalLabel = Make.Shadowed("TotalLabel", totalTab, "ŁĄCZNIE");
			RollerControl touch = Make.Add<RollerControl>("StatsTouch", page, 0f, -0.2f, 0.2f);
			Make.Box(touch.gameObject, 1.3f, 1.2f, 0.05f, false);
			page.roller = Make.Add<Roller>("StatsList", page);
			touch.roller = page.roller;
			// The total page starts hidden, and the single-run page built below stays visible.
			page.totalPage = Make.Hidden("TotalPage", page.roller);
			Stats.Stat[] totals =
			{
				Stats.Stat.OverallDistance, Stats.Stat.OverallPoints, Stats.Stat.OverallCoins,
				Stats.Stat.OverallRunTime, Stats.Stat.OverallRuns, Stats.Stat.OverallJumps,
				Stats.Stat.OverallSlides, Stats.Stat.OverallMinigamesWon, Stats.Stat.FingerDistanceTravelled,
				Stats.Stat.ContestsWon, Stats.Stat.TotalPlayersDistance
			};
			StatRows(page.totalPage, totals);
			page.singleRunPage = Make.Obj("SingleRunPage", page.roller);
			Stats.Stat[] records =
			{
				Stats.Stat.RecordDistance, Stats.Stat.RecordPoints, Stats.Stat.RecordCoins,
				Stats.Stat.RecordRunTime, Stats.Stat.RecordJumps, Stats.Stat.RecordSlides
			};
			StatRows(page.singleRunPage, records);

			// There are 18 achievement rows in all (5+5+1+1+3+3). Each sits 0.088 below the last,
			// starting at 0.56, so row 17 lands near -0.94.
			pane.achievPage = Make.Hidden("AchievPage", pane);
			int row = 0;
			int[] tiers = { 5, 5, 1, 1, 3, 3 };
			for (int type = 0; type < tiers.Length; type++)
			{
				for (int tier = 1; tier <= tiers[type]; tier++)
				{
					AchievItem item = Make.Add<AchievItem>("Achiev" + type + "_" + tier, pane.achievPage, 0f, 0.56f - 0.088f * row++);
					// The type index is cast straight to Achievements.Type, so tiers must list the
					// types in that enum's order.
					item.achievType = (Achievements.Type)type;
					item.achievTier = tier;
					// shareID is 100 + 10 × type + tier, so type 2, tier 1 gives 121. IDs stay
					// distinct while every tier count is below 10.
					item.shareID = 100 + 10 * type + tier;
					item.achievNameDisplay = Make.Shadowed("Name", item, "", -0.2f, 0.02f);
					item.achievDescDisplay = Make.Shadowed("Description", item, "", -0.2f, -0.03f);
					item.medal = Make.Obj("Medal", item, -0.55f, 0f);
					Make.Look(item.medal, "Medal");
					item.shareButton = Make.Button("ShareAction", item, 0.5f, 0f, 0.15f, 0.08f);
				}
			}

			pane.loadingOverlay = Make.Hidden("StatsLoading", pane, 0f, 0f, -0.1f);
			Make.Text("Label", pane.loadingOverlay, "ŁADOWANIE...");
			pane.gameObject.SetActive(false);
			return pane;
		}

		/// <summary>
		/// Builds one row per stat, 0.12 apart starting at y 0.3, so the 11 totals end at 0.3 − 1.2
		/// = -0.9. The enum name serves as both the object name and the label.
		/// </summary>
		static void StatRows(GameObject page, Stats.Stat[] stats)
		{
			for (int i = 0; i < stats.Length; i++)
			{
				StatsItem item = Make.Add<StatsItem>(stats[i].ToString(), page, 0f, 0.3f - 0.12f * i);
				item.currentType = stats[i];
				Make.Text("Label", item, stats[i].ToString(), -0.3f, 0f);
				item.statsDisplay = Make.Shadowed("Value", item, "", 0.25f, 0f);
				Make.Button("ShareAction", item, 0.5f, 0f, 0.15f, 0.08f);
			}
		}

		static RankingPane RankingScreen(UIControl ui)
		{
			RankingPane pane = Make.Add<RankingPane>("RankingPane", ui, 0f, 0f, -0.2f);
			Make.Button("HideRankingsAction", pane, 0.5f, 0.88f, 0.15f, 0.15f);
			pane.buttonFlipper = Flipper(pane, 0.7f);
			// Only this first ranking is flagged as the contest ranking.
			pane.firstRanking = Make.Add<Ranking>("ContestRanking", pane);
			pane.firstRanking.isContest = true;
			pane.secondRanking = Make.Add<Ranking>("OverallRanking", pane);

			RollerControl touch = Make.Add<RollerControl>("RankingTouch", pane, 0f, -0.3f, 0.2f);
			Make.Box(touch.gameObject, 1.3f, 1.2f, 0.05f, false);
			// The list starts hidden further down, and nextItemY of 0.3 and itemHeight of 0.15 are
			// set on it.
			RollingList list = Make.Add<RollingList>("RollingList", pane, 0f, 0f);
			touch.roller = list;
			list.items = new List<RollingListItem>();
			list.nextItemY = 0.3f;
			list.itemHeight = 0.15f;
			list.itemPrefab = RankingRow();
			list.cups = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				// The cups are named Cup1 to Cup3 for indices 0 to 2, and each starts hidden.
				list.cups[i] = Make.Hidden("Cup" + (i + 1), list).transform;
				Make.Look(list.cups[i].gameObject, "Cup" + (i + 1));
			}
			list.gameObject.SetActive(false);
			pane.rollingList = list;

			pane.loadingLabel = Make.Hidden("LoadingLabel", pane);
			Make.Text("Label", pane.loadingLabel, "ŁADOWANIE...");
			pane.errorLabel = Make.Hidden("ErrorLabel", pane);
			Make.Text("Label", pane.errorLabel, "BŁĄD POŁĄCZENIA");
			// Both notifications share the spot at y 0.5 and start hidden. Only the active one
			// gets a link button.
			pane.contestActiveNotif = Notification("ContestActive", pane);
			pane.contestInactiveNotif = Notification("ContestInactive", pane);
			Make.Button("OpenURLAction", pane.contestActiveNotif, 0.5f, 0f, 0.15f, 0.1f);
			pane.friendInviteBonusDisplay = Make.Hidden("FriendInviteBonus", pane, 0f, -0.85f);
			Make.Text("Label", pane.friendInviteBonusDisplay, "+1000", -0.3f, 0f);
			Make.Button("InviteFriendsAction", pane.friendInviteBonusDisplay, 0.2f, 0f);
			pane.loginFBPrompt = Make.Hidden("LoginFBPrompt", pane, 0f, 0.5f);
			Make.Text("Label", pane.loginFBPrompt, "POŁĄCZ Z FACEBOOKIEM", -0.1f, 0f);
			Make.Button("ShowAcceptEULAPopup", pane.loginFBPrompt, 0.45f, 0f, 0.2f);
			pane.gameObject.SetActive(false);
			return pane;
		}

		static RankingNotification Notification(string name, RankingPane pane)
		{
			RankingNotification notification = Make.Add<RankingNotification>(name, pane, 0f, 0.5f);
			notification.titleDisplay = Make.Text("Title", notification, "", 0f, 0.05f);
			notification.messageDisplay = Make.Text("Message", notification, "", 0f, -0.05f);
			notification.gameObject.SetActive(false);
			return notification;
		}

		/// <summary>
		/// Builds the row template at the scene root and passes it through Make.Prefab. The rank
		/// text and the contest cup share x -0.55.
		/// </summary>
		static GameObject RankingRow()
		{
			RollingListItem row = Make.Obj("RankingRow", null).AddComponent<RollingListItem>();
			row.rankDisplay = Make.Text("Rank", row, "", -0.55f, 0f);
			row.iconAndName = Make.Obj("IconAndName", row, -0.5f, 0f).transform;
			row.fbIcon = Make.Obj("FBIcon", row.iconAndName);
			Make.Look(row.fbIcon, "FBIcon");
			row.nameDisplay = Make.Text("Name", row.iconAndName, "", 0.1f, 0f);
			row.pointsDisplay = Make.Text("Points", row, "", 0.45f, 0f);
			row.cup = Make.Obj("ContestCup", row, -0.55f, 0f);
			Make.Look(row.cup, "ContestCup");
			return Make.Prefab(row.gameObject);
		}

		static InfoPane Info(UIControl ui)
		{
			InfoPane pane = Make.Add<InfoPane>("InfoPane", ui);
			pane.control = ui;
			// Three page textures. The page plane sits 0.05 behind the buttons, and its material
			// is kept as pageMat.
			pane.pages = new Texture2D[] { Make.Tex("InfoPage1"), Make.Tex("InfoPage2"), Make.Tex("InfoPage3") };
			pane.pagePlane = Make.Obj("Page", pane, 0f, 0f, 0.05f).transform;
			pane.pageMat = Make.Look(pane.pagePlane.gameObject, "InfoPage").sharedMaterial;
			Make.Button("PageDownAction", pane, -0.45f, -0.85f, 0.2f);
			Make.Button("PageUpAction", pane, 0.45f, -0.85f, 0.2f);
			Make.Button("InfoCloseAction", pane, 0.5f, 0.88f, 0.15f, 0.15f);
			pane.gameObject.SetActive(false);
			return pane;
		}

		/// <summary>
		/// A popup prefab as Popup.Create loads it: title, message and its buttons.
		/// </summary>
		static GameObject PopupPrefab(string name)
		{
			Popup popup = Make.Obj(name, null).AddComponent<Popup>();
			// The material takes the prefab's own name.
			Make.Look(popup.gameObject, name);
			popup.titleDisplay = Make.Text("Title", popup, "", 0f, 0.35f);
			popup.messageDisplay = Make.Shadowed("Message", popup, "", 0f, 0.15f);
			popup.shareButton = Make.Button("ShareAction", popup, -0.25f, -0.3f, 0.3f);
			popup.inviteFriendsButton = Make.Button("ShareAction", popup, -0.25f, -0.3f, 0.3f);
			popup.actionButton = Make.Button("OpenURLAction", popup, 0.25f, -0.3f, 0.3f);
			popup.closeButton = Make.Button("CloseAction", popup, 0.5f, 0.5f, 0.12f, 0.12f);
			popup.okButton = Make.Button("CloseAction", popup, 0f, -0.55f, 0.3f);
			return popup.gameObject;
		}
	}
}
