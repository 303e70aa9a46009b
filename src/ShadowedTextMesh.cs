using UnityEngine;

/// <summary>
/// A text and its drop-shadow copy, kept the same. Both are under this object, so moving or hiding it
/// moves or hides both.
/// </summary>
public class ShadowedTextMesh : MonoBehaviour
{
	public TextMesh textMesh;
	public TextMesh shadowMesh;

	public string Text
	{
		set
		{
			textMesh.text = value;
			shadowMesh.text = value;
		}
	}

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}

	/// <summary>
	/// Swaps the colours of the text and the shadow, giving the other look (e.g. of a chosen tab).
	/// </summary>
	public void Flip()
	{
		Material textMaterial = textMesh.renderer.material;
		textMesh.renderer.material = shadowMesh.renderer.material;
		shadowMesh.renderer.material = textMaterial;
	}

	public void SetAnchor(TextAnchor anchor)
	{
		textMesh.anchor = anchor;
		shadowMesh.anchor = anchor;
	}

	public Bounds GetBounds()
	{
		return textMesh.renderer.bounds;
	}
}
