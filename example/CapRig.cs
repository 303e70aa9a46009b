using UnityEngine;

namespace Example
{
	/// <summary>
	/// The runner: its anchor that moves between the lanes (x = -10, 0, 10), the model with the
	/// animator table, body and coin colliders, the camera rig and the effects it carries.
	/// </summary>
	public static class CapRig
	{
		/// <summary>
		/// Coins float at this height, above every obstacle and trigger of the road, so only the coin
		/// collider meets them and only the body meets the rest.
		/// </summary>
		public const float CoinHeight = 7f;

		public static Cap Build(GameController control, AudioControl audio, Material mainMat, Material legMat, Material rocketMat)
		{
			GameObject runner = Make.Obj("Runner", null);

			// The slogan camera wakes and starts before the cap, whose Start bakes a slogan.
			CapTextBaker baker = Make.Add<CapTextBaker>("SloganCamera", runner, 0f, 30f, 0f);
			baker.gameObject.AddComponent<Camera>();
			baker.displayObject = Make.Text("Slogan", baker, "", 0f, 0f).gameObject;
			baker.shopDisplayObject = Make.Hidden("ShopSlogan", baker);

			GameObject anchor = Make.Obj("CapAnchor", runner);
			Cap cap = Make.Add<Cap>("Cap", anchor);
			GameObject model = cap.gameObject;
			cap.control = control;
			cap.anchor = anchor.transform;
			cap.audioControl = audio;
			cap.mainMat = mainMat;
			cap.legMat = legMat;
			cap.blinkShader = Shader.Find("Custom/Blink");
			cap.baseAnimatorController = RunController();
			cap.idleAnimatorController = IdleController();
			Animator animator = model.AddComponent<Animator>();
			animator.runtimeAnimatorController = cap.idleAnimatorController;
			model.AddComponent<Rigidbody>();

			GameObject bodyBone = Make.Obj("Body", cap);
			Make.Box(bodyBone, 4f, 3.8f, 2f, false, 2.1f);
			cap.bodyRenderer = Make.Look(bodyBone, mainMat);
			Make.Look(Make.Obj("Legs", bodyBone), legMat);
			CapPose pose = model.AddComponent<CapPose>();
			pose.animator = animator;
			pose.body = bodyBone.transform;

			GameObject coinCollider = Make.Obj("CoinCollider", cap, 0f, CoinHeight, 0f);
			Make.Box(coinCollider, 3f, 0.1f, 3f, false);
			cap.coinCollider = coinCollider.transform;

			Transform head = Make.Obj("Head", bodyBone, 0f, 4f, 0f).transform;
			cap.headItemAnchor = Make.Obj("HeadItemAnchor", head, 0f, 0.5f, 0f).transform;
			cap.minigameGlow = Make.Hidden("MinigameGlow", cap, 0f, 2f, 0f);
			Make.Look(cap.minigameGlow, "Glow");

			cap.rocket = Make.Add<Rocket>("Rocket", bodyBone, 0f, 2f, -1.5f);
			Make.Look(cap.rocket.gameObject, rocketMat);
			cap.rocket.fumes = Make.Particles("Fumes", cap.rocket, 0f, -1f, 0f);
			cap.rocket.gameObject.SetActive(false);

			cap.lossStars = Make.Add<CapLossStars>("LossStars", runner);
			cap.lossStars.headBone = head;
			cap.lossStars.height = 1.5f;
			cap.lossStars.gameObject.SetActive(false);

			cap.cameraAnchor = Make.Obj("CameraAnchor", anchor);
			GameObject camera = Make.Obj("MainCamera", cap.cameraAnchor, 0f, 12f, -20f);
			camera.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
			camera.AddComponent<Camera>().fieldOfView = 60f;
			camera.AddComponent<MainCam>();
			cap.cameraAnimation = CameraClips(camera);
			camera.AddComponent<CapCameraAnimationCallback>().cap = cap;
			return cap;
		}

		/// <summary>
		/// The blob shadow under the cap, which the shop also toggles.
		/// </summary>
		public static CapShadow Shadow(Cap cap)
		{
			CapShadow shadow = Make.Add<CapShadow>("CapShadow", cap.anchor.parent);
			shadow.shadowedBone = cap.transform.Find("Body");
			shadow.shadow = Make.Obj("Blob", shadow, 0f, 0.05f, 0f).transform;
			Make.Look(shadow.shadow.gameObject, "Shadow");
			return shadow;
		}

		/// <summary>
		/// The run controller: for each anim_num value that Cap sets, the state it enters; one-shot
		/// states go back to run_cycle when they end.
		/// </summary>
		static RuntimeAnimatorController RunController()
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController { name = "CapRun" };
			c.AddState("run_cycle", 0.8f, true);
			State(c, "jump", 10, 0.6f);
			State(c, "jump_spin", 11, 0.6f);
			State(c, "jump_turn", 12, 1.6f);
			State(c, "slide", 30, 0.6f);
			State(c, "turbo_on", 5, 0.5f);
			c.AddState("turbo_loop", 1f, true);
			c.MapParameter("anim_num", 51, "turbo_loop");
			State(c, "turbo_off", 52, 0.5f);
			State(c, "potkniecie", 6, 1.2f);
			State(c, "uderzenie", 7, 1.2f);
			State(c, "potkniecie_przeszkoda", 8, 1.2f);
			State(c, "evade_left", 40, 0.2f);
			State(c, "evade_right", 41, 0.2f);
			State(c, "turn_left", 200, 0.5f);
			State(c, "turn_left_continue", 201, 0.3f);
			State(c, "turn_right", 210, 0.5f);
			State(c, "turn_right_continue", 211, 0.3f);
			// The spin slows the town through its Timescale curve, lowest at the top of the spin.
			c.SetDefaultFloat("Timescale", 1f);
			c.AddCurve("jump_turn", "Timescale", 0f, 1f, 0.4f, 0.35f, 1f, 0.35f, 1.6f, 1f);
			c.AddEvent("jump_turn", 0.8f, "MinigamePointEvent");
			return c;
		}

		static void State(RuntimeAnimatorController c, string name, int animNum, float length)
		{
			c.AddState(name, length, false);
			c.MapParameter("anim_num", animNum, name);
		}

		static RuntimeAnimatorController IdleController()
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController { name = "CapIdle" };
			c.AddState("idle", 2f, true);
			return c;
		}

		/// <summary>
		/// The camera clips Cap plays; the jump and slide clips end with their animation event.
		/// </summary>
		static Animation CameraClips(GameObject camera)
		{
			Animation clips = camera.AddComponent<Animation>();
			clips.AddClip("CameraCloseup2", 1.6f);
			clips.AddClip("CameraToJump", 0.6f, "JumpOrSlideAnimCompleted");
			clips.AddClip("CameraToSlide", 0.6f, "JumpOrSlideAnimCompleted");
			clips.AddClip("CameraCloseupMinigame", 1.6f);
			clips.AddClip("CameraForRocket", 0.5f);
			clips.AddClip("CameraForRocketFinish", 0.5f);
			clips.AddClip("CameraFailCloseup", 1f);
			clips.AddClip("CameraIdle", 0f);
			clips.AddClip("CameraMinigameFly", 1f);
			return clips;
		}
	}
}
