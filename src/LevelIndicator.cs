/*
 * Shows the player's level and progress. Each gained point raises the experience in PlayerInfo,
 * levels up once the threshold is reached and refreshes the bar.
 */
using UnityEngine;

public class LevelIndicator : MonoBehaviour
{
	public LevelBar levelBar;
	public ShadowedTextMesh levelDisplay;

	int experienceToLevel;

	public void Init ()
	{
		levelBar.Init();
	}

	void OnEnable ()
	{
		levelDisplay.Text = PlayerInfo.Level.ToString();

		experienceToLevel = PlayerInfo.experienceToLevel;

		// The float cast keeps the fraction: 30 of 120 gives 0.25 rather than integer 0.
		levelBar.SetLevelProgress((float) PlayerInfo.experience / experienceToLevel);
	}

	public void ExperienceGained ()
	{
		PlayerInfo.experience ++;

		if (PlayerInfo.experience >= PlayerInfo.experienceToLevel)
		{
			PlayerInfo.LevelUp();
			experienceToLevel = PlayerInfo.experienceToLevel;
			levelDisplay.Text = PlayerInfo.Level.ToString();
		}

		levelBar.SetLevelProgress((float) PlayerInfo.experience / experienceToLevel);
	}
}
