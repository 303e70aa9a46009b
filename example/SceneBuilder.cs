/*
 * Builds the game's whole scene in code and wires every created part into the GameController's
 * fields, then into the returned Scene. Build creates the controller first, then audio, materials
 * and quality, then the cap rig. The outfits, effects, town, minigames and main camera all hang
 * off the cap's anchors and camera, so they come after it. All of it happens between
 * Host.BeginScene and Host.EndScene, so no Awake or OnEnable runs until every field is set.
 * EndScene then wakes objects in creation order, and one Host.Frame of FrameTime runs Start.
 */
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds the game's scene in code, as the scene file would hold it, then lets the stand-in wake
	/// it (Awake, OnEnable) and run its first frame (Start).
	/// </summary>
	public static class SceneBuilder
	{
		/// <summary>
		/// One frame at 30 frames per second, about 0.0333 seconds; it is the time step given to
		/// the first Host.Frame below.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		public static Scene Build()
		{
			Scene scene = new Scene();
			// From here until EndScene, components are only attached. Awake and OnEnable are held
			// back, so every field assigned below is already set when any script wakes.
			Host.BeginScene();

			// First in the scene: its Awake loads the saved state and inits the rest before they wake.
			GameController control = Make.Add<GameController>("GameController", null);
			// The timers and the gyro control share the controller's GameObject and come after it
			// in its component list, so EndScene wakes them right after the controller.
			control.streetTimer = control.gameObject.AddComponent<StreetCompletionTimer>();
			control.runTimer = control.gameObject.AddComponent<RunTimer>();
			control.powerTimer = control.gameObject.AddComponent<PowerTimer>();
			control.gyroControl = control.gameObject.AddComponent<GameGyroControl>();
			control.audioControl = Audio();

			// The same Material instances go to the QualitySetter, the cap rig and the town.
			// Whatever the setter does to them reaches the renderers that use them.
			Material capMain = Make.Mat("CapMain");
			Material capLegs = Make.Mat("CapLegs");
			Material rocket = Make.Mat("Rocket");
			Material road = Make.Mat("Road");
			Quality(capMain, capLegs, rocket, road);

			Cap cap = CapRig.Build(control, control.audioControl, capMain, capLegs, rocket);
			control.cap = cap;
			// The shadow is used only by the menu panes below.
			CapShadow capShadow = CapRig.Shadow(cap);
			// The legs material doubles as the boots material that the outfits retexture.
			control.capItemManager = Outfits(cap, capLegs);
			Effects(control, cap);
			// The out argument fills control.townBuilder directly, alongside the returned town.
			control.town = RoadKit.BuildTown(control, road, out control.townBuilder);
			// The order table is parented under the cap's camera transform, which is also the main
			// camera fetched next.
			GameObject orderTable = Minigames(control, cap.cameraAnimation.transform);

			Camera mainCamera = cap.cameraAnimation.GetComponent<Camera>();
			control.minigameTouchControl = mainCamera.gameObject.AddComponent<STouchSCamController>();
			// The minigame touch control starts disabled. Nothing is awake yet, so this sends no
			// OnDisable; something must enable it later.
			control.minigameTouchControl.enabled = false;

			// The UI camera sits at y 1000, far from the gameplay area. An orthographic size of 1
			// makes the view 2 units tall, and the far clip is 100.
			GameObject uiCamera = Make.Obj("UICam", null, 0f, 1000f, 0f);
			Camera camera = uiCamera.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			camera.farClipPlane = 100f;
			uiCamera.AddComponent<UICam>();
			control.mainTouchControl = uiCamera.AddComponent<STouchSCamController>();
			// The UI lies 5 in front of the UI camera, between its default near plane of 0.3 and
			// its far plane of 100.
			UIControl ui = Make.Add<UIControl>("UI", uiCamera, 0f, 0f, 5f);
			control.ui = ui;
			GamePanes.Build(scene, ui, control);
			MenuPanes.Build(scene, ui, cap, control.capItemManager, capShadow);
			// The order table joins the screens after the panes built just above.
			scene.screens.Add(orderTable);

			scene.control = control;
			scene.ui = ui;
			scene.uiCamera = camera;
			scene.mainCamera = mainCamera;

			Host.EndScene();
			// EndScene has already run Awake and OnEnable. This first frame runs Start and then
			// the first Update, LateUpdate and trigger pass.
			Host.Frame(FrameTime);
			return scene;
		}

		static AudioControl Audio()
		{
			AudioControl audio = Make.Add<AudioControl>("Audio", null);
			audio.music = Make.Sound("Music", audio);
			// Only the music source is set to loop here.
			audio.music.loop = true;
			// The coin sound is wrapped in a CoinAudio object rather than assigned directly.
			audio.coinAudio = new AudioControl.CoinAudio { source = Make.Sound("Coin", audio) };
			audio.recordBeaten = Make.Sound("RecordBeaten", audio);
			audio.countUp = Make.Sound("CountUp", audio);
			audio.cap = Make.Sound("Cap", audio);
			audio.turnSlide = Make.Sound("TurnSlide", audio);
			audio.slide = Make.Sound("Slide", audio);
			audio.spinJump = Make.Sound("SpinJump", audio);
			audio.rocket = Make.Sound("Rocket", audio);
			audio.obstacleHit = Make.Sound("ObstacleHit", audio);
			audio.obstacleTrip = Make.Sound("ObstacleTrip", audio);
			audio.jump = Make.Sound("Jump", audio);
			audio.swipe = Make.Sound("Swipe", audio);
			audio.bump = Make.Sound("Bump", audio);
			audio.powerupPickup = Make.Sound("PowerupPickup", audio);
			audio.magnet = Make.Sound("Magnet", audio);
			return audio;
		}

		static void Quality(Material capMain, Material capLegs, Material rocket, Material road)
		{
			QualitySetter quality = Make.Add<QualitySetter>("QualitySetter", null);
			// Shader.Find gives null for a shader not included in the build.
			quality.mobileDiffuseDoubleUVShader = Shader.Find("Mobile/Diffuse Double UV");
			quality.unlitDoubleUVShader = Shader.Find("Unlit/Double UV");
			quality.capMainMat = capMain;
			quality.capLegsMat = capLegs;
			quality.rocketMat = rocket;
			quality.roadMats = new Material[] { road };
			// The light is created as a child of the QualitySetter, 50 above it, so the setter
			// holds a direct reference to the scene's light.
			quality.directionalLight = Make.Obj("Sun", quality, 0f, 50f, 0f).AddComponent<Light>();
		}

		/// <summary>
		/// The outfits of the shop; index = CapItemSet.ID, 0 the default one.
		/// </summary>
		static CapItemManager Outfits(Cap cap, Material boots)
		{
			// The manager sits on the parent of cap.anchor, not on the cap itself.
			CapItemManager items = cap.anchor.parent.gameObject.AddComponent<CapItemManager>();
			items.cap = cap;
			items.capMaterial = boots;
			items.defaultShoesTexture = Make.Tex("DefaultShoes");
			items.itemSets = new CapItemSet[]
			{
				new CapItemSet { id = CapItemSet.ID.None, setName = "KLASYCZNY", price = 0 },
				Outfit(CapItemSet.ID.Cowboy, "KOWBOJ", 2000),
				Outfit(CapItemSet.ID.Pirate, "PIRAT", 3000),
				Outfit(CapItemSet.ID.Viking, "WIKING", 4000),
				Outfit(CapItemSet.ID.Astronaut, "ASTRONAUTA", 5000)
			};
			return items;
		}

		static CapItemSet Outfit(CapItemSet.ID id, string setName, int price)
		{
			// The enum value names both assets. For example, ID.Pirate gives an object and look
			// named "PirateHat" and a texture named "PirateBoots".
			GameObject hat = Make.Obj(id + "Hat", null);
			Make.Look(hat, id + "Hat");
			return new CapItemSet { id = id, setName = setName, price = price, headItem = Make.Prefab(hat), bootsTexture = Make.Tex(id + "Boots") };
		}

		static void Effects(GameController control, Cap cap)
		{
			// The dust is a child of the cap, 1 behind it on z.
			control.dust = Make.Particles("Dust", cap, 0f, 0f, -1f);
			control.coinRotator = Make.Add<CoinRotator>("CoinRotator", null);
			// The coin attractor is a plain point under the camera anchor, 10 up and 12 back, so
			// it moves with the view rather than with the cap.
			control.coinAttractor = Make.Obj("CoinAttractor", cap.cameraAnchor, 0f, 10f, -12f).transform;
			control.magnetEffect = Make.Add<PowerMagnetEffect>("MagnetEffect", cap, 0f, 2f, 0f);
			// The power effects start inactive. EndScene skips inactive objects, so they wake only
			// when later set active.
			control.magnetEffect.gameObject.SetActive(false);
			control.doubleCoinEffect = Make.Add<PowerDoubleEffect>("DoubleCoinEffect", cap, 0f, 2f, 0f);
			control.doubleCoinEffect.gameObject.SetActive(false);
			control.levelUpEffect = Make.Add<PowerLevelupEffect>("LevelUpEffect", cap, 0f, 3f, 0f);
			// The sprite is a child of the level-up effect, so it switches on and off with it.
			control.levelUpEffect.spriteAnim = Make.Add<AnimatedTextureUV>("Sprite", control.levelUpEffect);
			Make.Look(control.levelUpEffect.spriteAnim.gameObject, "LevelUpSheet");
			control.levelUpEffect.gameObject.SetActive(false);
		}

		/// <summary>
		/// The minigames; the order minigame's words lie on a table 7.5 in front of the main camera
		/// (its local y toward the camera, z up the screen), where the minigame touch control drags
		/// them.
		/// </summary>
		static GameObject Minigames(GameController control, Transform mainCamera)
		{
			GameObject minigames = Make.Obj("Minigames", null);
			// All three minigames share one GameObject.
			control.letterMinigame = minigames.AddComponent<LetterMinigame>();
			control.wordMinigame = minigames.AddComponent<WordMinigame>();
			control.orderMinigame = minigames.AddComponent<OrderMinigame>();

			OrderMinigameWordGroup group = Make.Add<OrderMinigameWordGroup>("OrderTable", mainCamera, 0f, 0f, 7.5f);
			// A turn of -90 degrees about x lays the table's local y toward the camera and its z
			// up the screen.
			group.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
			group.slots = new Transform[4];
			group.unorderedSlots = new Transform[4];
			group.unorderedWords = new OrderMinigameWord[4];
			for (int i = 0; i < 4; i++)
			{
				group.slots[i] = Make.Obj("Slot" + i, group, 0f, 0f, 1.5f).transform;
				// Start positions are x = -2.1 + 1.4·i, giving -2.1, -0.7, 0.7 and 2.1. They are
				// centred on 0 and spaced 1.4, which leaves 0.2 between the 1.2-wide word boxes,
				// all at z -1.5 below the slots.
				group.unorderedSlots[i] = Make.Obj("Start" + i, group, -2.1f + 1.4f * i, 0f, -1.5f).transform;
				OrderMinigameWord word = Make.Add<OrderMinigameWord>("Word" + i, group);
				word.gameObject.AddComponent<TextMesh>();
				Make.Look(word.gameObject, FontMaterialManager.white);
				Make.Box(word.gameObject, 1.2f, 0.1f, 0.5f, false);
				word.shadowDisplay = Make.Text("Shadow", word, "");
				// The underlay lies 0.01 lower on local y, just behind the word as the camera sees
				// it.
				word.underlay = Make.Obj("Underlay", word, 0f, -0.01f, 0f).transform;
				Make.Look(word.underlay.gameObject, "WordUnderlay");
				word.draggable = true;
				// The index matches the word's start slot and its position in unorderedWords.
				word.index = i;
				group.unorderedWords[i] = word;
			}
			control.orderMinigame.wordGroup = group;
			return group.gameObject;
		}
	}
}
