using UnityEngine;

/// <summary>
/// The letter coins share one material that shows the letter to collect next; its name is that
/// letter.
/// </summary>
public static class LetterMaterialManager
{
	private static Material letterMaterial;

	public static Material material
	{
		get
		{
			if (letterMaterial == null)
			{
				letterMaterial = new Material(Shader.Find("Unlit/Texture"));
			}
			return letterMaterial;
		}
	}

	public static void SetFor(char c)
	{
		material.name = c.ToString();
	}
}
