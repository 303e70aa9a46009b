/*
 * Quality picker. The current level's underlay gets the active material and the others the
 * inactive one, refreshed on each enable. A button sets the pending level and restarts a
 * coroutine. The coroutine shows a loading overlay, waits frames, applies the quality, updates the
 * highlight and hides the overlay.
 */
using UnityEngine;
using System.Collections;

public class SettingsDetails : MonoBehaviour
{
	public Material activeMat;
	public Material inactiveMat;

	public Renderer lowUnderlay;
	public Renderer medUnderlay;
	public Renderer hiUnderlay;

	public ShadowedTextMesh low;
	public ShadowedTextMesh med;
	public ShadowedTextMesh hi;

	QualityManager.Level selectedQuality;

	public GameObject loadingOverlay;

	void OnEnable ()
	{
		SetForQuality(QualityManager.currentLevel);
	}

	public void SetForQuality (QualityManager.Level qualityLevel)
	{
		// A level outside the three cases leaves the materials unchanged.
		switch (qualityLevel)
		{

		case QualityManager.Level.Low:
		{
			lowUnderlay.material = activeMat;
			medUnderlay.material = inactiveMat;
			hiUnderlay.material = inactiveMat;
			break;
		}

		case QualityManager.Level.Med:
		{
			lowUnderlay.material = inactiveMat;
			medUnderlay.material = activeMat;
			hiUnderlay.material = inactiveMat;
			break;
		}

		case QualityManager.Level.High:
		{
			lowUnderlay.material = inactiveMat;
			medUnderlay.material = inactiveMat;
			hiUnderlay.material = activeMat;
			break;
		}

		}
	}

	void LowAction ()
	{
		selectedQuality = QualityManager.Level.Low;
		this.RestartCoroutine(ChangeQuality);
	}

	void MedAction ()
	{
		selectedQuality = QualityManager.Level.Med;
		this.RestartCoroutine(ChangeQuality);
	}

	void HighAction ()
	{
		selectedQuality = QualityManager.Level.High;
		this.RestartCoroutine(ChangeQuality);
	}


	IEnumerator ChangeQuality ()
	{
		loadingOverlay.SetActive(true);
		// Waiting frames before the switch gives the newly activated overlay a chance to be drawn.
		yield return null;

		yield return null;
		QualityManager.SetQuality(selectedQuality);

		yield return null;
		SetForQuality(selectedQuality);

		loadingOverlay.SetActive(false);
	}
}
