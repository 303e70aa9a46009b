/*
 * Shows a phrase split into typed and remaining parts. The bar slides in from a hidden offset and
 * slides back after two seconds. A phrase set while the bar is inactive is laid out on the next
 * enable. Disabling stops the tweens and snaps the bar hidden. Init must run first to record both
 * positions.
 */
using UnityEngine;

public class MinigameBar : MonoBehaviour
{
	public ShadowedTextMesh textCompleted;
	public ShadowedTextMesh textToComplete;
	string phrase;
	int currentProgress;

	Bounds bounds;
	public float offset;
	Vector3 hiddenPosition;
	Vector3 visiblePosition;

	bool shouldRefresh;

	public void Init ()
	{
		visiblePosition = transform.localPosition;
		hiddenPosition = visiblePosition;
		hiddenPosition.x += offset;
		transform.localPosition = hiddenPosition;
	}

	public void SetNewPhrase (string phrase)
	{
		this.phrase = phrase.Replace("\n", " ");
		currentProgress = 0;

		if (enabled && gameObject.activeInHierarchy)
			Refresh();
		else
			shouldRefresh = true;
	}

	void OnEnable ()
	{
		if (shouldRefresh)
		{
			Refresh();
			shouldRefresh = false;
		}
	}

	void OnDisable ()
	{
		iTween.Stop(gameObject);
		transform.localPosition = hiddenPosition;
	}

	/// <summary>
	/// Measures the full phrase centred at x 0, then switches to a left anchor at the phrase's left
	/// edge and puts the remaining text at its right edge. Only then is the phrase split at
	/// currentProgress.
	/// </summary>
	void Refresh ()
	{
		textCompleted.Text = phrase;
		textCompleted.SetAnchor(TextAnchor.MiddleCenter);

		textCompleted.transform.SetLocalPositionX(0f);

		bounds = textCompleted.GetBounds();

		textCompleted.SetAnchor(TextAnchor.MiddleLeft);

		textCompleted.transform.SetPositionX(bounds.min.x);
		textToComplete.transform.SetPositionX(bounds.max.x);

		textCompleted.Text = phrase.Substring(0, currentProgress);
		textToComplete.Text = phrase.Substring(currentProgress);

		SlideOut();
	}


	void SlideOut ()
	{
		GameObject go = gameObject;

		iTween.Stop(go);

		iTween.MoveTo(go, iTween.Hash
		(
			"x", visiblePosition.x,
			"time", 1f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutBack
		));

		iTween.MoveTo(go, iTween.Hash
		(
			"x", hiddenPosition.x,
			"time", 1f,
			"delay", 2f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInBack
		));
	}

	/// <summary>
	/// progress must lie between 0 and the phrase length, or Substring throws.
	/// </summary>
	public void SetProgress (int progress)
	{
		currentProgress = progress;

		textCompleted.Text = phrase.Substring(0, currentProgress);
		textToComplete.Text = phrase.Substring(currentProgress);

		SlideOut();
	}
}
