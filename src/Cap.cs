/*
 * Drives the runner character. A state field decides which moves (jump, slide, turn, rocket) may
 * start, and each move sets the animator integer anim_num. Coroutines then watch the animator's
 * current state hash: they set that integer back once the target state is entered, and return the
 * character to running when the state ends. UpdateCapPosition eases x toward the lane target from
 * ChangeLane each frame, and ChangePositionBy clamps it and tilts the body. Hits, trips and road
 * end stop every coroutine, so Run or SpecialJump must start position updates again.
 */
using UnityEngine;
using System.Collections;

public class Cap : MonoBehaviour {

	enum State
	{
		Idle,
		Running,
		Jumping,
		SpecialJumping,
		Sliding,
		Turning,
		Flying,
	}

	/// <summary>
	/// Starts as Running; Reset moves it to Idle and Run moves it back, so moves are refused while
	/// idle except the special jump.
	/// </summary>
	State currentState = State.Running;

	/// <summary>
	/// Integer animator parameter that picks the next clip; the methods below write codes such as
	/// 0, 10/11, 12, 30, 40/41, 5/51/52, 6/7/8 and 200/201, 210/211 into it.
	/// </summary>
	private readonly int animNumId = Animator.StringToHash("anim_num");
	private readonly int timescaleCurveId = Animator.StringToHash("Timescale");

	/// <summary>
	/// The coroutines compare these with GetCurrentAnimatorStateInfo(0).nameHash, which is hashed
	/// from the layer-qualified state name, so the "Base Layer." prefix is required for a match.
	/// </summary>
	private readonly int runId = Animator.StringToHash("Base Layer.run_cycle");
	private readonly int jumpId1 = Animator.StringToHash("Base Layer.jump");
	private readonly int jumpId2 = Animator.StringToHash("Base Layer.jump_spin");
	private readonly int turboStartAnimId = Animator.StringToHash("Base Layer.turbo_on");
	private readonly int spinAnimId = Animator.StringToHash("Base Layer.jump_turn");
	private readonly int hitAnimId = Animator.StringToHash("Base Layer.uderzenie");
	private readonly int tripAnimId = Animator.StringToHash("Base Layer.potkniecie");
	private readonly int obstacleTripId = Animator.StringToHash("Base Layer.potkniecie_przeszkoda");
	private readonly int leftTurnId = Animator.StringToHash("Base Layer.turn_left");
	private readonly int leftTurnFinishId = Animator.StringToHash("Base Layer.turn_left_continue");
	private readonly int rightTurnId = Animator.StringToHash("Base Layer.turn_right");
	private readonly int rightTurnFinishId = Animator.StringToHash("Base Layer.turn_right_continue");

	public GameController control;

	/// <summary>
	/// State hash that ResetAnimAfterTransition and FinishAnimAfterTransition wait for; it must be
	/// set before starting either coroutine.
	/// </summary>
	private int currentAnimId;
	private int currentAnim;

	private Animator animator;

	public Animation cameraAnimation;
	private Transform cameraTransform;

	public RuntimeAnimatorController baseAnimatorController;
	public RuntimeAnimatorController idleAnimatorController;

	public Transform anchor;
	private Transform tf;

	private Vector3 initialPosition;
	/// <summary>
	/// x is the sideways offset, kept in -10..10 by ChangePositionBy; lastPositionX is the x that
	/// UpdateCapPosition eases toward.
	/// </summary>
	private Vector3 currentPosition = Vector3.zero;

	private Vector3 initialCameraPosition;
	private Quaternion initialCameraRotation;

	private Direction turnDirection;

	private int currentJump = 2;
	private bool alternateJump = false;
	private bool alternateSlide = false;
	private bool canAngle = true;
	private bool canPlayAdditonalCameraAnims = true;
	public bool canSpecialJump = false;

	public Transform coinCollider;
	private Vector3 initialCoinColliderScale;

	private Side currentLane = Side.Middle;
	private float lastPositionX;

	public Transform headItemAnchor;
	private GameObject headItem;

	public GameObject cameraAnchor;

    public AudioControl audioControl;

	public Rocket rocket;
	public CapLossStars lossStars;

	/// <summary>
	/// Remembered apart from animator.speed so Unpause can restore the minigame's 0.8 after Pause
	/// sets the speed to 0.
	/// </summary>
	float animatorSpeedFactor = 1f;

