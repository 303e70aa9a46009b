/*
 * Tests for the game's saved-state rules, signed server replies, timers, segment pools and the
 * Facebook account takeover. Each test drives the game classes directly rather than through a
 * running game. They share static state: Host, PlayerPrefs, environment variables and static
 * events. That shared state is why parallel test runs are turned off, and why each constructor
 * clears Host before a test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SavedStateTests
{
	/// <summary>
	/// xUnit builds a new instance for every fact, so this runs before each test. Unsetting
	/// PLAYERPREFS_PATH and clearing Host gives each test empty prefs.
	/// </summary>
	public SavedStateTests()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
		Host.Clear();
	}

	[Fact]
	public void TamperedPrefThrowsOnceThenGivesTheDefault()
	{
		// The raw PlayerPrefs write overwrites the stored entry without going through SecurePrefs.
		// The first read then throws. The test expects the second read to yield the default "0"
		// instead of throwing again.
		SecurePrefs.SetString("coins", "10");
		PlayerPrefs.SetString("coins", "99999");
		Assert.Throws<Exception>(() => SecurePrefs.GetString("coins", "0"));
		Assert.Equal("0", SecurePrefs.GetString("coins", "0"));
	}

	[Fact]
	public void PlayerProgressSpendsOnlyWhatItHasAndComesBackAfterALoad()
	{
		// No Save call comes between the changes and the reload. So spending, LevelUp and
		// UnlockOutfit must each persist by themselves for the second Load to see them.
		PlayerInfo.Load();
		PlayerInfo.Coins = 50;
		// Spending 60 with only 50 fails and leaves the coins untouched. Spending 20 then
		// succeeds, so the reload shows 30.
		Assert.False(PlayerInfo.TryToSpend(60));
		Assert.True(PlayerInfo.TryToSpend(20));
		PlayerInfo.experience = 99;
		// With 99 experience, LevelUp takes the level to 2, resets experience to 0 and sets the
		// next threshold to 200.
		PlayerInfo.LevelUp();
		PlayerInfo.UnlockOutfit(1);
		PlayerInfo.Load();
		Assert.Equal(30, PlayerInfo.Coins);
		Assert.Equal(2, PlayerInfo.Level);
		Assert.Equal(0, PlayerInfo.experience);
		Assert.Equal(200, PlayerInfo.experienceToLevel);
		Assert.Equal(new bool[] { false, true, false, false }, PlayerInfo.unlockedOutfits);

		// This writes the whole "PlayerInfo" entry directly, outside the signed path. Load is
		// expected to reject it and fall back to 0 coins and level 1.
		PlayerPrefs.SetString("PlayerInfo", "9.0.99999.0.1.1.1111");
		PlayerInfo.Load();
		Assert.Equal(0, PlayerInfo.Coins);
		Assert.Equal(1, PlayerInfo.Level);
	}

	[Fact]
	public void RecordsKeepTheBestRunWhileTotalsAddUp()
	{
		Stats.Load();
		// The first RunData and AddRunResults numbers are coins 10 and 5, which add up to 15.
		// Distances 500 and 200 keep the best, 500. Run times 60 and 30 give an overall 90 and a
		// record 60. Slides 3+1=4 and jumps 4+2=6.
		Stats.AddRunResults(new RunData(10, 500, 0, new List<int>(), new int[(int)PowerupClass.Power.Max], true, false, 0, 3, 4, 0, 60), 60, 0, 3, 4, 0);
		Stats.AddRunResults(new RunData(5, 200, 0, new List<int>(), new int[(int)PowerupClass.Power.Max], false, false, 0, 1, 2, 0, 30), 30, 0, 1, 2, 0);
		// Reloading proves that AddRunResults saved the totals itself.
		Stats.Load();
		Assert.Equal(500, Stats.RecordDistance);
		Assert.Equal(15, Stats.OverallCoins);
		Assert.Equal(4, Stats.OverallSlides);
		Assert.Equal(6, Stats.OverallJumps);
		Assert.Equal(90, Stats.GetStatValue(Stats.Stat.OverallRunTime));
		Assert.Equal(60, Stats.GetStatValue(Stats.Stat.RecordRunTime));
	}

	[Fact]
	public void AchievementTierUnlocksOnlyAtItsThresholdAndIsKept()
	{
		Achievements.Load();
		// 999 points stays under the first tier. 1000 unlocks tier 1 only, and Save/Load keeps it.
		Achievements.TryUnlocking(Achievements.Type.Points, 999);
		Assert.False(Achievements.IsUnlocked(Achievements.Type.Points, 1));
		Achievements.TryUnlocking(Achievements.Type.Points, 1000);
		Achievements.Save();
		Achievements.Load();
		Assert.True(Achievements.IsUnlocked(Achievements.Type.Points, 1));
		Assert.False(Achievements.IsUnlocked(Achievements.Type.Points, 2));
	}
}

public class ServerAnswerTests
{
	/// <summary>
	/// Wraps inner JSON the way the server's signed reply does: the text under "json" and its
	/// HashWWW signature under "hash". A caller can pass another hash to simulate a forged reply.
	/// </summary>
	static string Envelope(string inner, string hash = null)
	{
		return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "json", inner }, { "hash", hash ?? Hasher.HashWWW(inner) } });
	}

	[Fact]
	public void OnlyASignedAnswerWithStatusOneIsTaken()
	{
		// Only a correctly signed reply with status 1 yields its "data" dictionary. Status 0, a
		// hash of different text, or non-JSON text all throw.
		Assert.Equal("7", ResponseParser.Parse(Envelope("{\"status\":1,\"data\":{\"user_id\":\"7\"}}"))["user_id"]);
		Assert.Throws<Exception>(() => ResponseParser.Parse(Envelope("{\"status\":0,\"message\":\"no\"}")));
		Assert.Throws<Exception>(() => ResponseParser.Parse(Envelope("{\"status\":1,\"data\":{}}", Hasher.HashWWW("other"))));
		Assert.Throws<Exception>(() => ResponseParser.Parse("<html>"));
	}
}

public class Ticker : MonoBehaviour
{
	public int ticks;

	/// <summary>
	/// Counts calls so the tests can see exactly when a Reinvoke timer fired.
	/// </summary>
	public void Tick()
	{
		ticks++;
	}
}

public class SceneRulesTests
{
	public SceneRulesTests()
	{
		Host.Clear();
	}

	/// <summary>
	/// Steps Host in 0.1 s frames while the summed time stays below seconds. For example,
	/// Run(0.55f) runs six frames (0.6 s) and Run(0.75f) runs eight (0.8 s).
	/// </summary>
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			Host.Frame(0.1f);
		}
	}

	[Fact]
	public void ReinvokeRestartsTheTimerAndANewDelegateCancelsIt()
	{
		Ticker ticker = new GameObject("ticker").AddComponent<Ticker>();
		// The restart at 0.6 s sets the 1 s timer going again. At 0.8 s after the restart nothing
		// has fired, and after about 0.5 s more it fires once.
		ticker.Reinvoke(ticker.Tick, 1f);
		Run(0.55f);
		ticker.Reinvoke(ticker.Tick, 1f);
		Run(0.75f);
		Assert.Equal(0, ticker.ticks);
		Run(0.5f);
		Assert.Equal(1, ticker.ticks);
		ticker.Reinvoke(ticker.Tick, 1f);
		// The Task here is a new delegate for the same method, yet it still cancels the pending
		// call, so 1.5 s passes with no tick.
		ticker.CancelInvoke(new MonoBehExtensions.Task(ticker.Tick));
		Run(1.5f);
		Assert.Equal(1, ticker.ticks);
	}

	/// <summary>
	/// Builds a pool with one prefab per given type, each carrying a RoadSegment of that type. It
	/// is created between BeginScene and EndScene on Host.
	/// </summary>
	static Pool MakePool(params RoadSegment.Type[] types)
	{
		Host.BeginScene();
		Pool pool = new GameObject("pool").AddComponent<Pool>();
		pool.prefabs = new GameObject[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			pool.prefabs[i] = Host.Asset(new GameObject("segment" + i));
			pool.prefabs[i].AddComponent<RoadSegment>().type = types[i];
		}
		Host.EndScene();
		return pool;
	}

	[Fact]
	public void PoolReusesReturnedCopiesAndMakesMoreWhenAllAreOut()
	{
		Pool pool = MakePool(RoadSegment.Type.Normal);
		// After Init(1), a second GetItem while the first copy is still out must create another
		// copy. After Remove deactivates the first, the pool hands that same copy back.
		pool.Init(1);
		RoadSegment first = pool.GetItem<RoadSegment>(0);
		RoadSegment second = pool.GetItem<RoadSegment>(0);
		Assert.NotSame(first, second);
		first.Remove();
		Assert.False(first.gameObject.activeSelf);
		Assert.Same(first, pool.GetItem<RoadSegment>(0));
	}

	[Fact]
	public void SpecialStraightOrFinalTurnOfATypeThePoolLacksIsNull()
	{
		RoadSegmentManager manager = new GameObject("segments").AddComponent<RoadSegmentManager>();
		manager.specialPool = MakePool(RoadSegment.Type.Hole);
		manager.specialPool.Init(1);
		// GetSpecialStraight finds a segment by type in specialPool. A type the pool has no prefab
		// for gives null rather than some other segment.
		Assert.Equal(RoadSegment.Type.Hole, manager.GetSpecialStraight(RoadSegment.Type.Hole).type);
		Assert.Null(manager.GetSpecialStraight(RoadSegment.Type.Balloon));
		manager.finalTurnPool = MakePool(RoadSegment.Type.Normal);
		manager.finalTurnPool.Init(1);
		// finalTurnPool holds only Normal, so asking for a Hole final turn gives null.
		Assert.Null(manager.GetFinalTurn(RoadSegment.Type.Hole));
	}
}

public class AccountTests
{
	[Fact]
	public void FacebookAccountInUseOnAnotherInstallIsTakenOverOnlyAfterConfirmation()
	{
		// A local game server is started and its URL is put in GAME_SERVER_URL before User.Load.
		// Prefs are cleared first, so the test starts as a fresh install.
		GameServer.Server server = new GameServer.Server();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Start());
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
		Host.Clear();
		User.Load();
		NickRegistration registration = new GameObject("registration").AddComponent<NickRegistration>();
		int confirmations = 0;
		EventExtensions.EventDelegate confirm = () => confirmations++;
		// When the install-ID change completes, the pending registration data is accepted, which
		// logs the user back in.
		EventExtensions.EventDelegate<bool> changed = success => registration.AcceptPendingData();
		NickRegistration.ConfirmationRequiredEvent += confirm;
		InstallIDChanger.RequestCompletedEvent += changed;
		try
		{
			registration.RegisterNick("Ala");
			Host.Frame(0.1f);
			string id = User.ID;
			string firstInstall = User.InstallID;
			// Linking Facebook to a freshly registered nick keeps the same user ID.
			FacebookUniversal.Login(loggedIn => registration.RegisterFB(FacebookUniversal.GetEmail(), FacebookUniversal.GetAccessToken()));
			Host.Frame(0.1f);
			Assert.True(User.HasFB());
			Assert.Equal(id, User.ID);

			User.LogOut();
			// After LogOut, the same Facebook login belongs to an account bound to another
			// install. The registration asks for confirmation once and does not log in.
			registration.RegisterFB(FacebookUniversal.GetEmail(), FacebookUniversal.GetAccessToken());
			Host.Frame(0.1f);
			Assert.Equal(1, confirmations);
			Assert.False(User.IsRegistered());

			// Confirming moves the account to the pending install ID. The old user ID comes back
			// under a different install ID.
			InstallIDChanger.Send(registration.pendingRegData.id, registration.pendingInstallID);
			Host.Frame(0.1f);
			Assert.Equal(id, User.ID);
			Assert.NotEqual(firstInstall, User.InstallID);
		}
		finally
		{
			// The events are static and outlive the test, so the handlers are removed here. The
			// server is stopped even when an assertion failed.
			NickRegistration.ConfirmationRequiredEvent -= confirm;
			InstallIDChanger.RequestCompletedEvent -= changed;
			server.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		}
	}
}
