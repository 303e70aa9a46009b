/*
 * Coordinates the whole UI and serves as the static instance other scripts call. Init must run
 * first: it stores the GameController, sets instance, chooses between the main menu and
 * registration, and initializes the overlays. Menu actions toggle panes and keep
 * mainMenu.isTopPane up to date. Game actions forward to GameController and move hardware back
 * handling and the PopupManager location between menu, game and game over.
 */
using UnityEngine;



public class UIControl : MonoBehaviour, IHardwareBackable
		{
	
	public static UIControl instance;
	GameController control;
	
	
	public ShadowedTextMesh coinsDisplay;
	public ShadowedTextMesh distanceDisplay;
	
	public GUIText coinsGUIDisplay;
	public GUIText coinsGUIDisplayShadow;
	
	public GameOverPane gameOverPane;
	public PausePane pausePane;
	
	public GameObject gameUI;
	public RecordPopup gameUIRecordPopup;
	public BailoutPrompt bailoutPrompt;
	public GameObject gameUIPauseButton;
	
	public MainPane mainMenu;

	public InfoPane infoPane;
	
	public SettingsPane settings;
	
	public ShopPane shop;
	public StatsPane statsPane;
	public RankingPane rankingPane;
	public RegisterPane registrationPane;
	
	public LoadingOverlay loadingOverlay;
	public ErrorOverlay errorOverlay;
	public SuccessOverlay successOverlay;
	
	public LevelIndicator levelIndicator;
	
	public AchievPopup achievPopup;
	
	public GameObject closePopup;
	
	public Comic comic;

	public MinigameCoinsPopup coinsPopup;
	
	public Countdown countdown;
	
	public FBProblemPopup fbProblemPopup;
	public FBAcceptEULAPopup fbAcceptEULAPopup;
	

	public void Init(GameController control){
		this.control = control;
		
		// instance is set here rather than in Awake, so UIControl.instance stays null until Init
		// is called.
		instance = this;
		
		if(User.IsRegistered()){
			ToggleMainOverlay(true);
				
		} else{
			ToggleMainOverlay(false);
			registrationPane.Toggle(true);
		}

		SetCoinCount(0);
		distanceDisplay.Text = "0";

		loadingOverlay.Init();
		errorOverlay.Init();
		successOverlay.Init();
		achievPopup.Init();
		registrationPane.Init();
		levelIndicator.Init();
		countdown.Init();
		fbProblemPopup.Init();
	
		TogglePauseButton(false);
		
		// This subscription is paired with the removal in OnDestroy.
		LogoutRequestor.LogoutSuccessfulEvent += UserLoggedOut;
	}
	
	
	void OnDestroy(){
		LogoutRequestor.LogoutSuccessfulEvent -= UserLoggedOut;
	}

	
	
	public void ToggleMainOverlay(bool enable){
		mainMenu.Toggle(enable);
		
		if(enable){
			// Only the main overlay registers this object, and its HardwareBackAction toggles the
			// close popup.
			HardwareBackHandler.Register(this);
			
			PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);
			
			ToggleGameUI(false);
			gameOverPane.Hide();
			pausePane.Hide();
			
		} else{
			HardwareBackHandler.Deregister(this);
		}
	}

	public void ToggleGameUI(bool enable){
		gameUI.SetActive(enable);
		
		if(enable){
			// Deregistering first keeps control registered only once, even when ToggleGameUI(true)
			// is called repeatedly.
			HardwareBackHandler.Deregister(control);
			HardwareBackHandler.Register(control);
			
			PopupManager.ChangedLocation(PopupManager.MenuLocation.Game);
		}
	}
	
	
	public void ShowBailoutPrompt(int cost){
		bailoutPrompt.Play(cost);
		
		gameUIRecordPopup.Stop();
	}
	
	
	public void BailoutAccepted(){
		control.Continue();
	}
	
	public void BailoutIgnored(){
		control.FinishRun();
	}

	
	public void ShowGameOverPane(int coins, int distance, int points){
		// An unregistered player who is online also gets the registration pane on top of the game
		// over pane.
		if(!User.IsRegistered() && Device.IsConnected()){
			registrationPane.Toggle(true);
		}
		
		gameUIRecordPopup.Stop();
		gameOverPane.Show(coins, distance, points);
		
		pausePane.Hide();
		
		PopupManager.ChangedLocation(PopupManager.MenuLocation.GameOver);

		ToggleGameUI(false);
	}
	
	public void HideGameOverPane(){
		gameOverPane.Hide();
	}
	
	public void TogglePauseButton(bool enable){
		gameUIPauseButton.SetActive(enable);
	}
	
	
	public void ShowRecordBeaten(int distance){
		gameUIRecordPopup.Play(distance);
	}
	
	
	public void SetCoinCount(int coins){
		coinsDisplay.Text = coins.ToString();
	}
	
	public void SetDistanceCount(int distance){
		distanceDisplay.Text = distance.ToString();
	}
	
	public void ExperinceGained(){
		levelIndicator.ExperienceGained();
	}

	public void Reset(){
		SetCoinCount(0);
		distanceDisplay.Text = "0";
		
		gameUIRecordPopup.Stop();
		bailoutPrompt.Hide();
	}
	
	
	public void PopupCoins(int coins){
		coinsPopup.Play(coins);
		coinsDisplay.Toggle(false);
		// The coin display is hidden while the coins popup plays and shown again 1.5 s later by
		// ShowCoinDisplays.
		this.Reinvoke(ShowCoinDisplays, 1.5f);
	}
	
	void ShowCoinDisplays(){
		coinsDisplay.Toggle(true);
	}
	
	
	public void PlayCountdown(){
		countdown.Play();
	}
	
	
	void UserLoggedOut(){
		ToggleMainOverlay(false);
		ToggleGameUI(false);
		settings.Toggle(false);
		
		registrationPane.Toggle(true);
		// A forced logout shows registration together with its logged-out notice.
		registrationPane.forceLoggedOutPopup.SetActive(true);
	}

	public void ShowComic(){
		comic.Toggle(true);
	}


	public void PlayAction(){
		mainMenu.Toggle(false);
		ToggleGameUI(true);
		control.StartGame();	
	}
	
	public void RetryAction(){
		control.RestartGame(true);
		gameOverPane.Hide();
		pausePane.Hide();
		ToggleGameUI(true);
	}
	
	
	public void BackToMainAction(){
		control.RestartGame(false);
		// The game's back handler is removed before the main overlay registers this object again.
		HardwareBackHandler.Deregister(control);
		ToggleMainOverlay(true);
	}

	
	public void ShowSettingsAction(){
		settings.Toggle(true);
	}
	
	public void HideSettingsAction(){
		settings.Toggle(false);
	}
	
	public void ShowRankingsAction(){
		rankingPane.Show();
		
		// isTopPane is false while a sub-pane is open, and each matching Hide action sets it back
		// to true.
		mainMenu.isTopPane = false;
	}
	
	public void HideRankingsAction(){
		rankingPane.Hide();
		
		mainMenu.isTopPane = true;
	}
	
	public void ShowStatsAction(){
		statsPane.Toggle(true);
		
		mainMenu.isTopPane = false;
	}
	
	public void HideStatsAction(){
		statsPane.Toggle(false);
		
		mainMenu.isTopPane = true;
	}
	
	public void ShowShopAction(){
		// The shop's PopupManager location is set here, while the stats pane sets its location
		// inside its own Toggle.
		PopupManager.ChangedLocation(PopupManager.MenuLocation.Shop);
		
		shop.Toggle(true);
		
		mainMenu.isTopPane = false;
	}
	
	public void HideShopAction(){
		shop.Toggle(false);
		
		mainMenu.isTopPane = true;
	}
	
	public void PauseAction(){
		// Pause requests are ignored whenever control.CanBePaused returns false.
		if(control.CanBePaused()){
			control.PauseGame();
			
			ToggleGameUI(false);
			
			pausePane.Show(control.CoinsCollected, control.DistanceTravelled);
		}
	}
	
	public void ResumeAction(){
		pausePane.Hide();
		ToggleGameUI(true);
		
		control.UnpauseGameAfterCountDown();
		
		countdown.Play();
	}

	
	void InfoAction(){
		// The info pane replaces the main overlay, which also deregisters back handling until
		// InfoCloseAction restores it.
		ToggleMainOverlay(false);
		infoPane.Toggle(true);
	}
	
	public void InfoCloseAction(){
		ToggleMainOverlay(true);
		infoPane.Toggle(false);
	}
	
	
	public void ShowAcceptEULAPopup(){
		fbAcceptEULAPopup.Toggle(true);
	}
	
	
	public void EULAAccepted(){
		// Accepting the EULA starts FB registration through the registration pane.
		registrationPane.RegisterFBAction();
		fbAcceptEULAPopup.Toggle(false);
	}
	
	public void EULANotAccepted(){
		fbAcceptEULAPopup.Toggle(false);
	}
	
	
	void ShareCurrentRunDataAction(){
		if(!User.HasFB()){
			if(Device.IsConnected()){
				ShowAcceptEULAPopup();
				
				// Removing before adding keeps one subscription. FBAdded then passes the run data
				// to control once login fires, and unsubscribes.
				User.LoggedIntoFB -= FBAdded;
				User.LoggedIntoFB += FBAdded;
				
			} else {
				ErrorOverlay.Show("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
			}
			
		} else{
			control.SetRunDataToShare();
		}
	}
	
	void FBAdded(){
		control.SetRunDataToShare();
		
		User.LoggedIntoFB -= FBAdded;
	}
	

	void SurveyAction(){
		if(Device.IsConnected()){
			SurveyManager.OpenSurveyURL();
		
		} else{
			ErrorOverlay.ShowNoNet();
		}
	}
	
	public void HardwareBackAction(){
		// The hardware back button only toggles the close popup. The app exits only through
		// QuitAction.
		if(closePopup.activeSelf){
			closePopup.SetActive(false);
			
		} else {
			closePopup.SetActive(true);
		}
	}
	
	void HideClosePopupAction(){
		closePopup.SetActive(false);
	}
	
	void QuitAction(){
		Application.Quit();
	}
}
