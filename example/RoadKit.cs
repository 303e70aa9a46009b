using UnityEngine;

namespace Example
{
	/// <summary>
	/// The town that moves under the runner, the road pieces, buildings, coins and obstacles with
	/// their pools and item patterns. Lengths along z, lanes at x = -10, 0, 10; every trigger the
	/// body meets stays below 5 units, the coins float at CapRig.CoinHeight.
	/// </summary>
	public static class RoadKit
	{
		const float PieceLength = 40f;
		const float TurnSize = 30f;
		const float TriggerHeight = 5f;

		public static Town BuildTown(GameController control, Material road, out TownBuilder builder)
		{
			Town town = Make.Add<Town>("TownParent", null);
			town.town = Make.Obj("Town", town).transform;
			town.startingAnchor = Make.Obj("StartingAnchor", town.town, 0f, 0f, -20f).transform;
			town.spawnablesAnchor = Make.Obj("Spawnables", town.town).transform;
			town.roadsAnchor = Make.Obj("Roads", town.town).transform;
			town.buildingsAnchor = Make.Obj("Buildings", town.town).transform;
			town.tutorialObject = NewTutorial(control, town.town);

			builder = Make.Add<TownBuilder>("TownBuilder", null);
			GameObject pools = Make.Obj("Pools", builder, 0f, -500f, 0f);
			builder.segmentManager = builder.gameObject.AddComponent<RoadSegmentManager>();
			builder.segmentManager.straightPool = NewPool("StraightPool", pools, Make.Prefab(Piece("Straight", RoadSegment.Type.Normal, road)));
			builder.segmentManager.specialPool = NewPool("SpecialPool", pools, NewHole(road), Make.Prefab(Piece("Balloon", RoadSegment.Type.Balloon, road)));
			builder.segmentManager.midTurnPool = NewPool("MidTurnPool", pools, NewTurn("Crossing", true, true, true, road), NewTurn("MidTurnLeft", true, true, false, road), NewTurn("MidTurnRight", true, false, true, road));
			builder.segmentManager.finalTurnPool = NewPool("FinalTurnPool", pools, NewTurn("TJunction", false, true, true, road), NewTurn("CornerLeft", false, true, false, road), NewTurn("CornerRight", false, false, true, road));
			builder.buildingPool = NewPool("BuildingPool", pools, Building("HouseA"), Building("HouseB"), NewGodray());
			builder.itemSpawner = Spawner(pools);
			return town;
		}

		/// <summary>
		/// The tutorial stops along the fixed first street (pieces from z = -20, 40 long; no random
		/// items while the tutorial runs): move right, move back, jump the hole, slide under the bar,
		/// turn left at the final turn.
		/// </summary>
		static GameObject NewTutorial(GameController control, Transform town)
		{
			GameObject tutorial = Make.Obj("Tutorial", town);
			float[] stepZ = { 5f, 22f, 66f, 180f, 305f };
			int[] steps = { 1, 3, 5, 7, 9 };
			control.tutorialColliders = new Collider[steps.Length];
			for (int i = 0; i < steps.Length; i++)
			{
				TutorialStepTrigger trigger = Make.Add<TutorialStepTrigger>("Step" + steps[i], tutorial, 0f, 0f, stepZ[i]);
				trigger.control = control;
				trigger.step = steps[i];
				BoxCollider box = Make.Box(trigger.gameObject, TurnSize, TriggerHeight, 1f, true, TriggerHeight / 2f);
				box.enabled = false;
				control.tutorialColliders[i] = box;
			}
			GameObject bar = Make.Obj("SlideBar", tutorial, 0f, 0f, 193f);
			Make.Box(bar, TurnSize, 2.5f, 2f, true, 3.75f);
			Make.Look(bar, "Bar");
			bar.AddComponent<RoadObstacleTrigger>().front = true;
			bar.GetComponent<RoadObstacleTrigger>().hitAnimPoint = bar.transform;
			return tutorial;
		}

		static Pool NewPool(string name, GameObject parent, params GameObject[] prefabs)
		{
			Pool pool = Make.Add<Pool>(name, parent);
			pool.prefabs = prefabs;
			return pool;
		}

		static T Prefab<T>(string name) where T : Component
		{
			return Make.Obj(name, null).AddComponent<T>();
		}

		static GameObject Piece(string name, RoadSegment.Type type, Material road)
		{
			RoadSegment piece = Prefab<RoadSegment>(name);
			piece.type = type;
			Ground(piece.gameObject, PieceLength, road);
			piece.endAnchor = Make.Obj("EndAnchor", piece, 0f, 0f, PieceLength).transform;
			piece.buildingSlots = new Transform[]
			{
				Make.Obj("BuildingSlotLeft", piece, -25f, 0f, PieceLength / 2f).transform,
				Make.Obj("BuildingSlotRight", piece, 25f, 0f, PieceLength / 2f).transform
			};
			return piece.gameObject;
		}

		static void Ground(GameObject piece, float length, Material road)
		{
			Make.Look(Make.Obj("Asphalt", piece, 0f, 0f, length / 2f), road);
		}

