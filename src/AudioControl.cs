using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's music and sounds at the volumes set in Options: the music source follows
/// MusicVolume, every other source SoundVolume.
/// </summary>
public class AudioControl : MonoBehaviour
{
	/// <summary>
	/// The coin sound, raised by a semitone for each step.
	/// </summary>
	[System.Serializable]
	public class CoinAudio
	{
		public AudioSource source;

		public void Play(int step)
		{
			source.pitch = (float)System.Math.Pow(2, step / 12.0);
			source.Play();
		}
	}

	public static AudioControl instance;

	public AudioSource music;
	public CoinAudio coinAudio;
	public AudioSource recordBeaten;
	public AudioSource countUp;
	public AudioSource cap;
	public AudioSource turnSlide;
	public AudioSource slide;
	public AudioSource spinJump;
	public AudioSource rocket;
	public AudioSource obstacleHit;
	public AudioSource obstacleTrip;
	public AudioSource jump;
	public AudioSource swipe;
	public AudioSource bump;
	public AudioSource powerupPickup;
	public AudioSource magnet;

	AudioSource[] sounds;
	List<AudioSource> paused = new List<AudioSource>();

	void Awake()
	{
		instance = this;
		sounds = new AudioSource[] { coinAudio.source, recordBeaten, countUp, cap, turnSlide, slide, spinJump, rocket, obstacleHit, obstacleTrip, jump, swipe, bump, powerupPickup, magnet };
	}

	/// <summary>
	/// Volumes are first applied here, after every Awake, so the saved Options are already loaded.
	/// </summary>
	void Start()
	{
		Options.MusicVolumeChanged += ApplyMusicVolume;
		Options.SoundVolumeChanged += ApplySoundVolume;
		ApplyMusicVolume();
		ApplySoundVolume();
	}

	void OnDestroy()
	{
		Options.MusicVolumeChanged -= ApplyMusicVolume;
		Options.SoundVolumeChanged -= ApplySoundVolume;
	}

	void ApplyMusicVolume()
	{
		music.volume = Options.MusicVolume;
	}

	void ApplySoundVolume()
	{
		foreach (AudioSource sound in sounds)
		{
			sound.volume = Options.SoundVolume;
		}
	}

	/// <summary>
	/// Slows or speeds the sounds with the game; the music keeps its pitch.
	/// </summary>
	public void SetForTimescale(float scale)
	{
		foreach (AudioSource sound in sounds)
		{
			sound.pitch = scale;
		}
	}

	public void PlayCoinSound(int index)
	{
		coinAudio.Play(index);
	}

	public void PlayRecordBeaten()
	{
		recordBeaten.Play();
	}

	public void PlayCountUp()
	{
		countUp.Play();
	}

	public void PlayCap()
	{
		cap.Play();
	}

	public void StopCap()
	{
		cap.Stop();
	}

	public void PlayTurnSlide()
	{
		turnSlide.Play();
	}

	public void PlaySlide()
	{
		slide.Play();
	}

	public void PlaySpinJump()
	{
		spinJump.Play();
	}

	public void PlayRocket()
	{
		rocket.Play();
	}

	public void PlayObstacleHit()
	{
		obstacleHit.Play();
	}

	public void PlayObstacleTrip()
	{
		obstacleTrip.Play();
	}

	public void PlayJump()
	{
		jump.Play();
	}

	public void PlayBGM()
	{
		music.Play();
	}

	public void PlaySwipe()
	{
		swipe.Play();
	}

	public void PlayBump()
	{
		bump.Play();
	}

	public void PlayPowerupPickup()
	{
		powerupPickup.Play();
	}

	public void PlayMagnet()
	{
		magnet.Play();
	}

	public void StopMagnet()
	{
		magnet.Stop();
	}

	/// <summary>
	/// Pauses whatever is playing; Unpause resumes exactly those sources.
	/// </summary>
	public void Pause()
	{
		if (music.isPlaying)
		{
			music.Pause();
			paused.Add(music);
		}
		foreach (AudioSource sound in sounds)
		{
			if (sound.isPlaying)
			{
				sound.Pause();
				paused.Add(sound);
			}
		}
	}

	public void Unpause()
	{
		foreach (AudioSource source in paused)
		{
			source.Play();
		}
		paused.Clear();
	}

	public void Reset()
	{
		music.Stop();
		foreach (AudioSource sound in sounds)
		{
			sound.Stop();
		}
		paused.Clear();
		SetForTimescale(1f);
	}
}
