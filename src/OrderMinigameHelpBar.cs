/*
 * Slides two help panels in from opposite offsets and back out. Init adjusts both floating
 * elements, records their visible positions, moves them to hidden positions by their offsets and
 * builds four reusable tween tables from those positions, so it must run before any slide.
 * SlideOut stops running tweens first; SlideBack does not. Reset stops all tweens and snaps both
 * panels hidden.
 */
using UnityEngine;
using System.Collections;

public class OrderMinigameHelpBar : MonoBehaviour
{
	public GameObject left;
	public float leftOffset;
	Vector3 leftHiddenPosition;
	Vector3 leftVisiblePosition;

	Hashtable leftSlideOut;
	Hashtable leftSlideBack;

	public GameObject right;
	public float rightOffset;
	Vector3 rightHiddenPosition;
	Vector3 rightVisiblePosition;

	Hashtable rightSlideOut;
	Hashtable rightSlideBack;

	public void Init ()
	{
		// Positions are adjusted before they are recorded, so the visible positions reflect the
		// adjusted layout.
		left.GetComponent<UIFloatingElement>().AdjustPosition();
		right.GetComponent<UIFloatingElement>().AdjustPosition();

		Transform tf = left.transform;

		leftVisiblePosition = tf.localPosition;
		leftHiddenPosition = leftVisiblePosition;
		leftHiddenPosition.x += leftOffset;
		tf.localPosition = leftHiddenPosition;

		tf = right.transform;

		rightVisiblePosition = tf.localPosition;
		rightHiddenPosition = rightVisiblePosition;
		rightHiddenPosition.x += rightOffset;
		tf.localPosition = rightHiddenPosition;

		// The tables are built here because their targets depend on positions only known after the
		// steps above.
		leftSlideOut = iTween.Hash
		(
			"x", leftVisiblePosition.x,
			"time", 1f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutBack
		);

		leftSlideBack = iTween.Hash
		(
			"x", leftHiddenPosition.x,
			"time", 1f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInBack
		);

		rightSlideOut = iTween.Hash
		(
			"x", rightVisiblePosition.x,
			"time", 1f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutBack
		);

		rightSlideBack = iTween.Hash
		(
			"x", rightHiddenPosition.x,
			"time", 1f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInBack
		);
	}

	public void SlideOut ()
	{
		iTween.Stop(left);
		iTween.MoveTo(left, leftSlideOut);

		iTween.Stop(right);
		iTween.MoveTo(right, rightSlideOut);
	}

	public void SlideBack ()
	{
		iTween.MoveTo(left, leftSlideBack);
		iTween.MoveTo(right, rightSlideBack);
	}

	public void Reset ()
	{
		iTween.Stop(left);
		iTween.Stop(right);

		left.transform.localPosition = leftHiddenPosition;
		right.transform.localPosition = rightHiddenPosition;
	}
}