		/// <summary>
		/// A gap across the road: falling in trips the runner, a jump clears it.
		/// </summary>
		static GameObject NewHole(Material road)
		{
			GameObject piece = Piece("Hole", RoadSegment.Type.Hole, road);
			GameObject hole = Make.Obj("Gap", piece, 0f, 0f, 22f);
			Make.Box(hole, TurnSize, 1f, 8f, true, 0.5f);
			RoadObstacleTrigger trigger = hole.AddComponent<RoadObstacleTrigger>();
			trigger.hitAnimPoint = Make.Obj("Hole", hole, 0f, 0f, -4f).transform;
			return Make.Prefab(piece);
		}

		/// <summary>
		/// A square piece whose trigger covers it, the turning point in its middle, the threshold
		/// trigger from there on as deep as the piece (the runner stays in it while the town runs on
		/// after a missed final turn, so Continue's turn there is no new enter), and the anchors of
		/// the ways out (none straight on for a final turn).
		/// </summary>
		static GameObject NewTurn(string name, bool straight, bool left, bool right, Material road)
		{
			TurnRoadSegment turn = Prefab<TurnRoadSegment>(name);
			Ground(turn.gameObject, TurnSize, road);
			Make.Box(turn.gameObject, TurnSize, TriggerHeight, TurnSize, true, TriggerHeight / 2f, TurnSize / 2f);
			turn.turningPoint = Make.Obj("TurningPoint", turn, 0f, 0f, TurnSize / 2f).transform;
			TurnThreshold threshold = Make.Add<TurnThreshold>("Threshold", turn, 0f, 0f, TurnSize / 2f);
			threshold.segment = turn;
			Make.Box(threshold.gameObject, TurnSize, TriggerHeight, TurnSize, true, TriggerHeight / 2f, TurnSize / 2f);
			if (straight)
			{
				turn.endAnchor = Make.Obj("EndAnchor", turn, 0f, 0f, TurnSize).transform;
			}
			if (left)
			{
				turn.leftAnchor = Make.Obj("LeftAnchor", turn, -TurnSize / 2f, 0f, TurnSize / 2f).transform;
				turn.leftAnchor.localRotation = Quaternion.Euler(0f, -90f, 0f);
			}
			if (right)
			{
				turn.rightAnchor = Make.Obj("RightAnchor", turn, TurnSize / 2f, 0f, TurnSize / 2f).transform;
				turn.rightAnchor.localRotation = Quaternion.Euler(0f, 90f, 0f);
			}
			turn.buildingSlots = new Transform[0];
			return Make.Prefab(turn.gameObject);
		}

		/// <summary>
		/// A house with an aerial on its roof, a prop that low quality hides.
		/// </summary>
		static GameObject Building(string name)
		{
			PoolItem building = Prefab<PoolItem>(name);
			Make.Look(building.gameObject, name);
			Prop aerial = Make.Add<Prop>("Aerial", building, 0f, 15f, 0f);
			aerial.isExpensive = true;
			Make.Look(aerial.gameObject, "Aerial");
			return Make.Prefab(building.gameObject);
		}

		/// <summary>
		/// Sun rays between the houses, in a building slot; low quality hides them.
		/// </summary>
		static GameObject NewGodray()
		{
			Godray rays = Prefab<Godray>("Godray");
			Make.Look(rays.gameObject, "Godray");
			return Make.Prefab(rays.gameObject);
		}

		static RoadItemSpawner Spawner(GameObject pools)
		{
			RoadItemSpawner spawner = Make.Add<RoadItemSpawner>("RoadItemSpawner", null);
			spawner.coinPile = NewPool("CoinPile", pools, NewCoin<Coin>("Coin", Coin.Type.Normal));
			spawner.specialCoinPile = NewPool("SpecialCoinPile", pools,
				NewCoin<Coin>("RocketCoin", Coin.Type.Rocket),
				NewCoin<Coin>("MagnetCoin", Coin.Type.Magnet),
				NewCoin<Coin>("DoubleCoin", Coin.Type.DoubleCoins),
				NewCoin<MinigameCoin>("MinigameCoin", Coin.Type.Minigame));
			spawner.letterCoinPool = NewPool("LetterCoinPool", pools, NewCoin<Coin>("LetterCoin", Coin.Type.Letter));
			spawner.smallObstaclePile = NewPool("SmallObstaclePile", pools, Barrier());
			spawner.movingObstaclePile = NewPool("MovingObstaclePile", pools, Bar());
			spawner.sideObstaclePile = NewPool("SideObstaclePile", pools, Car("CarLeft"), Car("CarRight"));
			spawner.minigameTextPool = NewPool("MinigameTextPool", pools, WordGate());
			float[] middle = { 0f, 0f, 0f, 0f, 0f };
			spawner.straightPattern = Pattern("StraightPattern", spawner, middle);
			spawner.upWavePattern = Pattern("UpWavePattern", spawner, middle);
			spawner.downWavePattern = Pattern("DownWavePattern", spawner, middle);
			spawner.leftWavePattern = Pattern("LeftWavePattern", spawner, new float[] { 10f, 7.5f, 5f, 2.5f, 0f });
			spawner.rightWavePattern = Pattern("RightWavePattern", spawner, new float[] { -10f, -7.5f, -5f, -2.5f, 0f });
			return spawner;
		}

