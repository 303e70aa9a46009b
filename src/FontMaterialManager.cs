using UnityEngine;

/// <summary>
/// Shared text materials: white by default, green for the player's own row or a right word, red
/// for a wrong word.
/// </summary>
public static class FontMaterialManager
{
	private static Material whiteMaterial, greenMaterial, redMaterial;

	public static Material white
	{
		get
		{
			if (whiteMaterial == null)
			{
				whiteMaterial = Create("FontWhite", Color.white);
			}
			return whiteMaterial;
		}
	}

	public static Material green
	{
		get
		{
			if (greenMaterial == null)
			{
				greenMaterial = Create("FontGreen", Color.green);
			}
			return greenMaterial;
		}
	}

	public static Material red
	{
		get
		{
			if (redMaterial == null)
			{
				redMaterial = Create("FontRed", Color.red);
			}
			return redMaterial;
		}
	}

	private static Material Create(string name, Color color)
	{
		Material material = new Material(Shader.Find("GUI/Text Shader"));
		material.name = name;
		material.color = color;
		return material;
	}
}
