using UnityEngine;

/// <summary>
/// Uses r.material, which in Unity gives the renderer its own material copy, so the shared material
/// keeps its alpha.
/// </summary>
public static class RendererExtensions
{
	public static void SetMaterialAlpha(this Renderer r, float a)
	{
		r.material.SetAlpha(a);
	}
}
