/*
 * Shows a progress fraction by shrinking the bar's y scale and its texture's y tiling by the same
 * factor, so the texture keeps its proportions. Init starts the bar at half.
 */
using UnityEngine;

public class LevelBar : MonoBehaviour
{
	Vector3 initialScale;
	Vector3 currentScale;
	Material barMat;
	Vector2 barMatScale;

	public void Init ()
	{
		initialScale = currentScale = transform.localScale;
		barMat = renderer.material;
		barMatScale = barMat.mainTextureScale;

		SetLevelProgress(0.5f);
	}

	public void SetLevelProgress (float progress)
	{
		currentScale.y = initialScale.y * progress;
		transform.localScale = currentScale;

		barMatScale.y = progress;
		barMat.mainTextureScale = barMatScale;
	}
}