	public bool invulnerableFromAnim = false;
    public Renderer bodyRenderer;

    public GameObject minigameGlow;
	public Shader blinkShader;
	Shader oldShader;
	public Material legMat;
	public Material mainMat;
	bool isBlinked;
    bool shouldGlowOnSpin = false;
    bool hasReachedMinigamePoint = false;

	void Awake()
	{
		animator = GetComponent<Animator>();
		tf = transform;
		currentPosition = initialPosition = tf.position;

		// Scale captured once so ScaleCoinCollider multiplies the original size instead of
		// compounding earlier factors.
		initialCoinColliderScale = coinCollider.localScale;

		cameraTransform = cameraAnimation.transform;
		// Stored so ResetCam can undo any pose left by camera clips or shakes.
		initialCameraPosition = cameraTransform.localPosition;
		initialCameraRotation = cameraTransform.localRotation;

		cameraAnimation["CameraToJump"].speed = 1.1f;
	}

	void Start()
	{
		ShowRandomSlogan();
	}

	public void Run()
	{
		currentState = State.Running;

		// Reset switches to the idle controller, so running needs the base controller back before
		// anim_num means anything.
		animator.runtimeAnimatorController = baseAnimatorController;

		currentAnim = 0;
		animator.SetInteger(animNumId, currentAnim);

        audioControl.PlayCap();

		this.StartCoroutine(UpdateCapPosition);
	}

	public void Turn(Direction direction)
	{
		// Only Running, Jumping or Sliding may turn; any other state ignores the request.
		if (currentState == State.Running || currentState == State.Jumping || currentState == State.Sliding)
		{
            audioControl.StopCap();
            audioControl.PlayTurnSlide();
			currentState = State.Turning;
			// A jump's or slide's pending return to running would cut the turn off.
			this.CancelInvoke(AnimFinished);
			turnDirection = direction;

			if (turnDirection == Direction.Left)
			{
				currentAnim = 200;
				currentAnimId = leftTurnId;
			}
			else
			{
				currentAnim = 210;
				currentAnimId = rightTurnId;
			}

			animator.SetInteger(animNumId, currentAnim);
			// The coroutine sets anim_num back to 0 once the turn state is entered, so the turn
			// clip is not triggered again while FinishTurn is still pending.
			this.StartCoroutine(ResetAnimAfterTransition);
		}
	}

	public void FinishTurn()
	{
		if (currentState == State.Turning) {
			
			if (turnDirection == Direction.Left)
			{
				currentAnim = 201;
				currentAnimId = leftTurnFinishId;
			}
			else
			{
				currentAnim = 211;
				currentAnimId = rightTurnFinishId;
			}

			animator.SetInteger(animNumId, currentAnim);
			// Unlike the start of the turn, this waits for the state to end as well and then calls
			// AnimFinished, so Turning lasts until the finishing clip is over.
			this.StartCoroutine(FinishAnimAfterTransition);
		}
	}

	public bool IsTurning()
	{
		return currentState == State.Turning;
	}

