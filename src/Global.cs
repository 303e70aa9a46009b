/// <summary>
/// Start-up of everything that lives outside the scene: saved state and the persistent services.
/// </summary>
public static class Global
{
	/// <summary>
	/// Called first in GameController.Awake, before any scene object reads the saved state.
	/// </summary>
	public static void Init()
	{
		// Saved state is loaded before the services start, because their Start and their server
		// answers read and change it (a survey reward adds coins, StatsGetter sets stat 80).
		Options.Load();
		User.Load();
		PlayerInfo.Load();
		Powerups.Load();
		Stats.Load();
		Achievements.Load();

		EscapeListener.Create();
		RunHistory.Create();
		ShopHistory.Create();
		ShopHistory.Load();
		StatsGetter.Create();
		SurveyManager.Create();
	}

	/// <summary>
	/// Called last in GameController.Start, once the scene is set up.
	/// </summary>
	public static void LateInit()
	{
		// A logout found while the runs were loading can only restart the game from here on.
		RunHistory.LateInit();
	}
}
