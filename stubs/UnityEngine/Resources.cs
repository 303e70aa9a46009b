// Stand-in for the Unity engine (UnityEngine): Resources (prefabs the host registers, text files from Resources/) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Host side: what Load(path) returns; a GameObject becomes a prefab (Host.Asset).</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject)
			{
				Host.Asset((GameObject)asset);
			}
			registered[path] = asset;
		}

		public static Object Load(string path)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset))
			{
				return asset;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (File.Exists(file))
			{
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}

	}
}