	public bool Slide()
	{
		// Sliding is allowed from Running or Jumping; the false return tells the caller the input
		// was refused.
		if (currentState == State.Running || currentState == State.Jumping)
		{
            audioControl.StopCap();
            audioControl.PlaySlide();
			
			currentState = State.Sliding;
			currentAnim = 30;
			animator.SetInteger(animNumId, currentAnim);
			this.Reinvoke(AnimFinished, 0.5f);
			if (canPlayAdditonalCameraAnims)
			{
				cameraAnimation.CrossFade("CameraToSlide", 0.1f);
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool Jump()
	{
		// Random.Range with int bounds excludes the maximum, so this is a 1 in 33 chance. It is
		// checked before the state, so it can fire from any state but Flying. It returns true even
		// if SpecialJump then does nothing because a spin is already running.
		if (canSpecialJump
		    && (Random.Range(0, 33) == 0)
		    && (currentState != State.Flying))
		{
			SpecialJump();
			return true;
		}
		else if (currentState == State.Running || currentState == State.Sliding)
		{
            audioControl.StopCap();

			currentJump++;
			currentState = State.Jumping;
			// The flag flips before it is read, so the first jump uses 10, the next 11, and so on.
			currentAnim = (alternateJump = !alternateJump) ? 10 : 11;
			animator.SetInteger(animNumId, currentAnim);
			this.Reinvoke(AnimFinished, 0.5f);
			this.StartCoroutine(JumpAnim);

			return true;
		}
		else
		{
			return false;
		}
	}

	public void SpecialJump(bool minigame = false, bool forced = false)
	{
		// forced or minigame lets a new spin replace one already running; a plain call during a
		// spin does nothing.
		if (forced || minigame || (currentState != State.SpecialJumping))
		{
            audioControl.StopCap();
            audioControl.PlaySpinJump();
			
            Stats.CapTextSeenTimes++;

			cameraAnimation.Stop();

			this.CancelInvoke(AnimFinished);
			// StopAllCoroutines also ends UpdateCapPosition, which is restarted at once so
			// steering keeps working during the spin.
			StopAllCoroutines();
			this.StartCoroutine(UpdateCapPosition);
            StopBlinking();
			if (minigame)
			{
                this.StopCoroutine(SpinJumpUpdate);
				this.RestartCoroutine(MinigameSpinJumpUpdate);
				cameraAnimation.Play("CameraCloseupMinigame");
			}
			else
			{
                this.RestartCoroutine(SpinJumpUpdate);
				cameraAnimation.Play();
				ShowRandomSlogan();
			}
			currentState = State.SpecialJumping;

			currentAnim = 12;
			animator.SetInteger(animNumId, currentAnim);

			currentAnimId = spinAnimId;
		}
	}

	public void SpecialJumpAfterMinigame(string phrase)
	{
		shouldGlowOnSpin = true;
		// forced is needed here because the minigame may end while the state is still
		// SpecialJumping; the glow flag is used up at the spin's apex by SpinJumpApexReached.
		SpecialJump(false, true);
		ShowSlogan(phrase);
	}

	public void StartRocket()
	{
		audioControl.PlayRocket();

		this.StopCoroutine(JumpAnim);
        StopBlinking();
		currentState = State.Flying;
		// The argument-less CancelInvoke drops every pending invoke, including AnimFinished and
		// any Blink.
		CancelInvoke();
		this.StopCoroutine(SpinJumpUpdate);
		canAngle = true;

		// A spin jump drives town speed from the animation curve; rocket flight starts from 1
		// again.
		control.ChangeTownSpeed(1f);

		currentAnim = 5;
		animator.SetInteger(animNumId, currentAnim);

		// Switches anim_num to 51 once the turbo_on state has been entered.
		this.StartCoroutine(LoopRocketAfterStart);

		invulnerableFromAnim = false;
		cameraAnimation.Play("CameraForRocket");
		rocket.Toggle(true);
	}

	public void RocketRefreshed()
	{
		rocket.Toggle(true);
	}

	public void RocketRunningOut()
	{
		rocket.ToggleRunningOut(true);
	}

	public void FinishRocket()
	{
		currentAnim = 52;
		animator.SetInteger(animNumId, currentAnim);
		this.Reinvoke(AnimFinished, 0.5f);

		cameraAnimation.Play("CameraForRocketFinish");
		rocket.Toggle(false);
	}

	void AnimFinished()
	{
        // Shared return to running for slides, jumps, turns, spins and the rocket.
        audioControl.PlayCap();

		currentState = State.Running;
		currentAnim = 0;
		currentAnimId = runId;
		animator.SetInteger(animNumId, currentAnim);
	}

	public void SwitchToMinigameMode()
	{
		cameraAnimation.Play("CameraMinigameFly");
		// Goes through SetAnimatorSpeed so the 0.8 factor survives Pause and Unpause.
		SetAnimatorSpeed(0.8f);

		canSpecialJump = false;
		canPlayAdditonalCameraAnims = false;

        AudioControl.instance.SetForTimescale(0.8f);
	}

	public void ReturnFromMinigame()
	{
		SetAnimatorSpeed(1f);

		canSpecialJump = true;
		canPlayAdditonalCameraAnims = true;

        AudioControl.instance.SetForTimescale(1f);
	}

	public void ResetCam()
	{
		cameraTransform.localPosition = initialCameraPosition;
		cameraTransform.localRotation = initialCameraRotation;
	}

	public void ChangePositionBy(float deltaPos)
	{
		// The ±10 clamp matches the outer lane targets used by ChangeLane. The yaw is 15 degrees
		// per unit of step, capped at ±25; a step of 1 gives 15 and a step of 2 gives 25.
		currentPosition.x = Mathf.Clamp(currentPosition.x + deltaPos, -10f, 10f);
		anchor.position = currentPosition;

		if (canAngle)
		{
			tf.SetLocalEulerY(Mathf.Clamp(deltaPos * 15f, -25f, 25f));
		}
	}

	/// <summary>
	/// Sets only the target; UpdateCapPosition moves toward it over the following frames.
	/// </summary>
	public void ChangePositionTo(float newPos)
	{
		lastPositionX = newPos;
	}

	public void ChangeLane(Side side)
	{
		// Moves one lane per call: Left→Middle, Middle→Left or Right, Right→Middle. A move toward
		// the side the character is already on is ignored.
		switch (currentLane)
		{
			case Side.Left:
				if (side == Side.Right)
				{
					ChangePositionTo(0f);
					currentLane = Side.Middle;
				}
				break;

			case Side.Middle:
				if (side == Side.Left)
				{
					ChangePositionTo(-10f);
					currentLane = Side.Left;
				}
				else if (side == Side.Right)
				{
					ChangePositionTo(10f);
					currentLane = Side.Right;
				}
				break;

			case Side.Right:
				if (side == Side.Left)
				{
					ChangePositionTo(0f);
					currentLane = Side.Middle;
				}
				break;
		}
	}

	public void Evade(Side side)
	{
		if (side == Side.Right)
		{
			currentAnim = 41;
			// Shifts x by one unit at once, on top of the eased lane movement.
			ChangePositionBy(1f);
		}
		else
		{
			currentAnim = 40;
			ChangePositionBy(-1f);
		}

		animator.SetInteger(animNumId, currentAnim);
		this.Reinvoke(AnimFinished, 0.1f);
	}

	public void PlayObstacleHit(Transform atPoint)
	{
		// The base hit runs first; the z snap then places the anchor at the obstacle.
		PlayObstacleHit();
		if (atPoint != null)
		{
			anchor.SetPositionZ(atPoint.position.z);
		}
	}

	public void PlayObstacleHit()
	{
		ResetCam();
		cameraAnimation.Play("CameraFailCloseup");
		audioControl.PlayObstacleHit();

		// This ends spin, jump and position coroutines. ResetAnimAfterTransition is started after
		// it so that it is not stopped too.
		StopAllCoroutines();
		
		ShowRandomSlogan();

		currentAnim = 7;
		currentAnimId = hitAnimId;
		this.StartCoroutine(ResetAnimAfterTransition);
		animator.SetInteger(animNumId, currentAnim);

		tf.SetLocalEulerY(0);
		iTween.ShakeRotation(cameraAnchor, iTween.Hash("amount", new Vector3(5f, 5f, 0f), "time", 0.5f, "islocal", true));
		lossStars.Toggle(true);
		// Stop cancels pending invokes such as AnimFinished, so the fail clip is not overridden by
		// a return to running.
		Stop();
	}

	public void PlayObstacleTrip(Transform atPoint = null)
	{
		audioControl.PlayObstacleTrip();

		StopAllCoroutines();
		
		currentAnim = 8;
		currentAnimId = obstacleTripId;
		this.StartCoroutine(ResetAnimAfterTransition);
		animator.SetInteger(animNumId, currentAnim);

		tf.SetLocalEulerY(0);
		if (atPoint != null)
		{
			anchor.SetPositionZ(atPoint.position.z);
		}
		iTween.PunchRotation(cameraAnchor, iTween.Hash("amount", new Vector3(10f, 0f, 0f), "time", 1f, "islocal", true));
		lossStars.Toggle(true);
		Stop();
	}

	public void PlayRoadEnd()
	{
		audioControl.PlayObstacleTrip();
		
		StopAllCoroutines();
		
		currentAnim = 6;
		currentAnimId = tripAnimId;
		this.StartCoroutine(ResetAnimAfterTransition);
		animator.SetInteger(animNumId, currentAnim);

		tf.SetLocalEulerY(0);
		iTween.PunchRotation(cameraAnchor, iTween.Hash("amount", new Vector3(10f, 0f, 0f), "time", 1f, "islocal", true));
		lossStars.Toggle(true);
		Stop();
	}

	public void SetHeadItem(GameObject go)
	{
		headItem = go;
		go.transform.parent = headItemAnchor;
		go.transform.ResetLocal();
	}

	public void ClearItems()
	{
		if (headItem != null)
		{
			DestroyObject(headItem);
			headItem = null;
		}
	}

	public void Stop()
	{
        audioControl.StopCap();
		
		CancelInvoke();
		this.StopCoroutine(UpdateCapPosition);
	}

	public void Reset()
	{
		CancelInvoke();
		StopAllCoroutines();

		currentState = State.Idle;
		ResetCam();
		cameraAnimation.Play("CameraIdle");
		animator.runtimeAnimatorController = idleAnimatorController;

		SetAnimatorSpeed(1f);

		rocket.Toggle(false);

		currentLane = Side.Middle;
		lastPositionX = 0f;

		// Clears the target, the current position and the anchor together, so no eased drift
		// continues from the previous run.
		anchor.position = currentPosition = initialPosition;

		ShowRandomSlogan();

		canAngle = true;
		canSpecialJump = true;
		canPlayAdditonalCameraAnims = true;
		invulnerableFromAnim = false;

		// Undoes the zero speeds that Pause may have left on these clips.
		cameraAnimation["CameraCloseup2"].speed = 1f;
		cameraAnimation["CameraCloseupMinigame"].speed = 1f;

		iTween.Stop(cameraAnchor);
		cameraAnchor.transform.localRotation = Quaternion.identity;
		lossStars.Toggle(false);
        StopBlinking();
	}

	public void ScaleCoinCollider(float factor)
	{
		coinCollider.localScale = initialCoinColliderScale * factor;
	}

	public void ApproxLane()
	{
		// The ±5 thresholds lie halfway between the lane centres, so for example x = -6 gives
		// Left. The target lastPositionX is left as it is.
		if (currentPosition.x < -5f)
		{
			currentLane = Side.Left;
		}
		else if (currentPosition.x > 5f)
		{
			currentLane = Side.Right;
		}
		else
		{
			currentLane = Side.Middle;
		}
	}

	//========================================

	IEnumerator UpdateCapPosition()
	{
		while (true)
		{
			// The step is (target − x) · dt · 20, limited to ±45 · dt. At dt = 1/30 with x = 0 and
			// target 10, the raw step of 6.67 is limited to 1.5, which also gives a 22.5 degree
			// tilt. Near the target the raw term wins and motion slows smoothly.
			float currentMoveLimit = 1.5f * TimeManager.deltaTime * 30f;
			ChangePositionBy(Mathf.Clamp((-currentPosition.x + lastPositionX) * TimeManager.deltaTime * 20f, -currentMoveLimit, currentMoveLimit));
			yield return null;
		}
	}

	IEnumerator SpinJumpUpdate()
	{
		canAngle = false;
		invulnerableFromAnim = true;

		// Waits for the spin state; anim_num is then held at 0 so the spin does not retrigger.
		while (animator.GetCurrentAnimatorStateInfo(0).nameHash != spinAnimId)
		{
			yield return null;
		}
		
		currentAnim = 0;
		animator.SetInteger(animNumId, currentAnim);
		
		// Starting lastTownSpeed at 2 keeps the first frame from counting as a rise unless the
		// curve is already above 2. Later, any frame where the Timescale curve rises calls
		// SpinJumpApexReached, whose flag makes the glow play only once.
		float lastTownSpeed = 2f;
		float currentTownSpeed = 1f;
		while (animator.GetCurrentAnimatorStateInfo(0).nameHash == spinAnimId)
		{
			if (animator.GetInteger(animNumId) != 0)
			{
				currentAnim = 0;
				animator.SetInteger(animNumId, currentAnim);
			}

			currentTownSpeed = animator.GetFloat(timescaleCurveId);
			control.ChangeTownSpeed(currentTownSpeed);
			if (currentTownSpeed > lastTownSpeed)
			{
				SpinJumpApexReached();
			}
			lastTownSpeed = currentTownSpeed;
			yield return null;
		}

		canAngle = true;

		AnimFinished();

		// After landing, the character blinks and stays invulnerable for two more seconds.
		StartBlinking();
		yield return new WaitForSeconds(2f);
		StopBlinking();

		invulnerableFromAnim = false;
	}

	IEnumerator MinigameSpinJumpUpdate()
	{
		canAngle = false;
		invulnerableFromAnim = true;

		hasReachedMinigamePoint = false;
		yield return null;

		while (animator.GetCurrentAnimatorStateInfo(0).nameHash != spinAnimId)
		{
			yield return null;
		}
		
		currentAnim = 0;
		animator.SetInteger(animNumId, currentAnim);
		
		// The loop ends either at MinigamePointEvent or when the spin state ends; in both cases
		// the minigame time stop is ordered next.
		while ((animator.GetCurrentAnimatorStateInfo(0).nameHash == spinAnimId) && !hasReachedMinigamePoint)
		{
			control.ChangeTownSpeed(animator.GetFloat(timescaleCurveId));
			yield return null;
		}

		MinigameAnimPointReached();
		while (animator.GetCurrentAnimatorStateInfo(0).nameHash == spinAnimId)
		{
			control.ChangeTownSpeed(animator.GetFloat(timescaleCurveId));
			yield return null;
		}

		canAngle = true;

		AnimFinished();
		// Cleanup is ordered only after the spin state has been left and the state is back to
		// Running.
		MinigameAnimFinished();

		StartBlinking();
		yield return new WaitForSeconds(2f);
		StopBlinking();
		invulnerableFromAnim = false;
	}

	void MinigameAnimPointReached()
	{
		control.OrderMinigameTimeStop();
	}

	void MinigameAnimFinished()
	{
		control.OrderMinigameCleanup();
	}

	public void PlayMinigameGlow()
	{
		minigameGlow.SetActive(true);
		this.RestartCoroutine(MinigameGlow);
	}

	IEnumerator MinigameGlow()
	{
        Material mat = minigameGlow.renderer.sharedMaterial;
		float time = 0;

		// Fades alpha up over 0.3 s, holds full alpha for 0.2 s, then counts the same time value
		// back down to 0.
		while (time <= 0.3f)
		{
			mat.SetAlpha(time / 0.3f);
			time += TimeManager.deltaTime;
			yield return null;
		}
		mat.SetAlpha(1);

		yield return new WaitForSeconds(0.2f);

		while (time >= 0)
		{
			mat.SetAlpha(time / 0.3f);
			time -= TimeManager.deltaTime;
			yield return null;
		}

		yield return null;

		minigameGlow.SetActive(false);

		yield return null;
	}

	void StopMinigameGlow()
	{
		this.StopCoroutine(MinigameGlow);
		minigameGlow.SetActive(false);
	}

	IEnumerator LoopRocketAfterStart()
	{
		while (animator.GetCurrentAnimatorStateInfo(0).nameHash != turboStartAnimId)
		{
			yield return null;
		}
		
		currentAnim = 51;
		animator.SetInteger(animNumId, currentAnim);
		yield return null;
	}

	IEnumerator ResetAnimAfterTransition()
	{
		// If the animator never enters currentAnimId, this loops until the coroutine is stopped.
		while (animator.GetCurrentAnimatorStateInfo(0).nameHash != currentAnimId)
		{
			yield return null;
		}
		
		currentAnim = 0;
		currentAnimId = runId;
		animator.SetInteger(animNumId, currentAnim);
	}

	IEnumerator FinishAnimAfterTransition()
	{
		while (animator.GetCurrentAnimatorStateInfo(0).nameHash != currentAnimId)
		{
			yield return null;
		}
		
		currentAnim = 0;
		animator.SetInteger(animNumId, currentAnim);
		
		while (animator.GetCurrentAnimatorStateInfo(0).nameHash == currentAnimId)
		{
			yield return null;
		}

		AnimFinished();
	}

	IEnumerator JumpAnim()
	{
		int currentAnimHash;

		// Either jump variant (10 or 11) ends the wait; the camera clip starts only once the jump
		// state is actually playing.
		while (((currentAnimHash = animator.GetCurrentAnimatorStateInfo(0).nameHash) != jumpId1)
		       && (currentAnimHash != jumpId2))
		{
			yield return null;
		}

		if (canPlayAdditonalCameraAnims)
		{
            audioControl.PlayJump();
			
			// Stopping first makes the cross-fade start the clip from the beginning when a jump
			// follows a jump.
			if (cameraAnimation.IsPlaying("CameraToJump"))
			{
				cameraAnimation.Stop();
			}
			cameraAnimation.CrossFade("CameraToJump", 0.1f);
		}
	}

	//=================
    //slogans

	void ShowRandomSlogan()
	{
		CapTextBaker.Bake(PhraseFilesManager.GetRandomSlogan());
	}

	void SpinJumpApexReached()
	{
		if (shouldGlowOnSpin)
		{
			PlayMinigameGlow();
		}
		// Cleared after the check, so a glow requested by SpecialJumpAfterMinigame applies to one
		// spin only.
		shouldGlowOnSpin = false;
	}

	public void ShowSlogan(string text)
	{
		CapTextBaker.Bake(text);
	}

	public void ToggleShopMode(bool enable)
	{
		if (enable)
		{
			CapTextBaker.BakeShop();
		}
		else
		{
			CapTextBaker.LeaveShop();
			// Leaving the shop bakes a fresh slogan, because BakeShop had baked empty text.
			CapTextBaker.Bake(PhraseFilesManager.GetRandomSlogan());
		}
	}

    //====================

    public void SetAnimatorSpeed(float speedFactor)
    {
        animatorSpeedFactor = speedFactor;
        animator.speed = animatorSpeedFactor;
    }

    //=============

    public void Pause()
    {
        // Position updates and the two close-up clips halt along with the animator; Unpause
        // resumes them.
        this.StopCoroutine(UpdateCapPosition);
        cameraAnimation["CameraCloseup2"].speed = 0;
        cameraAnimation["CameraCloseupMinigame"].speed = 0;
        animator.speed = 0;
    }

    public void Unpause()
    {
        SetAnimatorSpeed(animatorSpeedFactor);
        cameraAnimation["CameraCloseup2"].speed = 1;
        cameraAnimation["CameraCloseupMinigame"].speed = 1;
        this.StartCoroutine(UpdateCapPosition);
    }

    //===========

    public void StartBlinkingAfter(float delay = 0)
    {
        // A zero delay starts blinking at once instead of scheduling it.
        if (Mathf.Approximately(delay, 0))
        {
            StartBlinking();
        }
        else
        {
            this.Reinvoke(StartBlinking, delay);
        }
    }

    public void StartBlinking()
    {
        // Only mainMat's shader is saved; StopBlinking later gives that same shader to both
        // materials.
        oldShader = mainMat.shader;
        mainMat.shader = blinkShader;
        legMat.shader = blinkShader;
        // Starting from false makes the first tick dim to alpha 0.2; ticks then alternate 0.2 and
        // 1 every 0.1 s, and the head item hides on the dim ticks.
        isBlinked = false;
        this.ReinvokeRepeating(Blink, 0.1f, 0.1f);
    }

    public void Blink()
    {
        isBlinked = !isBlinked;
        float a = isBlinked ? 0.2f : 1f;

        Color c = new Color(1f, 1f, 1f, a);
        mainMat.color = c;
        legMat.color = c;

        if (headItem)
        {
            headItem.SetActive(!isBlinked);
        }
    }

    public void StopBlinking()
    {
        this.CancelInvoke(Blink);
        // Materials are restored only when the blink shader is active, so calling this without
        // blinking leaves them unchanged.
        if (mainMat.shader == blinkShader)
        {
            mainMat.color = Color.white;
            legMat.color = Color.white;
            mainMat.shader = oldShader;
            legMat.shader = oldShader;
        }

        if (headItem)
        {
            headItem.SetActive(true);
        }
    }

	void MoveForward(float sideDistance, float roadDistance)
	{
		currentPosition.x += sideDistance;
		currentPosition.z += roadDistance;
	}

	void MoveBackward(float sideDistance, float roadDistance)
	{
		currentPosition.x -= sideDistance;
		currentPosition.z -= roadDistance;
	}

	void MoveLeft(float sideDistance, float roadDistance)
	{
		currentPosition.y += sideDistance;
		currentPosition.z += roadDistance;
	}

	void MoveRight(float sideDistance, float roadDistance)
	{
		currentPosition.y -= sideDistance;
		currentPosition.z -= roadDistance;
	}

	void MinigamePointEvent()
	{
		// Ends the first wait loop of MinigameSpinJumpUpdate.
		hasReachedMinigamePoint = true;
	}
}
