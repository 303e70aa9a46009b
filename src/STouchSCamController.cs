using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// Turns the finger on this object's camera into touches: a Touchable under it gets down, drag and
/// up; any other collider is a button named after its action, which the nearest object from the
/// button upwards that has that parameterless method receives when the finger is lifted over it.
/// </summary>
public class STouchSCamController : MonoBehaviour
{
	Camera cam;
	Touchable touched;
	Transform pressed;

	void Awake()
	{
		cam = camera;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			pressed = HitTransform();
			touched = pressed != null ? FindTouchable(pressed) : null;
			if (touched != null)
			{
				touched.OnTouchDown();
			}
		}
		else if (Input.GetMouseButton(0) && touched != null)
		{
			touched.OnTouchDrag();
		}

		if (Input.GetMouseButtonUp(0))
		{
			// A drag keeps its Touchable to the end, wherever the finger has gone; a button fires
			// only if the finger is still on it.
			if (touched != null)
			{
				touched.OnTouchUp();
			}
			else if (pressed != null && HitTransform() == pressed)
			{
				PressButton(pressed);
			}
			touched = null;
			pressed = null;
		}
	}

	Transform HitTransform()
	{
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane))
		{
			return hit.transform;
		}
		return null;
	}

	Touchable FindTouchable(Transform hit)
	{
		for (Transform t = hit; t != null; t = t.parent)
		{
			Touchable touchable = t.GetComponent<Touchable>();
			if (touchable != null)
			{
				return touchable;
			}
		}
		return null;
	}

	void PressButton(Transform button)
	{
		string action = button.name;
		for (Transform t = button; t != null; t = t.parent)
		{
			foreach (MonoBehaviour behaviour in t.GetComponents<MonoBehaviour>())
			{
				if (HasAction(behaviour.GetType(), action))
				{
					t.SendMessage(action);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Private methods of base classes count too, as SendMessage reaches them.
	/// </summary>
	public static bool HasAction(Type type, string action)
	{
		for (; type != typeof(MonoBehaviour); type = type.BaseType)
		{
			if (type.GetMethod(action, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
			{
				return true;
			}
		}
		return false;
	}

	public void Toggle(bool enable)
	{
		enabled = enable;
		touched = null;
		pressed = null;
	}

	public bool IsActive()
	{
		return enabled;
	}
}
