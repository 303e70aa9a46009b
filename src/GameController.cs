/*
 * Runs one endless-running session: in Awake it sets up its subsystems and subscribes to static
 * input, road, coin, obstacle, achievement, options and level-up events, then drives a Ready,
 * CountingDown, Playing and Finished state machine. Swipes become jumps, slides, lane changes or
 * queued turns on the Cap, and road-segment events decide when a queued turn is applied or the run
 * ends. A crash moves to Finished and offers a continue whose cost doubles each time; FinishRun
 * records stats and run data, and RestartGame saves that data and resets everything. Pausing,
 * powerups, minigames and the first-run tutorial all pause and resume the same components: iTween,
 * cap, town, timers, audio and the coin rotator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameController : MonoBehaviour, IHardwareBackable
{
	/// <summary>
	/// Ready waits for a tap or swipe, and CountingDown covers the 1.5 s delay before Run or
	/// UnpauseGame. Swipes steer and coins count only in Playing. Finished is entered on a crash or
	/// a missed final turn, and is left through Continue, UnpauseGame or Reset.
	/// </summary>
	private enum State { Ready, CountingDown, Playing, Finished }

	State currentState;

	public static GameController instance;
	public TownBuilder townBuilder;
	public Town town;
	public Cap cap;

	/// <summary>
	/// Set by TurnSegmentEntered. It gives the allowed turn sides, whether the road ends there, and
	/// the anchor for the next street; Continue reuses it after a loss at a turn.
	/// </summary>
	TurnRoadSegment currentTurn;
	bool canTurnLeft;
	bool canTurnRight;
	/// <summary>
	/// Set once a turn swipe is accepted, so StartTurning ignores later turn swipes.
	/// TurnThresholdReached and the next turn segment clear it.
	/// </summary>
	bool willTurn;
	Direction turnDir;

	public GameGyroControl gyroControl;
	/// <summary>
	/// When true, side swipes that are not turns do nothing, because the gyro moves the cap
	/// instead. The tutorial forces it false.
	/// </summary>
	bool steeringWithGyro;

	private int coinsCollected;
	/// <summary>
	/// The backing field holds an encoded value, so all reads and writes must go through the
	/// property. Setting 100 stores 38 ^ (100 - 95) = 35, and reading gives (35 ^ 38) + 95 = 100.
	/// </summary>
	public int CoinsCollected { get { return (coinsCollected ^ 38) + 95; } set { coinsCollected = 38 ^ value-95; } }
	/// <summary>
	/// Counts normal coins taken within 0.25 s of each other, capped at 15; it selects the coin
	/// sound index.
	/// </summary>
	int comboCoins;
	private int distanceTravelled;
	/// <summary>
	/// Encoded like CoinsCollected: a stored d reads as (d ^ 89) - 61, and a write stores 89 ^
	/// (value + 61).
	/// </summary>
	public int DistanceTravelled { get { return (distanceTravelled ^ 89) - 61; } set { distanceTravelled = 89 ^ value+61; } }
	/// <summary>
	/// Holds the scaled distance not yet converted to whole units; see AddDistanceTravelled.
	/// </summary>
	float distanceRemainder;

	public Transform coinAttractor;

	public StreetCompletionTimer streetTimer;
	public RunTimer runTimer;

	public CapItemManager capItemManager;
	public ParticleSystem dust;

	public PowerTimer powerTimer;
	public bool rocketEnabled;
	bool doubleCoinEnabled;
	bool magnetEnabled;
	bool invulnerable;
	private int nextContinueCost = 1;
	/// <summary>
	/// The field initializer of 1 reads back through this property as (1 ^ 45) - 13 = 31. Awake and
	/// Reset therefore assign NextContinueCost = 1 so that the encoded field holds a real cost of
	/// 1.
	/// </summary>
	private int NextContinueCost { get { return (nextContinueCost ^ 45) - 13; } set { nextContinueCost = 45 ^ value+13; } }
	
	bool isPaused;
	bool canBePaused;
	bool canExit;

	//last state
	bool lostAtTurn;
	/// <summary>
	/// Once true, StartCheckingForRecord no longer schedules checks, even after Continue; only
	/// Reset clears it.
	/// </summary>
	bool recordBeaten;

	RunData currentRunData;
	
	private List<int> unlockedAchievementIds = new List<int>();
	/// <summary>
	/// Holds per-run use counts indexed by PowerupClass.Power and sized by its Max member. They go
	/// into RunData.
	/// </summary>
	private int[] usedPowers = new int[(int)PowerupClass.Power.Max];

	public CoinRotator coinRotator;
	public PowerMagnetEffect magnetEffect;
	public PowerDoubleEffect doubleCoinEffect;
	public PowerLevelupEffect levelUpEffect;

	//minigame stuff
	public STouchSCamController mainTouchControl;
	public STouchSCamController minigameTouchControl;
	/// <summary>
	/// Captured by PauseGame and GameOver and restored by UnpauseGame and Continue, so minigame
	/// touch input comes back only if it was on before.
	/// </summary>
	bool wasMinigameTouchActiveWhenPaused;
	public LetterMinigame letterMinigame;
	public WordMinigame wordMinigame;
	/// <summary>
	/// Set by a minigame coin. The next executed Turn then builds a word-minigame street instead of
	/// a normal one.
	/// </summary>
	bool shouldBuildMinigameStreetNext;
	public OrderMinigame orderMinigame;
	public bool orderMinigameActive;

	public AudioControl audioControl;
	public UIControl ui;

	int slidesInRun;
	int jumpsInRun;

	int minigamesWon;

	//tutorial
	bool tutorialCanTurnLeft;
	bool tutorialCanTurnRight;
	bool tutorialCanJump;
	bool tutorialCanSlide;
	/// <summary>
	/// Set to 0 by TutorialStart and moved through steps 1 to 10 by SwitchToTutorialStep.
	/// </summary>
	int currentTutorialStep;
	public TutorialArrow tutorialArrow;

	public Collider[] tutorialColliders;

	bool godMode;
	
	void Awake() 
	{
		// Global.Init runs first, and instance is assigned before the subsystem Init calls that
		// receive this controller.
		Global.Init();
		GameController.instance = this;

		TrackingBinding.SendTracks();
		FlurryUniversal.Init();
		AdsControl.Create();

		townBuilder.Init(this, town);
		ui.Init(this);
		gyroControl.Init(this);
		town.Init(this);
		streetTimer.Init(this);
		powerTimer.Init(this);
		runTimer.Init(this);
		letterMinigame.Init(this);
		wordMinigame.Init(this);
		orderMinigame.Init(this);
		capItemManager.CreateItems();

		Time.timeScale = 1;

		// Assigned through the encoding properties so the fields hold a real zero; a raw 0 in
		// coinsCollected would read as 133.
		DistanceTravelled = 0;
		CoinsCollected = 0;
		NextContinueCost = 1;

		// These are static events, so OnDestroy must remove the handlers, or the destroyed
		// controller would still receive them.
		RegisterForEvents();
	}

	void OnDestroy() {
		UnregisterFromEvents();
	}

	void Start() 
	{		
		steeringWithGyro = Options.SteeringWithGyro;
		// The first street exists before any run starts, so the Ready screen already has a road.
		townBuilder.BuildFirstStreet();

		System.GC.Collect();

		Global.LateInit();
	}

	public void StartGame()
	{
		currentState = State.CountingDown;
		ui.PlayCountdown();
		// Run starts after 1.5 s, the same span as the countdown UI.
		this.Invoke(Run, 1.5f);
	}

	void Run()
	{
		currentState = State.Playing;
		town.Run();
		cap.Run();
		audioControl.PlayBGM();
		if (steeringWithGyro) {
			gyroControl.StartGyro();
		}
		streetTimer.Restart();
		runTimer.Run();
		ui.TogglePauseButton(true);

		// Per-run counters are reset here rather than in Reset, so Continue keeps them across a
		// revive.
		slidesInRun = 0;
		jumpsInRun = 0;
		minigamesWon = 0;
		unlockedAchievementIds = new List<int>();
		coinRotator.Run();
		PopupManager.ChangedLocation(PopupManager.MenuLocation.Game);

		StartCheckingForRecord();

		dust.Play();

		canBePaused = true;

		letterMinigame.StartNewPhrase();

		// The tutorial starts last so it can override the canBePaused flag and the gyro start set
		// above.
		if (!PlayerInfo.tutorialCompleted){
			TutorialStart();
		}

		ErrorOverlay.suppressErrors = true;
	}

	void StartCheckingForRecord(){
		// Skipped when no record exists yet (RecordDistance 0) or the record is already beaten.
		// Otherwise it polls once a second, starting after 1 s.
		if (Stats.RecordDistance != 0 && !recordBeaten){
			this.InvokeRepeating(CheckForRecord, 1, 1);
		}
	}

	void StartCheckingForAchievs(){
		this.InvokeRepeating(CheckForAchievs, 2, 5);
	}

	public void RestartGame(bool startNew)
	{
		// Pending run data is stored before Reset. With startNew false the game stays in Ready.
		SaveRunData();
		ui.HideGameOverPane();
		Reset();
		
		System.GC.Collect();
		if (startNew){
			StartGame();
		}
	}
	
	public void SetReady()
	{
		if (currentState == State.Finished) {
			RestartGame(true);
		} else {
			currentState = State.Ready;
		}
	}
	
	/// <summary>
	/// Jump and slide counts rise only when the cap reports that the move happened. A side swipe
	/// turns if the current segment allows that side; otherwise it changes lane, unless gyro
	/// steering is on. Outside Playing, any swipe acts as a tap.
	/// </summary>
	public void SwipeFired(Direction direction)
	{	
		if (currentState == State.Playing) {
			audioControl.PlaySwipe();
			
			switch (direction) {
			case Direction.Forward:
				if (cap.Jump()) {
					jumpsInRun++;
				}
				break;
			case Direction.Backward: 
				if (cap.Slide()) {
					slidesInRun++;
				}				
				break;
			case Direction.Left: 
				if (canTurnLeft) {
					StartTurning(direction);
				} else if (!steeringWithGyro) {
					cap.ChangeLane(Side.Left);
				}
				break;
			case Direction.Right:
				if (canTurnRight) {
					StartTurning(direction);
				} else if (!steeringWithGyro) {
					cap.ChangeLane(Side.Right);
				}
				break;					
			}
		} else {
			Tapped();
		}	
	}

	public void Tapped()
	{
		if (currentState == State.Ready) {
			StartGame();
		}
	}
	
	void StartTurning(Direction direction)
	{
		// Only the first accepted turn swipe on a segment counts. cap.Turn starts the move, but
		// the town changes direction only at the threshold.
		if (!willTurn) {
			cap.Turn(direction);
			turnDir = direction;
			willTurn = true;
		}
	}

	void TurnSegmentEntered(TurnRoadSegment turnSegment)
	{
		currentTurn = turnSegment;
		willTurn = false;
		// The allowed sides are read when the segment is entered and stay in force until
		// TurnThresholdReached clears them.
		canTurnLeft = currentTurn.CanTurnLeft();
		canTurnRight = currentTurn.CanTurnRight();
	}

	void FinalTurnSegmentExited()
	{
		townBuilder.CleanupLastStreet();
	}
	
	/// <summary>
	/// There are three cases. With a queued turn, the turn is applied. On a final segment with no
	/// queued turn, an invulnerable runner is turned automatically (left if allowed, else right);
	/// otherwise the road-end loss is triggered. On a non-final segment with no queued turn, the
	/// runner simply goes straight on.
	/// </summary>
	void TurnThresholdReached()
	{
		if (willTurn) {
			Turn();
		} else if (currentTurn.IsFinal()){
			if (IsInvulnerable()) {
				if (canTurnLeft) {
					turnDir = Direction.Left;
				} else {
					turnDir = Direction.Right;
				}
				Turn();
			} else {
				RoadEndHit();
			}
		}
		
		// Cleared in every case, so swipes on the following straight change lanes instead of
		// turning.
		canTurnLeft = false;
		canTurnRight = false;
		willTurn = false;
	}
	
	void Turn()
	{		
		cap.FinishTurn();
		town.ChangeDirection(turnDir);
		CheckForAchievs();
		if (!shouldBuildMinigameStreetNext) {
			// The new street hangs off the anchor for the chosen side. The word-minigame branch
			// slows the town to 0.7 until WordMinigameFinished restores speed 1 on failure.
			townBuilder.BuildStreetFrom(currentTurn.GetNextSegmentAnchor(turnDir), 8);
		} else {
			shouldBuildMinigameStreetNext = false;
			wordMinigame.StartNewMinigame();
			cap.SwitchToMinigameMode();
			town.ChangeSpeed(0.7f);
			townBuilder.BuildMinigameStreet(currentTurn.GetNextSegmentAnchor(turnDir), wordMinigame.GetWordGrid(), wordMinigame.GetCorrectWordIndices());
		}
		// Set only after the next street is built from this segment's anchor.
		currentTurn.shouldCleanAfterItself = true;
		streetTimer.Restart();
	}
	
	void CoinPickedUp(Coin coin) 
	{
		// Coins touched outside Playing, for example after a crash, are ignored entirely.
		if (currentState == State.Playing) {
			switch (coin.type){
			case Coin.Type.Normal:
				// A double-coins powerup makes each normal coin count 2.
				CoinsCollected += doubleCoinEnabled ? 2 : 1;
				ui.SetCoinCount(CoinsCollected);
				
				comboCoins++;
				if (comboCoins > 15) {
					comboCoins = 15;
				}
				// Each coin pushes back the 0.25 s reset, so a quick chain keeps rising. The third
				// coin in a chain plays sound index 2, and from the fifteenth on, index 14 is
				// played every time.
				this.Reinvoke(ResetCoinCombo, 0.25f);
				audioControl.PlayCoinSound(comboCoins-1);
				coin.AttractTowards(coinAttractor);
				ui.ExperinceGained();
				break;
			case Coin.Type.Rocket:
				coin.Remove();
				PickedUpRocket();
				break;
			case Coin.Type.Magnet:
				coin.Remove();
				PickedUpMagnet();
				break;
			case Coin.Type.DoubleCoins:
				coin.Remove();
				PickedUpDoubleCoins();
				break;
			case Coin.Type.Letter:
				coin.Remove();
				PickedUpLetter();
				break;
			case Coin.Type.Minigame:
				coin.Remove();
				MinigameCoinPickedUp();
				break;
			}
		}
	}
	
	void ResetCoinCombo() 
	{
		comboCoins = 0;
	}
	
	void ObstacleHit(Obstacle obstacle, bool frontObstacle)
	{
		// Has no effect while invulnerable. An evadable obstacle bumps the cap sideways when its x
		// offset from the obstacle exceeds 4 units: a cap at x 5 against an obstacle at x 0 gives
		// xDelta 5 and an evade to the right. An offset within plus or minus 4 is a crash.
		if (!IsInvulnerable()) {
			if (obstacle.canBeEvaded){
				//for now it is assumed that all observable obstacles take two lanes
				float xDelta = cap.anchor.position.x - obstacle.transform.position.x;
				if (xDelta > 4){
					audioControl.PlayBump();
					cap.Evade(Side.Right);
				} else if (xDelta < -4){
					audioControl.PlayBump();
					cap.Evade(Side.Left);
				} else {
					//that's where our detection system fails miserably
					//but if the player got here, he is in the wrong place at the wrong time
					//so now it is fair to clobber him
					CouldntEvadeObstacleHit(obstacle.hitAnimPlayPoint, frontObstacle);
				}

			} else {			
				CouldntEvadeObstacleHit(obstacle.hitAnimPlayPoint, frontObstacle);
			}
		}
	}

	void CouldntEvadeObstacleHit(Transform animPlayPoint, bool front = true)
	{
		// The Finished guard stops a second hit from playing another animation and calling
		// GameOver twice. A front hit plays at the given point, while a trip plays without one;
		// StreetTimeout passes null with the front default.
		if (currentState != State.Finished) {
			if (front) {
				cap.PlayObstacleHit(animPlayPoint);
			} else {
				cap.PlayObstacleTrip(null);
			}
			GameOver();
		}

	}
	
	void RoadObstacleHit(Transform playAnimPoint, bool front) {
		if (!IsInvulnerable() && currentState != State.Finished) {
			if (front) {
				cap.PlayObstacleHit(playAnimPoint);
			} else {
				cap.PlayObstacleTrip(playAnimPoint);
			}
			GameOver();
		} 
	}
	
	void RoadEndHit()
	{
		if (!IsInvulnerable()) {
			// Finished is set at once so later hits are ignored, while GameOver waits 0.1 s in
			// SidewalkReached. lostAtTurn tells Continue to build a street off the turn.
			lostAtTurn = true;
			cap.PlayRoadEnd();
			currentState = State.Finished;
			gyroControl.StopGyro();
			ui.TogglePauseButton(false);
			this.Reinvoke(SidewalkReached, 0.1f);
		}
	}
	
	void SidewalkReached()
	{
		// Runs GameOver only if lostAtTurn is still set.
		if (lostAtTurn) {
			GameOver();
		}
	}
	
	bool IsInvulnerable() 
	{
		// Covers the rocket flag, the post-rocket grace period, invulnerability granted by the
		// cap's animation, and godMode.
		return invulnerable || cap.invulnerableFromAnim || godMode;
	}
	
	public void ChangeTownSpeed(float factor)
	{
		town.ChangeSpeed(factor);
	}
	
	public void AddDistanceTravelled(float distance)
	{
		// Raw distance is scaled by 0.15; whole units move into DistanceTravelled and the fraction
		// carries over. A distance of 10 from a remainder of 0 gives 1.5, which adds 1 and keeps
		// 0.5.
		distanceRemainder += distance * 0.15f;
		if (distanceRemainder > 1) {
			// A remainder above 10 is cut to just over 1 before conversion. For example, 25.3
			// becomes 1.3, so one oversized step adds a single unit.
			if (distanceRemainder > 10){//all weird cases
				distanceRemainder -= distanceRemainder.ToFloorInt() - 1;	
			}
			int distInt = distanceRemainder.ToFloorInt();
			DistanceTravelled += distInt;
			distanceRemainder -= distInt;
		}
		ui.SetDistanceCount(DistanceTravelled);
	}

	void CheckForRecord()
	{
		if (DistanceTravelled > Stats.RecordDistance) {
			RecordBeaten();
		}
	}

	private void RecordBeaten()
	{
		// The popup and sound are skipped after a crash, but the flag is set and polling stops
		// either way.
		if (currentState != State.Finished) {
			ui.ShowRecordBeaten(DistanceTravelled);
			audioControl.PlayRecordBeaten();
		}
		recordBeaten = true;
		this.CancelInvoke(CheckForRecord);
	}
	
	private void CheckForAchievs(){
		// Overall achievements are tested against the stored totals plus this run's values. It
		// runs on every turn and at GameOver.
		int points = GameHelper.CalcPoints(CoinsCollected, DistanceTravelled);
		Achievements.TryUnlocking(Achievements.Type.Points, Stats.OverallPoints + points);
		Achievements.TryUnlocking(Achievements.Type.Coins, Stats.OverallCoins + CoinsCollected);
		Achievements.TryUnlocking(Achievements.Type.Slides, slidesInRun);
		Achievements.TryUnlocking(Achievements.Type.Jumps, jumpsInRun);
		Achievements.TryUnlocking(Achievements.Type.OverallSlides, Stats.OverallSlides + slidesInRun);
		Achievements.TryUnlocking(Achievements.Type.OverallJumps, Stats.OverallJumps + jumpsInRun);
	}
	
	public void StreetTimeout()
	{
		CouldntEvadeObstacleHit(null);
	}
	
	public void MinutePassed()
	{
		// Each call raises the town's base speed by 2.
		town.IncreaseBaseSpeed(2);
	}
	
	private void Reset() 
	{
		// Returns every subsystem to its pre-run state. The continue cost goes back to 1, and the
		// argument-less CancelInvoke drops this behaviour's pending Invoke calls.
		currentState = State.Ready;
		
		town.Reset();
		townBuilder.Reset();		
		cap.Reset();
		rocketEnabled = false;
		doubleCoinEnabled = false;
		doubleCoinEffect.Stop();
		ToggleMagnet(false);
		ui.Reset();
		SwipeController.ResetTotalDistance();
		
		CoinsCollected = 0;
		DistanceTravelled = 0;
		NextContinueCost = 1;

		usedPowers = new int[(int)PowerupClass.Power.Max];
		
		gyroControl.StopGyro();
		audioControl.Reset();
		
		lostAtTurn = false;
		recordBeaten = false;
		isPaused = false;
		canBePaused = false;
		ui.TogglePauseButton(false);
		canExit= false;
		invulnerable = false;
		orderMinigameActive = false;
		shouldBuildMinigameStreetNext = false;
		minigameTouchControl.Toggle(false);
		mainTouchControl.Toggle(true);
		coinRotator.Reset();
		dust.Stop();
		CancelInvoke();

		ErrorOverlay.suppressErrors = false;
	}
	
	void GameOver()
	{
		//called both when runner was too slow and when runner evaded, but crashed
		CheckForAchievs();
		// UnpauseGame acts only if the game is paused, so a crash during a paused tutorial or
		// minigame still resumes iTween and the timers; it sets Playing, so Finished comes after.
		UnpauseGame();
		// Finished must be set after UnpauseGame, because UnpauseGame sets Playing.
		currentState = State.Finished;
		ui.pausePane.Hide();
		gyroControl.StopGyro();
		town.Stop();
		streetTimer.Stop();
		// The timers are paused rather than stopped so that Continue can resume them; FinishRun
		// stops them.
		runTimer.Pause();
		powerTimer.Pause();
		ui.ShowBailoutPrompt(NextContinueCost);
		ui.TogglePauseButton(false);
		canBePaused = false;
		coinRotator.Stop();
		dust.Stop();
		// Saved so Continue can restore minigame touch input.
		wasMinigameTouchActiveWhenPaused = minigameTouchControl.IsActive();
		minigameTouchControl.Toggle(false);
		this.CancelInvoke(CheckForRecord);

		ErrorOverlay.suppressErrors = false;
	}
	
	public void Continue()
	{
		// The cost doubles with each revive in a run, 1, 2, 4 and so on, and is taken from
		// ExtraLives.
		Powerups.ExtraLives -= NextContinueCost;
		NextContinueCost *= 2;

		usedPowers[(int)PowerupClass.Power.Revive]++;

		Stats.PowerupLifeUsedTimes++;

		audioControl.PlayBGM();
		
		currentState = State.Playing;
		if (steeringWithGyro) {
			gyroControl.StartGyro();
		}
		town.Run();
		streetTimer.Restart();
		runTimer.Unpause();
		powerTimer.Unpause();
		cap.Reset();
		cap.Run();
		cap.SpecialJump(false);

		// After a road-end loss the runner is turned onto a new street built from the turn
		// segment, preferring left. Nothing is rebuilt if neither side is allowed.
		if (lostAtTurn) {
			if (currentTurn.CanTurnLeft()) {
				town.ChangeDirection(Direction.Left);
				townBuilder.BuildStreetFrom(currentTurn.GetNextSegmentAnchorLeft(), 10);
				currentTurn.shouldCleanAfterItself = true;
			} else if (currentTurn.CanTurnRight()) {
				town.ChangeDirection(Direction.Right);
				townBuilder.BuildStreetFrom(currentTurn.GetNextSegmentAnchorRight(), 10);
				currentTurn.shouldCleanAfterItself = true;
			}
		}
		lostAtTurn = false;
		ui.TogglePauseButton(true);
		canBePaused = true;

		coinRotator.Run();
		dust.Play();
		minigameTouchControl.Toggle(wasMinigameTouchActiveWhenPaused);
		
		StartCheckingForRecord();

		ErrorOverlay.suppressErrors = true;
	}
	
	public void FinishRun()
	{
		// Stops the timers for good, builds and records run data, then lets the hardware back
		// button leave through canExit.
		runTimer.Stop();
		powerTimer.Stop();
		CreateRunData();
		ui.ShowGameOverPane(CoinsCollected, DistanceTravelled, GameHelper.CalcPoints(CoinsCollected, DistanceTravelled));
		Achievements.Save();
		canExit = true;
	}

	private void MakeVulnerable()
	{
		// Does nothing while a rocket is active, because the rocket itself keeps invulnerable set.
		if (!rocketEnabled){
			invulnerable = false;
			cap.StopBlinking();
		}
	}

	public void GyroMovedBy(float deltaPos)
	{
		// Each step is clamped to the range minus 1 to 1.
		cap.ChangePositionBy(Mathf.Clamp(deltaPos, -1, 1));
	}

	public void GyroMovedTo(float pos)
	{
		cap.ChangePositionTo(pos);
	}

	//runDate

	void CreateRunData()
	{
		currentRunData = new RunData(CoinsCollected, 
		                             DistanceTravelled, 
		                             (int)PlayerInfo.UsedItemSet, 
		                             unlockedAchievementIds, 
		                             usedPowers, 
		                             recordBeaten, 
		                             User.WantsAutoPost, 
		                             SwipeController.GetTotalDistance(),
		                             slidesInRun,
		                             jumpsInRun,
		                             minigamesWon,
		                             runTimer.time.ToFloorInt());
		Stats.AddRunResults(currentRunData, runTimer.time.ToFloorInt(), SwipeController.GetTotalDistance(), 
		                    slidesInRun, jumpsInRun, minigamesWon);
		// Coins reach the wallet once per finished run. With auto-post off, the data waits for
		// SaveRunData, which RestartGame calls.
		PlayerInfo.Coins += CoinsCollected;
		if (User.WantsAutoPost) {
			SaveRunData();
		}
	}

	public void SetRunDataToShare()
	{
		if (currentRunData != null)
			currentRunData.hasAutoPost = true;
	}

	public void SaveRunData()
	{
		// Cleared after adding, so a run enters RunHistory at most once.
		if (currentRunData != null) {
			RunHistory.AddRun(currentRunData);
			currentRunData = null;
		}
	}

	//Powers
	
	private void PickedUpRocket()
	{
		// Every power uses the single powerTimer for 5 + level. A new pickup restarts it, and
		// PowerRanOut then ends every active power together.
		powerTimer.Run(5 + Powerups.TurboLevel);
		ToggleRocket(true);
		audioControl.PlayPowerupPickup();
		usedPowers[(int)PowerupClass.Power.Rocket]++;
		Stats.PowerupTurboUsedTimes++;
	}
	
	private void ToggleRocket()
	{
		ToggleRocket(!rocketEnabled);
	}
	
	/// <summary>
	/// Enabling while already active only refreshes the rocket. Enabling doubles town speed and
	/// scales the coin collider by 8; disabling sets both back to 1. Invulnerability follows the
	/// rocket.
	/// </summary>
	private void ToggleRocket(bool enable)
	{
		if (enable) {
			if (!rocketEnabled) {
				cap.StartRocket();
				cap.ScaleCoinCollider(8);
				town.ChangeSpeed(2f);
			}
			else {
				cap.RocketRefreshed();
			}
		} else {
			town.ChangeSpeed(1);
			cap.FinishRocket();
			cap.ScaleCoinCollider(1);
		}
		rocketEnabled = enable;
		invulnerable = enable;
	}
	
	private void RocketRunningOut()
	{
		cap.RocketRunningOut();
	}
	
	private void RocketRanOut()
	{
		// ToggleRocket(false) clears invulnerable, and it is then set again for a blinking 1.5 s
		// grace period that MakeVulnerable ends.
		ToggleRocket(false);
		cap.StartBlinking();
		this.Reinvoke(MakeVulnerable, 1.5f);
		invulnerable = true;
	}

	//magnet
	
	private void PickedUpMagnet() {
		powerTimer.Run(5 + Powerups.MagnetLevel);
		ToggleMagnet(true);
		audioControl.PlayPowerupPickup();
		usedPowers[(int)PowerupClass.Power.Magnet]++;
		Stats.PowerupMagnetUsedTimes++;
	}
	
	private void MagnetRanOut() 
	{
		ToggleMagnet(false);
	}
	
	private void ToggleMagnet(bool enable) 
	{
		// Enabling scales the coin collider by 8; disabling sets it back to 1 and stops the effect
		// and sound.
		magnetEnabled = enable;
		if (magnetEnabled) {
			cap.ScaleCoinCollider(8);
			audioControl.PlayMagnet();
			magnetEffect.Play();
		} else {
			cap.ScaleCoinCollider(1);
			audioControl.StopMagnet();
			magnetEffect.Stop();
		}
	}
	
	//double coins
	
	private void PickedUpDoubleCoins()
	{
		powerTimer.Run(5 + Powerups.DoubleCoinsLevel);
		doubleCoinEnabled = true;
		audioControl.PlayPowerupPickup();
		doubleCoinEffect.Play();
		usedPowers[(int)PowerupClass.Power.DoubleCoins]++;
		Stats.PowerupDoubleUsedTimes++;
	}
	
	private void DoubleCoinsRanOut()
	{
		doubleCoinEnabled = false;
		doubleCoinEffect.Stop();
	}
	
	//utility
	
	public void PowerRunningOut()
	{
		// Only the rocket has a running-out warning.
		if (rocketEnabled) {
			RocketRunningOut();
		}
	}	
	
	public void PowerRanOut()
	{
		if (doubleCoinEnabled) {
			DoubleCoinsRanOut();
		}
		if (rocketEnabled) {
			RocketRanOut();
		}
		if (magnetEnabled) {
			MagnetRanOut();
		}
	}

	public void PlayLevelUp()
	{
		levelUpEffect.Play();
	}
	
	//Minigames
	
	public void PickedUpLetter()
	{
		letterMinigame.LetterCollected();
	}

	private void AchievementUnlocked(int id, string message)
	{
		// The ids are kept so CreateRunData can include them.
		unlockedAchievementIds.Add(id);
		ui.achievPopup.Play(message);
	}

	private void SteeringMethodChanged()
	{
		// Applies at once during play. Switching to swipes snaps the cap to a lane with
		// ApproxLane.
		steeringWithGyro = Options.SteeringWithGyro;
		if (currentState == State.Playing) {
			if (steeringWithGyro){
				gyroControl.StartGyro();
			} else {
			 	gyroControl.StopGyro();
				cap.ApproxLane();
			}
		}
	}

	//minigames
	public void MinigameCoinBecameVisible()
	{
		// While a minigame coin is visible, minigame touch input is on and the special jump is
		// blocked.
		minigameTouchControl.Toggle(true);
		cap.canSpecialJump = false;
	}
	
	public void MinigameCoinBecameInvisible()
	{
		minigameTouchControl.Toggle(false);
		cap.canSpecialJump = true;
	}
	
	public void MinigameCoinPickedUp()
	{
		// Random.Range with ints excludes 2, so each outcome has an even chance: a word-minigame
		// street at the next turn, or the order minigame right away.
		if (UnityEngine.Random.Range(0, 2) == 0) {
			shouldBuildMinigameStreetNext = true;
		} else {
			OrderMinigameStart();
		}
	}
	
	public void LetterMinigameFinished(string finishedPhrase)
	{
		// A finished phrase awards 500 coins.
		MinigameCoinsReceived(500);
		minigamesWon++;
		audioControl.PlayRecordBeaten();
		cap.SpecialJumpAfterMinigame(finishedPhrase);
	}
	
	public void WordMinigameFinished(string finishedPhrase, bool wasCorrect)
	{
		// A correct word awards 200 coins. A wrong one resets the camera and restores town speed 1
		// after the 0.7 slowdown.
		if (wasCorrect) {
			MinigameCoinsReceived(200);
			minigamesWon++;
			audioControl.PlayRecordBeaten();
			cap.SpecialJumpAfterMinigame(finishedPhrase);
		} else {
			cap.ResetCam();
			ChangeTownSpeed(1);
		}
		cap.ReturnFromMinigame();
	}

	public void OrderMinigameStart()
	{
		// Pausing stays disabled until OrderMinigameFinished.
		orderMinigame.StartNew();
		cap.SpecialJump(true);
		ui.TogglePauseButton(false);
		canBePaused = false;
		orderMinigameActive = true;
	}
	
	public void OrderMinigameTimeStop()
	{
		// PauseGame turns minigame touch off, so it is switched back on afterward.
		PauseGame();
		minigameTouchControl.Toggle(true);
	}

	public void OrderMinigameFinished(bool success)
	{
		minigameTouchControl.Toggle(false);

		if (success) {
			minigamesWon++;
			cap.PlayMinigameGlow();
			AudioControl.instance.PlayRecordBeaten();
			MinigameCoinsReceived(200);
		}

		UnpauseGame();

		orderMinigameActive = false;
		ui.TogglePauseButton(true);
		canBePaused = true;
	}
	
	public void OrderMinigameCleanup()
	{
		orderMinigame.Cleanup();
	}
	
	private void MinigameCoinsReceived(int coins)
	{
		// Minigame rewards ignore the double-coins powerup.
		CoinsCollected += coins;
		ui.PopupCoins(coins);
		ui.SetCoinCount(CoinsCollected);
	}

	//pausing
	public bool CanBePaused()
	{
		return currentState == State.Playing && canBePaused;
	}
	
	public void PauseGame()
	{
		// Every moving part stops here, and ErrorOverlay stops suppressing errors while paused.
		iTween.Pause();
		cap.Pause();
		town.Pause();
		streetTimer.Pause();
		runTimer.Pause();
		powerTimer.Pause();
		audioControl.Pause();
		coinRotator.Pause();	
		isPaused = true;

		wasMinigameTouchActiveWhenPaused = minigameTouchControl.IsActive();
		minigameTouchControl.Toggle(false);
		ErrorOverlay.suppressErrors = false;
	}
	
	public void UnpauseGameAfterCountDown()
	{
		// The state stays CountingDown for 1.5 s, so swipes act as taps until UnpauseGame sets
		// Playing.
		currentState = State.CountingDown;
		ui.TogglePauseButton(false);
		this.Reinvoke(UnpauseGame, 1.5f);
	}
	
	public void UnpauseGame()
	{
		// Does nothing unless paused. The pause button returns only if canBePaused is set, so the
		// tutorial and order minigame keep it hidden.
		if (isPaused) {
			currentState = State.Playing;
			iTween.Resume();
			cap.Unpause();
			town.Unpause();
			streetTimer.Unpause();
			runTimer.Unpause();
			powerTimer.Unpause();
			audioControl.Unpause();
			coinRotator.Unpause();
			isPaused = false;

			minigameTouchControl.Toggle(wasMinigameTouchActiveWhenPaused);

			if (canBePaused) {
				ui.TogglePauseButton(true);
			}
			ErrorOverlay.suppressErrors = true;
		}
	}

	//hardware back

	public void HardwareBackAction()
	{
		// During play the back button toggles pause; after FinishRun it returns to the main menu.
		if (currentState == State.Playing) {
			if (canBePaused) {
				if (isPaused) {
					ui.ResumeAction();
				} else if (canBePaused) {
					ui.PauseAction();
				}
			}
		} else if (currentState == State.Finished && canExit){
			ui.BackToMainAction();
		}
	}

	//events

	void RegisterForEvents()
	{
		SwipeController.TapEvent += Tapped;
		SwipeController.SwipeEvent += SwipeFired;
		TurnRoadSegment.EnteredEvent += TurnSegmentEntered;
		TurnRoadSegment.FinalTurnExitedEvent += FinalTurnSegmentExited;
		TurnRoadSegment.TurnMissedEvent += TurnThresholdReached;
		Coin.CoinPickedEvent += CoinPickedUp;
		Obstacle.HitEvent += ObstacleHit;
		RoadObstacleTrigger.HitEvent += RoadObstacleHit;
		Achievement.UnlockedEvent += AchievementUnlocked;
		Options.SteeringMethodChangedEvent += SteeringMethodChanged;
		PlayerInfo.LevelUpEvent += PlayLevelUp;
	}
	
	void UnregisterFromEvents()
	{
		SwipeController.TapEvent -= Tapped;
		SwipeController.SwipeEvent -= SwipeFired;
		TurnRoadSegment.EnteredEvent -= TurnSegmentEntered;
		TurnRoadSegment.FinalTurnExitedEvent -= FinalTurnSegmentExited;
		TurnRoadSegment.TurnMissedEvent -= TurnThresholdReached;
		Coin.CoinPickedEvent -= CoinPickedUp;
		Obstacle.HitEvent -= ObstacleHit;
		RoadObstacleTrigger.HitEvent -= RoadObstacleHit;
		Achievement.UnlockedEvent -= AchievementUnlocked;
		Options.SteeringMethodChangedEvent -= SteeringMethodChanged;
		PlayerInfo.LevelUpEvent -= PlayLevelUp;
	}

	//tutorials
	public void TutorialSwipeFired(Direction direction)
	{
		// Mirrors SwipeFired, but each action is allowed only by its tutorial flag and is not
		// counted. A matching swipe advances the waiting step; at step 1, a right swipe moves to
		// step 2 and resumes the game.
		if (currentState == State.Playing) {
			switch (direction) {
			case Direction.Forward:
				if (tutorialCanJump) {
					cap.Jump();
					if (currentTutorialStep == 5){
						SwitchToTutorialStep(6);
					}
				}
				break;
			case Direction.Backward: 
				if (tutorialCanSlide) {
					cap.Slide();
					if (currentTutorialStep == 7){
						SwitchToTutorialStep(8);
					}
				}	
				break;
			case Direction.Left: 
				if (tutorialCanTurnLeft) {
					if (canTurnLeft) {
						StartTurning(direction);
					} else if (!steeringWithGyro) {
						cap.ChangeLane(Side.Left);
					}
					if (currentTutorialStep == 3){
						SwitchToTutorialStep(4);
					} else if (currentTutorialStep == 9){
						SwitchToTutorialStep(10);
					}
				}
				break;
			case Direction.Right:
				if (tutorialCanTurnRight) {
					if (canTurnRight) {
						StartTurning(direction);
					} else if (!steeringWithGyro) {
						cap.ChangeLane(Side.Right);
					}
					if (currentTutorialStep == 1){
						SwitchToTutorialStep(2);
					}
				}
				break;					
			}
		} else {
			Tapped();
		}
	}
	
	public void SwitchToTutorialStep(int step)
	{
		// Odd steps pause the game, enable one action and point the arrow at it; even steps
		// resume. Step 10 ends the tutorial.
		currentTutorialStep = step;
		switch (step){
		case 1:
			tutorialCanTurnRight = true;
			TutorialStop();
			tutorialArrow.SetForDir(Direction.Right);
			break;
		case 2:
			tutorialCanTurnRight = false;
			TutorialResume();
			tutorialArrow.Hide();
			break;
		case 3:
			tutorialCanTurnLeft = true;
			TutorialStop();
			tutorialArrow.SetForDir(Direction.Left);
			break;
		case 4:
			tutorialCanTurnRight = true;
			TutorialResume();
			tutorialArrow.Hide();
			break;
		case 5:
			tutorialCanJump = true;
			TutorialStop();
			tutorialArrow.SetForDir(Direction.Forward);
			break;
		case 6:
			tutorialCanJump = false;
			TutorialResume();
			tutorialArrow.Hide();
			break;
		case 7:
			TutorialStop();
			tutorialCanSlide = true;
			tutorialArrow.SetForDir(Direction.Backward);
			break;
		case 8:
			TutorialResume();
			tutorialArrow.Hide();
			break;
		case 9:
			TutorialStop();
			tutorialCanTurnLeft = true;
			tutorialArrow.SetForDir(Direction.Left);
			break;
		case 10:
			tutorialArrow.Hide();
			TutorialResume();
			TutorialFinished();
			break;
		}
	}
	
	void TutorialStop()
	{
		// iTween is resumed right after PauseGame, so tweens keep playing while the rest stays
		// frozen.
		PauseGame();
		iTween.Resume();
		canBePaused = false;
	}
	
	void TutorialResume()
	{
		UnpauseGame();
	}
	
	void TutorialStart()
	{
		canBePaused = false;
		ui.TogglePauseButton(false);
		cap.canSpecialJump = false;
		steeringWithGyro = false;
		gyroControl.StopGyro();
		foreach (var collider in tutorialColliders){
			collider.enabled = true;
		}
		currentTutorialStep = 0;
		canTurnLeft = false;
		canTurnRight = false;
		//switch swipe listeners
		SwipeController.SwipeEvent -= SwipeFired;
		SwipeController.SwipeEvent -= TutorialSwipeFired;
		SwipeController.SwipeEvent += TutorialSwipeFired;
	}
	
	void TutorialFinished()
	{
		PlayerInfo.tutorialCompleted = true;
		// Completion is saved, so later runs skip TutorialStart. Gyro steering follows the user
		// option again.
		PlayerInfo.Save();
		ui.TogglePauseButton(true);
		canBePaused = true;
		cap.canSpecialJump = true;
		steeringWithGyro = Options.SteeringWithGyro;
		if (steeringWithGyro) {
			gyroControl.StartGyro();
		}
		town.DestroyTutorialObjects();
		this.Invoke(SpawnTutorialGo, 0.8f);
		//switch back swipe listeners
		SwipeController.SwipeEvent -= TutorialSwipeFired;
		SwipeController.SwipeEvent += SwipeFired;
	}
	
	void SpawnTutorialGo()
	{
		TutorialGo.Spawn();
	}
	
	//utility
	private void OnApplicationPause(bool paused)
	{
		//we are pausing here
		if (paused && !isPaused && canBePaused) {
			// When the app goes to the background during pausable play, this opens the pause menu.
			ui.PauseAction();
		}
	}
}
