// Stand-in for the Unity engine (UnityEngine): Camera (screen/world conversion, no rendering) and Screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>Nothing is drawn.</summary>
		public void Render()
		{
		}

		/// <summary>position.z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ViewPoint(position, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
			}
			// The perspective ray starts at the camera's position here. Unity starts it on the
			// near clip plane, along the same direction.
			return new Ray(transform.position, transform.rotation * ViewPoint(position, 1f));
		}

		Vector3 ViewPoint(Vector3 screen, float depth)
		{
			float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
			float u = screen.x / Screen.width * 2f - 1f;
			float v = screen.y / Screen.height * 2f - 1f;
			return new Vector3(u * halfHeight * aspect, v * halfHeight, depth);
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
		public static float dpi = 326f;
	}
}
