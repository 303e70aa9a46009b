// Stand-in for the Unity engine (UnityEngine): Input (set by the host as a device would), KeyCode, Gyroscope, TouchScreenKeyboard.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public class Gyroscope
	{
		public float updateInterval;
		public bool enabled;
		public Vector3 gravity = new Vector3(0f, -1f, 0f);
	}

	/// <summary>Host side: set mousePosition, call SetMouseButton, PressKey and Tilt before a frame.</summary>
	public static class Input
	{
		static bool held;
		static bool down;
		static bool up;
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);
		public static Gyroscope gyro = new Gyroscope();

		/// <summary>Presses (true) or releases (false) the button / finger; Down or Up is true during the next frame.</summary>
		public static void SetMouseButton(bool pressed)
		{
			if (pressed != held)
			{
				held = pressed;
				down |= pressed;
				up |= !pressed;
			}
		}

		/// <summary>GetKeyDown(key) is true during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>Host side: the device tilted sideways by x (-1..1, right is +), as the gyro's gravity and the accelerometer see it.</summary>
		public static void Tilt(float x)
		{
			float rest = -(float)System.Math.Sqrt(1f - x * x);
			gyro.gravity = new Vector3(x, rest, 0f);
			acceleration = new Vector3(x, 0f, rest);
		}

		internal static void EndFrame()
		{
			down = false;
			up = false;
			keysDown.Clear();
		}

		internal static void Reset()
		{
			held = false;
			EndFrame();
			mousePosition = Vector3.zero;
			Tilt(0f);
		}
	}

	/// <summary>The on-screen keyboard; the host types with TouchScreenKeyboard.Type.</summary>
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard current;

		public string text;
		public bool done;
		public bool active = true;

		public static bool visible
		{
			get { return current != null && current.active; }
		}

		public static TouchScreenKeyboard Open(string text)
		{
			current = new TouchScreenKeyboard { text = text };
			return current;
		}

		/// <summary>Host side: types text into the open keyboard and closes it (done).</summary>
		public static void Type(string text)
		{
			if (current != null)
			{
				current.text = text;
				current.done = true;
				current.active = false;
			}
		}
	}
}
