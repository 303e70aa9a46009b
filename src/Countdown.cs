/*
 * Plays a four-step countdown. Enabling the object starts a coroutine that, every half second,
 * resets the scale, swaps the texture, fades and scales the object in and out with iTween and
 * plays a coin sound, then deactivates the object. Init must run before the first Play, because
 * the coroutine uses the cached transform, object and material.
 */
using UnityEngine;
using System.Collections;

public class Countdown : MonoBehaviour
{
	public Texture2D[] textures;

	Transform tf;
	GameObject go;
	Vector3 initialScale;
	Material mat;

	Hashtable fadeFromParams = iTween.Hash
	(
		"amount", 0f,
		"time", 0.15f
	);

	Hashtable scaleParams = iTween.Hash
	(
		"scale", new Vector3(0.5f, 0.5f, 0.5f),
		"time", 0.3f,
		"islocal", true
	);

	Hashtable fadeToParams = iTween.Hash
	(
		"amount", 0f,
		"time", 0.15f,
		"delay", 0.2f
	);


	public void Init ()
	{
		tf = transform;
		go = gameObject;
		mat = renderer.material;

		initialScale = tf.localScale;
	}

	public void Play ()
	{
		go.SetActive(true);
	}

	void OnEnable ()
	{
		this.RestartCoroutine(PlayRoutine);
	}

	IEnumerator PlayRoutine ()
	{
		// Shows textures 0 to 3, so the array needs at least four entries.
		int len = 4;

		for (int i = 0; i < len; i ++)
		{
			tf.localScale = initialScale;
			mat.mainTexture = textures[i];
			mat.SetAlpha(1f);

			iTween.FadeFrom(go, fadeFromParams);
			iTween.ScaleFrom(go, scaleParams);
			iTween.FadeTo(go, fadeToParams);

			AudioControl.instance.PlayCoinSound(i == 3 ? 5 : 1);

			yield return new WaitForSeconds(0.5f);
		}

		go.SetActive(false);
	}

	/// <summary>
	/// Deactivating the object also stops the running coroutine.
	/// </summary>
	public void Reset ()
	{
		go.SetActive(false);
		iTween.Stop(go);
	}
}
