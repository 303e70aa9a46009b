/*
 * Places coins, obstacles and minigame text on road segments by arranging a pattern object's slots
 * and moving pooled items onto them, parented under the spawnable anchor. Init must run first to
 * fill the pools and subscribe to coin pickups. On each street, ChangeStreet moves the item list
 * aside and advances the cooldowns. SpawnRandom, SpawnForHole, SpawnForBalloon or
 * SpawnMinigameTexts then fill the segments, with currentCoinsSide, lastCoinsSide and upperWave
 * carrying lane and wave state from one segment to the next. ClearLast removes the previous
 * street's items, and ClearAll removes everything and restores the starting counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadItemSpawner : MonoBehaviour
{
	public Pool movingObstaclePile;
	public Pool smallObstaclePile, sideObstaclePile;
	public Pool coinPile, specialCoinPile, letterCoinPool;
	public Pool minigameTextPool;
	public RoadItemPattern straightPattern, upWavePattern, downWavePattern, leftWavePattern, rightWavePattern;
	private RoadItemPattern currentPattern;
	private Transform spawnableAnchor;
	private Side currentCoinsSide, lastCoinsSide = Side.Middle;
	public bool upperWave = false;
	private int obstacleCooldown = 0, movingObstacleCooldown = 0, specialCoinCooldown = 2, letterCooldown = 1;
	private List<PoolItem> currentItems, lastItems;
	private int coinRotation = 0;
	private bool canSpawnSpecialCoin = false, canSpawnLetter = false;
	private bool capFlying = false;
	private int streetNum = 0;
	// Use this for initialization
	public void Init(Transform spawnableAnchor)
	{
		currentItems = new List<PoolItem>();
		lastItems = new List<PoolItem>();
		coinPile.Init(50);
		specialCoinPile.Init(4);
		letterCoinPool.Init(3);
		movingObstaclePile.Init(5);
		smallObstaclePile.Init(10);
		sideObstaclePile.Init(10);
		minigameTextPool.Init(5);
		this.spawnableAnchor = spawnableAnchor;
        Coin.CoinPickedEvent += CoinPicked;
	}

    private void OnDestroy()
    {
        Coin.CoinPickedEvent -= CoinPicked;
    }

	public void ChangeStreet()
	{
		lastItems = currentItems;
		currentItems = new List<PoolItem>();

		Randomize();

		bool rocketEnabled = GameController.instance.rocketEnabled;

		coinRotation = coinRotation % 360;
		// specialCoinCooldown starts at 2, so after ClearAll the first call leaves it at 1 and the
		// second reaches 0, allowing special coins unless the rocket is active. A spawned special
		// coin sets it back to 4.
		specialCoinCooldown--;
		letterCooldown--;

		canSpawnSpecialCoin = (specialCoinCooldown <= 0 && !rocketEnabled);

		canSpawnLetter = !rocketEnabled;

		streetNum++;
	}

	public void SpawnRandom(Transform spawnAnchor)
	{
		SetRandomPattern(spawnAnchor);
		SpawnCoins();

		// Before street 10, an obstacle comes every second call: obstacleCooldown goes 0→1 (skip),
		// then 1→2 (spawn, reset to 0). From street 10 the first test short-circuits, so every
		// call tries an obstacle and the counter no longer increments.
		if(streetNum >= 10 || ++obstacleCooldown == 2)
		{
			SpawnRandomObstacle();
		}

		upperWave = (currentPattern == upWavePattern);
	}

	public void SpawnForHole(Transform spawnAnchor, int segmentNum, RoadSegment.Type type)
	{
		lastCoinsSide = currentCoinsSide;

		// Segments 0, 1 and 2 give up, down and straight; any other number keeps the previous
		// currentPattern. Only coins are spawned here.
		if(segmentNum == 0)
		{
			SetPatternForUpWave();
		}
		else if(segmentNum == 1)
		{
			SetPatternForDownWave();
		}
		else if(segmentNum == 2)
		{
			SetPatternForStraight();
		}

		currentPattern.transform.CopyPosRotFrom(spawnAnchor);
		
		SpawnCoins();

		upperWave = (currentPattern == upWavePattern);
	}

	public void SpawnForBalloon(Transform spawnAnchor, int segmentNum)
	{
		lastCoinsSide = currentCoinsSide;
		
		// A first segment right after an up wave descends with the down wave; every other balloon
		// segment is straight.
		if(segmentNum == 0)
		{
			if(upperWave)
			{
				SetPatternForDownWave();
			}
			else
			{
				SetPatternForStraight();
			}
		}
		else
		{
			SetPatternForStraight();
		}

		currentPattern.transform.CopyPosRotFrom(spawnAnchor);
		
		SpawnCoins();

		upperWave = false;
	}

	public void Randomize()
	{
		currentCoinsSide = (Side)Random.Range(0, 3);
		upperWave = false;
	}

	public void SpawnMinigameTexts(Transform anchor, string[] words, int correctWordIndex)
	{
		// Always uses the straight pattern with its obstacle slot moved to the middle, and puts
		// the text set there; adding it to currentItems lets street clearing remove it.
		currentPattern = straightPattern;

		currentPattern.transform.CopyPosRotFrom(anchor);
		currentPattern.MoveSmallObstacleMid();

		MinigameTextSet textSet = minigameTextPool.GetRandomItem<MinigameTextSet>();
		textSet.SetWords(words, correctWordIndex);

		Transform textTr = textSet.transform;
		textTr.CopyPosRotFrom(currentPattern.smallObstacleSlot);
		textTr.parent = spawnableAnchor;
		currentItems.Add(textSet);
	}

	public void SetRandomPattern(Transform anchor)
	{ 
		lastCoinsSide = currentCoinsSide;

		// A down wave always follows an up wave; otherwise there is a 1 in 10 chance of an up
		// wave; otherwise a new lane is drawn, giving a straight pattern if it equals the previous
		// lane and a side wave if not.
		if(upperWave)
		{
			SetPatternForDownWave();
		}
		else if(Random.Range(0, 10) == 0)
		{
			SetPatternForUpWave();
		}
		else
		{
			SetRandomDirection();

			if(currentCoinsSide == lastCoinsSide)
			{
				SetPatternForStraight();
			}
			else
			{
				SetPatternForWaved();
			}
		}

		currentPattern.transform.CopyPosRotFrom(anchor);
	}

	private void SpawnCoins()
	{
		foreach(Transform coinSlot in currentPattern.coinSlots)
		{
			SpawnCoinAt(coinSlot);
		}
	}

	private void SpawnCoinAt(Transform coinSlot)
	{
		Coin coin;
		// While special coins are allowed, each coin has a 1 in 10 chance, and the first one
		// disables both special and letter coins until the next ChangeStreet; letters are only
		// tried while special coins are off.
		if(canSpawnSpecialCoin)
		{
			if(Random.Range(0, 10) == 0)
			{
				// Random.Range with ints excludes its upper bound, so every special coin can come.
				coin = specialCoinPile.GetItem<Coin>(Random.Range(0, specialCoinPile.Size));
				specialCoinCooldown = 4;
				canSpawnSpecialCoin = false;
				canSpawnLetter = false;
			}
			else
			{
				coin = coinPile.GetItem<Coin>(0);
			}
		}
		else if(canSpawnLetter && letterCooldown < 0 && Random.Range(0, 10) < 3)
		{
			coin = letterCoinPool.GetItem<Coin>(0);
			letterCooldown = 30;
			canSpawnLetter = false;
		}
		else
		{
			coin = coinPile.GetItem<Coin>(0);
		}

		letterCooldown--;

		currentItems.Add(coin);

		Transform coinTr = coin.transform;
		
		coinTr.position = coinSlot.position;

		// Only normal coins get the tilt, 10 degrees more than the previous normal coin, and are
		// registered with CoinRotator.
		if(coin.type == Coin.Type.Normal)
		{
			coinTr.rotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, coinRotation += 10));
			
			CoinRotator.AddCoin(coin);
		}

		coinTr.parent = spawnableAnchor;
	}

	private void SetPatternForStraight()
	{
		currentPattern = straightPattern;

		// The small obstacle never shares the coins' lane: with side coins it goes to the middle 4
		// times in 5, else to the far side; with middle coins it goes left or right evenly.
		switch(currentCoinsSide)
		{
			case Side.Left:
				currentPattern.MoveCoinsLeft();

				if(Random.Range(0, 5) != 0)
				{
					currentPattern.MoveSmallObstacleMid();
				}
				else
				{
					currentPattern.MoveSmallObstacleRight();
				}
				break;
			case Side.Middle:
				currentPattern.MoveCoinsMiddle();

				if(Random.Range(0, 2) == 0)
				{
					currentPattern.MoveSmallObstacleLeft();
				}
				else
				{
					currentPattern.MoveSmallObstacleRight();
				}
				break;
			case Side.Right:
				currentPattern.MoveCoinsRight();

				if(Random.Range(0, 5) != 0)
				{
					currentPattern.MoveSmallObstacleMid();
				}
				else
				{
					currentPattern.MoveSmallObstacleLeft();
				}
				break;
		}
	}

	private void SetPatternForUpWave()
	{
		currentPattern = upWavePattern;
		currentPattern.MoveEverything(currentCoinsSide);
	}

	private void SetPatternForDownWave()
	{
		currentPattern = downWavePattern;
		currentPattern.MoveEverything(currentCoinsSide);
	}

	private void SetPatternForWaved()
	{
		// From SetRandomPattern only neighbouring lane changes arrive, since SetRandomDirection
		// never jumps between Left and Right, so the final branch covers Right to Middle.
		if(lastCoinsSide == Side.Middle && currentCoinsSide == Side.Right)
		{
			currentPattern = rightWavePattern;
			currentPattern.MoveCoinsRight();

			if(Random.Range(0, 5) == 0)
			{
				currentPattern.MoveSmallObstacleLeft();
			}
			else
			{
				currentPattern.MoveSmallObstacleRight();
			}
		}
		else if(lastCoinsSide == Side.Left && currentCoinsSide == Side.Middle)
		{
			currentPattern = rightWavePattern;
			currentPattern.MoveCoinsMiddle();
			
			if(Random.Range(0, 5) == 0)
			{
				currentPattern.MoveSmallObstacleRight();
			}
			else
			{
				currentPattern.MoveSmallObstacleMid();
			}
		}
		else if(lastCoinsSide == Side.Middle && currentCoinsSide == Side.Left)
		{
			currentPattern = leftWavePattern;
			currentPattern.MoveCoinsLeft();

			if(Random.Range(0, 5) == 0)
			{
				currentPattern.MoveSmallObstacleRight();
			}
			else
			{
				currentPattern.MoveSmallObstacleLeft();
			}
		}
		else
		{
			currentPattern = leftWavePattern;
			currentPattern.MoveCoinsMiddle();
			
			if(Random.Range(0, 5) == 0)
			{
				currentPattern.MoveSmallObstacleLeft();
			}
			else
			{
				currentPattern.MoveSmallObstacleMid();
			}
		}
	}

	private void SetRandomDirection()
	{
		// From Left, 1 in 4 stays and 3 in 4 go Middle; from Middle, 1 in 6 stays, 3 in 6 go Right
		// and 2 in 6 go Left; Right mirrors Left.
		if(lastCoinsSide == Side.Left)
		{
			int random = Random.Range(0, 4);

			
			if(random == 0)
			{
				currentCoinsSide = Side.Left;
			}
			else
			{
				currentCoinsSide = Side.Middle;
			}
		}
		else if(lastCoinsSide == Side.Middle)
		{
			int random = Random.Range(0, 6);
			
			
			if(random == 0)
			{
				currentCoinsSide = Side.Middle;
			}
			else if(random < 4)
			{
				currentCoinsSide = Side.Right;
			}
			else
			{
				currentCoinsSide = Side.Left;
			}
		}
		else
		{
			int random = Random.Range(0, 4);
			
			
			if(random == 0)
			{
				currentCoinsSide = Side.Right;
			}
			else
			{
				currentCoinsSide = Side.Middle;
			}
		}
	}
	
	/// <summary>
	/// upperWave still holds the previous segment's value here, so true means the current pattern
	/// is the down wave after an up wave.
	/// </summary>
	public void SpawnRandomObstacle()
	{
		movingObstacleCooldown--;
		obstacleCooldown = 0;

		if(upperWave)
		{
			if(movingObstacleCooldown <= 0 && Random.Range(0, 4) == 0)
			{
				SpawnMovingObstacle();
			}
			else
			{
				SpawnSmallObstacle();
			}
		}
		else if(currentCoinsSide == lastCoinsSide && currentPattern != upWavePattern
		        && movingObstacleCooldown <= 0 && Random.Range(0, 3) == 0)
		{
			SpawnMovingObstacle();
		}
		else if(currentCoinsSide != lastCoinsSide)
		{
			SpawnSmallObstacle();
		}
	}

	private void SpawnSmallObstacle()
	{
		if(!currentPattern.IsObstacleMid() && Random.Range(0, 5) == 0)
		{
			SpawnObstacleAndRotate(sideObstaclePile.GetRandomItem<Obstacle>(), currentPattern.smallObstacleSlot);
		}
		else
		{
			SpawnObstacle(smallObstaclePile.GetItem<Obstacle>(0), currentPattern.smallObstacleSlot);
		}
	}

	private void SpawnMovingObstacle()
	{
		// With 3, the next two SpawnRandomObstacle calls decrement to 2 and 1 and cannot place a
		// moving obstacle; the third reaches 0 and may.
		movingObstacleCooldown = 3;

		currentPattern.MoveSmallObstacleMid();
		SpawnObstacle(movingObstaclePile.GetItem<Obstacle>(0), currentPattern.smallObstacleSlot);
	}

	private void SpawnObstacle(Obstacle obstacle, Transform slot)
	{
		currentItems.Add(obstacle);
		
		Transform t = obstacle.transform;
		t.CopyPosRotFrom(slot);
		t.parent = spawnableAnchor;
	}

	private void SpawnObstacleAndRotate(Obstacle obstacle, Transform slot)
	{
		currentItems.Add(obstacle);
		
		Transform t = obstacle.transform;
		t.CopyPosRotFrom(slot);
		t.SetEulerY(t.eulerAngles.y + currentPattern.addedRotation);
		t.parent = spawnableAnchor;

		obstacle.SetForSide(currentPattern.currentObstacleSide);
	}

    private void CoinPicked(Coin coin)
    {
        // Drops a picked coin from currentItems so ClearAll skips it, and unregisters it from
        // CoinRotator.
        currentItems.Remove(coin);
        CoinRotator.RemoveCoin(coin);
    }

	public void ClearLast()
	{
		if(lastItems != null)
		{
			foreach(PoolItem item in lastItems)
			{
				item.Remove();
			}
			
			lastItems.Clear();
		}
	}
	
	public void ClearAll()
	{
		ClearLast();
		
		foreach(PoolItem item in currentItems)
		{
			item.Remove();
		}
		
		currentItems.Clear();
		obstacleCooldown = 0;
		specialCoinCooldown = 2;
		letterCooldown = 1;
		streetNum = 0;
	}
}
