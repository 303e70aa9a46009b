/*
 * Builds scene objects in code. Every helper goes through Obj, which creates a GameObject, parents
 * it and sets its local position. The other helpers then add colliders, mesh renderers with newly
 * made materials, text meshes, audio sources or particle systems. Depth follows a fixed pattern: a
 * button sits 0.05 in front of its parent and a text 0.02 in front.
 */
using UnityEngine;

namespace Example
{
	/// <summary>
	/// What the scene editor does by hand: objects, boxes, texts, buttons and blank art placeholders.
	/// </summary>
	public static class Make
	{
		public static GameObject Obj(string name, Object parent, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject go = new GameObject(name);
			// With worldPositionStays false, x, y and z stay as offsets within the parent; a null
			// parent leaves the object at the scene root.
			go.transform.SetParent(TransformOf(parent), false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			Component c = o as Component;
			// Accepts a GameObject or any Component on one; anything else, including null, gives
			// null.
			return go != null ? go.transform : c != null ? c.transform : null;
		}

		public static GameObject Hidden(string name, Object parent, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject go = Obj(name, parent, x, y, z);
			go.SetActive(false);
			return go;
		}

		public static T Add<T>(string name, Object parent, float x = 0f, float y = 0f, float z = 0f) where T : Component
		{
			return Obj(name, parent, x, y, z).AddComponent<T>();
		}

		public static BoxCollider Box(GameObject go, float sizeX, float sizeY, float sizeZ, bool trigger, float centerY = 0f, float centerZ = 0f)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(sizeX, sizeY, sizeZ);
			box.center = new Vector3(0f, centerY, centerZ);
			box.isTrigger = trigger;
			return box;
		}

		/// <summary>
		/// A touch target on the UI plane, named after the action it sends (see STouchSCamController).
		/// </summary>
		public static GameObject Button(string action, Object parent, float x, float y, float width = 0.4f, float height = 0.12f)
		{
			// The object is named after its action, not a label, and sits 0.05 in front of its
			// parent.
			GameObject go = Obj(action, parent, x, y, -0.05f);
			Box(go, width, height, 0.05f, false);
			Look(go, "Button");
			return go;
		}

		public static Material Mat(string name)
		{
			// Each call makes a new material, so two objects given the same material name never
			// share one.
			return new Material(Shader.Find("Mobile/Diffuse")) { name = name };
		}

		public static Texture2D Tex(string name)
		{
			// A 4 by 4 texture that carries only its name.
			return new Texture2D(4, 4) { name = name };
		}

		public static MeshRenderer Look(GameObject go, string material)
		{
			return Look(go, Mat(material));
		}

		public static MeshRenderer Look(GameObject go, Material material)
		{
			MeshRenderer renderer = go.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = material;
			return renderer;
		}

		public static TextMesh Text(string name, Object parent, string text, float x = 0f, float y = 0f)
		{
			GameObject go = Obj(name, parent, x, y, -0.02f);
			TextMesh mesh = go.AddComponent<TextMesh>();
			mesh.text = text;
			// The bounds are sized from the starting text at 0.05 per character, with a minimum of
			// one character. "0" and "" both give a width of 0.05, and a 12-character string gives
			// 0.6. Later text changes do not resize them here.
			Look(go, FontMaterialManager.white).localBounds = new Bounds(Vector3.zero, new Vector3(0.05f * System.Math.Max(text.Length, 1), 0.08f, 0.01f));
			return mesh;
		}

		public static ShadowedTextMesh Shadowed(string name, Object parent, string text, float x = 0f, float y = 0f)
		{
			ShadowedTextMesh shadowed = Add<ShadowedTextMesh>(name, parent, x, y);
			shadowed.textMesh = Text("Text", shadowed, text);
			// The shadow copy is offset 0.005 right and 0.005 down, and its own material replaces
			// the white font material.
			shadowed.shadowMesh = Text("Shadow", shadowed, text, 0.005f, -0.005f);
			shadowed.shadowMesh.renderer.sharedMaterial = Mat("FontShadow");
			return shadowed;
		}

		public static AudioSource Sound(string name, Object parent)
		{
			AudioSource source = Obj(name + "Sound", parent).AddComponent<AudioSource>();
			source.clip = new AudioClip { name = name };
			return source;
		}

		public static ParticleSystem Particles(string name, Object parent, float x = 0f, float y = 0f, float z = 0f)
		{
			return Obj(name, parent, x, y, z).AddComponent<ParticleSystem>();
		}

		/// <summary>
		/// A prefab: built like scene objects, then taken out of the scene.
		/// </summary>
		public static GameObject Prefab(GameObject root)
		{
			return Host.Asset(root);
		}
	}
}
