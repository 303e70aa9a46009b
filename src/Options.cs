/*
 * Keeps the music volume, sound volume and steering choice in memory and persists them in
 * PlayerPrefs. Load reads them back, clamping and checking them. Each setter saves and fires its
 * event only when the value actually changes.
 */
using EventExtensions;
using UnityEngine;

public static class Options
{
	private const string musicVolumePrefsKey = "OptionsMusicVol";

	private const string soundVolumePrefsKey = "OptionsSoundVol";

	private const string steeringMethodPrefsKey = "SteeringMethod";

	private static float musicVolume = 0.75f;

	private static float soundVolume = 0.75f;

	private static bool steeringWithGyro;

	public static float MusicVolume
	{
		get
		{
			return musicVolume;
		}
		set
		{
			// Setting the same value skips both the save and the event.
			if (musicVolume != value)
			{
				musicVolume = value;
				Save();
				MusicVolumeChanged.Fire();
			}
		}
	}

	public static float SoundVolume
	{
		get
		{
			return soundVolume;
		}
		// Unlike Load, this setter does not clamp the value to 0..1.
		set
		{
			if (soundVolume != value)
			{
				soundVolume = value;
				Save();
				SoundVolumeChanged.Fire();
			}
		}
	}

	public static bool SteeringWithGyro
	{
		get
		{
			return steeringWithGyro;
		}
		set
		{
			if (steeringWithGyro != value)
			{
				steeringWithGyro = value;
				SteeringMethodChangedEvent.Fire();
				Save();
			}
		}
	}

	public static event EventDelegate SteeringMethodChangedEvent;

	public static event EventDelegate MusicVolumeChanged;

	public static event EventDelegate SoundVolumeChanged;

	/// <summary>
	/// All three settings are written together, whichever one changed.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.SetFloat(musicVolumePrefsKey, musicVolume);
		PlayerPrefs.SetFloat(soundVolumePrefsKey, soundVolume);
		PlayerPrefs.SetInt(steeringMethodPrefsKey, steeringWithGyro.ToBit());
		PlayerPrefs.Save();
	}

	public static void Load()
	{
		try
		{
			musicVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(musicVolumePrefsKey, 0.75f));
			soundVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(soundVolumePrefsKey, 0.75f));
			// A stored 1 turns gyro steering on only if the device reports a gyroscope or an
			// accelerometer.
			steeringWithGyro = PlayerPrefs.GetInt(steeringMethodPrefsKey, 0) == 1 && (SystemInfo.supportsGyroscope || SystemInfo.supportsAccelerometer);
		}
		catch (System.Exception)
		{
			// Any failure while reading resets all three settings to their defaults.
			musicVolume = 0.75f;
			soundVolume = 0.75f;
			steeringWithGyro = false;
		}
	}
}
