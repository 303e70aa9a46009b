using UnityEngine;

/// <summary>
/// Changes only the alpha of a material's main color and keeps red, green and blue.
/// </summary>
public static class MaterialExtensions
{
	public static void SetAlpha(this Material m, float a)
	{
		Color color = m.color;
		color.a = a;
		m.color = color;
	}
}
