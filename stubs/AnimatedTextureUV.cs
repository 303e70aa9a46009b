// Stand-in for the AnimatedTextureUV sprite-sheet script: Play steps the material's texture offset once over the sheet's frames.
using UnityEngine;

public class AnimatedTextureUV : MonoBehaviour
{
	public int columns = 4;
	public int rows = 4;
	public float framesPerSecond = 20f;

	float playTime = -1f;

	public void Play ()
	{
		playTime = 0f;
		renderer.material.mainTextureScale = new Vector2(1f / columns, 1f / rows);
		ShowFrame(0);
	}

	void Update ()
	{
		if (playTime < 0f)
			return;

		playTime += Time.deltaTime;
		int frame = (int)(playTime * framesPerSecond);
		if (frame < columns * rows)
			ShowFrame(frame);
		else
			playTime = -1f;
	}

	void ShowFrame (int frame)
	{
		// Frames run left to right from the top row; texture offsets count from the bottom.
		renderer.material.mainTextureOffset = new Vector2((frame % columns) / (float)columns, 1f - (frame / columns + 1) / (float)rows);
	}
}
