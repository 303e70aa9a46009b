/*
 * Each helper reads a Vector3 copy of a transform's position or Euler angles, changes one or two
 * components, and writes the whole vector back. It works this way because these properties return
 * copies whose fields can't be set in place. The local variants work in the parent's space and the
 * others in world space. Helpers that take a Transform copy from the same space on that transform.
 */
using UnityEngine;

/// <summary>
/// Set one or two components of a transform's position or rotation, keeping the others.
/// </summary>
public static class TransformExtensions
{
	/// <summary>
	/// The kept angles are read back from the stored rotation, so they may come back as an
	/// equivalent triple rather than the values last set.
	/// </summary>
	public static void SetLocalEulerX(this Transform t, float x)
	{
		Vector3 euler = t.localEulerAngles;
		euler.x = x;
		t.localEulerAngles = euler;
	}

	public static void SetLocalEulerY(this Transform t, float y)
	{
		Vector3 euler = t.localEulerAngles;
		euler.y = y;
		t.localEulerAngles = euler;
	}

	public static void SetLocalEulerZ(this Transform t, float z)
	{
		Vector3 euler = t.localEulerAngles;
		euler.z = z;
		t.localEulerAngles = euler;
	}

	/// <summary>
	/// World Euler angles: the result is expressed through the parent's rotation when the transform
	/// has a parent.
	/// </summary>
	public static void SetEulerY(this Transform t, float y)
	{
		Vector3 euler = t.eulerAngles;
		euler.y = y;
		t.eulerAngles = euler;
	}

	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 pos = t.localPosition;
		pos.x = x;
		t.localPosition = pos;
	}

	/// <summary>
	/// Only v.x and v.z are used; v.y is ignored and the transform keeps its own height.
	/// </summary>
	public static void SetLocalPositionXZ(this Transform t, Vector3 v)
	{
		Vector3 pos = t.localPosition;
		pos.x = v.x;
		pos.z = v.z;
		t.localPosition = pos;
	}

	/// <summary>
	/// The other transform's local values match its place only when both share a parent.
	/// </summary>
	public static void SetLocalPositionXY(this Transform t, Transform from)
	{
		Vector3 pos = t.localPosition;
		pos.x = from.localPosition.x;
		pos.y = from.localPosition.y;
		t.localPosition = pos;
	}

	public static void SetPositionX(this Transform t, float x)
	{
		Vector3 pos = t.position;
		pos.x = x;
		t.position = pos;
	}

	public static void SetPositionZ(this Transform t, float z)
	{
		Vector3 pos = t.position;
		pos.z = z;
		t.position = pos;
	}

	/// <summary>
	/// Keeps this transform's own world height, for example to stand it over another object.
	/// </summary>
	public static void SetPositionXZ(this Transform t, Transform from)
	{
		Vector3 pos = t.position;
		pos.x = from.position.x;
		pos.z = from.position.z;
		t.position = pos;
	}

	/// <summary>
	/// Scale is not copied.
	/// </summary>
	public static void CopyPosRotFrom(this Transform t, Transform from)
	{
		t.position = from.position;
		t.rotation = from.rotation;
	}

	/// <summary>
	/// Puts the transform at its parent's origin, unrotated and unscaled.
	/// </summary>
	public static void ResetLocal(this Transform t)
	{
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}
}
