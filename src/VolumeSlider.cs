/*
 * Drag slider for music or sound volume. The indicator sits at startX plus volume times the track
 * length, and the bar's x scale and texture tiling shrink to the same fraction. Each drag maps the
 * touch to a volume, redraws the slider and saves the value to Options.
 */
using UnityEngine;

public class VolumeSlider : Touchable
{
	public bool isMusic;

	public float startX;
	public float endX;
	float length;

	public Transform bar;
	Material barMaterial;
	Vector3 initialBarScale;

	float currentVolume;
	Vector2 textureTiling;

	Transform indicator;

	Camera mainCam;

	void Awake ()
	{
		indicator = transform;
		length = endX - startX;
		currentVolume = isMusic ? Options.MusicVolume : Options.SoundVolume;
		initialBarScale = bar.localScale;
		barMaterial = bar.renderer.material;
		textureTiling = barMaterial.mainTextureScale;
	}

	void Start ()
	{
		mainCam = UICam.Get();
		SetIndicatorForCurrentVolume();
	}

	void SetIndicatorForCurrentVolume ()
	{
		indicator.SetLocalPositionX(currentVolume * length + startX);

		textureTiling.x = currentVolume;
		barMaterial.mainTextureScale = textureTiling;

		bar.localScale = new Vector3
		(
			initialBarScale.x * currentVolume,
			initialBarScale.y,
			initialBarScale.z
		);
	}

	void ChangeVolume (float vol)
	{
		currentVolume = vol;

		if (isMusic)
			Options.MusicVolume = currentVolume;
		else
			Options.SoundVolume = currentVolume;
	}

	public override void OnTouchDrag ()
	{
		Vector3 worldTouch = mainCam.ScreenToWorldPoint(Input.mousePosition);

		// Maps world x from -0.3 to 0.3 onto 0 to 1, so x 0 gives 0.5. Values beyond that range
		// are clamped.
		currentVolume = Mathf.Clamp01((worldTouch.x + 0.3f) / 0.6f);

		SetIndicatorForCurrentVolume();
		
		ChangeVolume(currentVolume);
	}

	public override void OnTouchUp ()
	{

	}
}
