// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, meshes, text, lights and particles (state only, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>The same Shader object for the same name.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			// Any name gives a shader, made on first request, unlike Unity, where Shader.Find
			// returns null for a shader it cannot find.
			if (!shaders.TryGetValue(name, out s))
			{
				shaders[name] = s = new Shader { name = name };
			}
			return s;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Vector2 mainTextureOffset;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}

		internal override Object Copy()
		{
			return new Material(this);
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	/// <summary>Reading material gives this renderer its own copy of the shared material, as Unity does.</summary>
	public class Renderer : Component
	{
		Material shared;
		bool ownMaterial;

		public bool enabled = true;

		/// <summary>Host side: the local box drawn when there is no MeshFilter mesh (e.g. a text).</summary>
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

		public Material sharedMaterial
		{
			get { return shared; }
			set
			{
				shared = value;
				ownMaterial = false;
			}
		}

		public Material material
		{
			get
			{
				if (!ownMaterial && shared != null)
				{
					shared = new Material(shared) { name = shared.name + " (Instance)" };
					ownMaterial = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				ownMaterial = true;
			}
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			ownMaterial = false;
		}

		/// <summary>World-space axis-aligned bounds of the mesh (or localBounds).</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : localBounds;
				Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 e = local.extents;
					b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				}
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight,
	}

	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor;
		public Color color = Color.white;
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
	}

	public class Light : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

	}
}