		/// <summary>
		/// Five coin slots along the piece at the given x (a wave ends in the middle lane) and the
		/// small obstacle slot halfway.
		/// </summary>
		static RoadItemPattern Pattern(string name, RoadItemSpawner spawner, float[] coinX)
		{
			RoadItemPattern pattern = Make.Add<RoadItemPattern>(name, spawner);
			pattern.coinSlots = new Transform[coinX.Length];
			for (int i = 0; i < coinX.Length; i++)
			{
				pattern.coinSlots[i] = Make.Obj("CoinSlot" + i, pattern, coinX[i], CapRig.CoinHeight, 6f + 6f * i).transform;
			}
			pattern.smallObstacleSlot = Make.Obj("SmallObstacleSlot", pattern, 0f, 0f, PieceLength / 2f).transform;
			return pattern;
		}

		static GameObject NewCoin<T>(string name, Coin.Type type) where T : Coin
		{
			T coin = Prefab<T>(name);
			coin.type = type;
			Make.Box(coin.gameObject, 1.5f, 1.5f, 1.5f, true);
			coin.innerModel = Make.Obj("Model", coin).transform;
			if (type == Coin.Type.Letter)
			{
				Make.Look(coin.innerModel.gameObject, LetterMaterialManager.material);
			}
			else
			{
				Make.Look(coin.innerModel.gameObject, name);
			}
			return Make.Prefab(coin.gameObject);
		}

		static Obstacle NewObstacle(string name, float width, float height, float bottom)
		{
			Obstacle obstacle = Prefab<Obstacle>(name);
			ObstacleTrigger front = Make.Add<ObstacleTrigger>("Front", obstacle);
			front.parent = obstacle;
			front.frontCollider = true;
			Make.Box(front.gameObject, width, height, 2f, true, bottom + height / 2f);
			obstacle.hitAnimPlayPoint = Make.Obj("HitPoint", obstacle, 0f, 0f, -1f).transform;
			obstacle.shadow = Make.Obj("Shadow", obstacle);
			Make.Look(obstacle.shadow, "Shadow");
			return obstacle;
		}

		/// <summary>
		/// A low barrier on one lane, to jump over.
		/// </summary>
		static GameObject Barrier()
		{
			Obstacle obstacle = NewObstacle("Barrier", 8f, 1.5f, 0f);
			obstacle.canJumpOver = true;
			Make.Look(obstacle.gameObject, "Barrier");
			return Make.Prefab(obstacle.gameObject);
		}

		/// <summary>
		/// A swinging bar at head height on one lane, to slide under.
		/// </summary>
		static GameObject Bar()
		{
			Obstacle obstacle = NewObstacle("SwingBar", 8f, 2.5f, 2.5f);
			obstacle.canSlideUnder = true;
			MovingObstacle moving = obstacle.gameObject.AddComponent<MovingObstacle>();
			moving.movingPart = Make.Obj("Arm", obstacle, 0f, 3.75f, 0f);
			Make.Look(moving.movingPart, "Bar");
			return Make.Prefab(obstacle.gameObject);
		}

		/// <summary>
		/// A parked car taking up a lane and a half; a runner brushing its edge is pushed aside.
		/// </summary>
		static GameObject Car(string name)
		{
			Obstacle obstacle = NewObstacle(name, 15f, 3f, 0f);
			obstacle.canBeEvaded = true;
			Make.Look(obstacle.gameObject, "Car");
			return Make.Prefab(obstacle.gameObject);
		}

		/// <summary>
		/// The word minigame's gate: a word over each lane, blocks on the lanes closed, and a lane
		/// trigger that takes the word; the gate's own trigger reports when the runner has passed.
		/// </summary>
		static GameObject WordGate()
		{
			MinigameTextSet set = Prefab<MinigameTextSet>("WordGate");
			Make.Box(set.gameObject, TurnSize, TriggerHeight, 6f, true, TriggerHeight / 2f);
			set.colliders = new MinigameTextSetCollider[3];
			set.wordDisplays = new TextMesh[3];
			set.obstacles = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				float x = -10f + 10f * i;
				MinigameTextSetCollider lane = Make.Add<MinigameTextSetCollider>("Lane" + i, set, x, 0f, 0f);
				lane.control = set;
				lane.number = i;
				set.colliders[i] = lane;
				Make.Box(lane.gameObject, 8f, TriggerHeight, 1f, true, TriggerHeight / 2f);
				set.wordDisplays[i] = Make.Text("WordText" + i, set, "", x, 6f);
				set.obstacles[i] = Make.Obj("Block" + i, set, x, 0f, 2f);
				Make.Look(set.obstacles[i], "Block");
			}
			return Make.Prefab(set.gameObject);
		}
	}
}
