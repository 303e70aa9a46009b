/*
 * Shows "+coins", which grows and fades, then hides itself. Each Play resets scale and alpha and
 * reschedules the hide for 1.7 seconds later, just after the 1.5 second delay and the 0.1 second
 * fade end.
 */
using UnityEngine;
using System.Collections;

public class MinigameCoinsPopup : MonoBehaviour
{
	public TextMesh display;
	Vector3 initialScale;
	public Renderer displayRenderer;
	public Renderer underlayRenderer;

	Hashtable fadeoutParams = iTween.Hash
	(
		"amount", 0f,
		"time", 0.1f,
		"delay", 1.5f
	);

	Hashtable scaleParams = iTween.Hash
	(
		"amount", 1.5f * Vector3.one,
		"time", 0.5f
	);

	void Awake ()
	{
		initialScale = transform.localScale;
		// Starts hidden once its scale has been recorded.
		gameObject.SetActive(false);
	}

	public void Play (int coins)
	{		
		display.text = "+" + coins;

		GameObject go = gameObject;
		go.SetActive(true);
		transform.localScale = initialScale;

		displayRenderer.SetMaterialAlpha(1f);
		underlayRenderer.SetMaterialAlpha(1f);

		iTween.FadeTo(go, fadeoutParams);
		iTween.ScaleBy(go, scaleParams);

		this.Reinvoke(FinishedPlaying, 1.7f);
	}

	public void FinishedPlaying ()
	{
		iTween.Stop(gameObject);
		gameObject.SetActive(false);
	}
}
