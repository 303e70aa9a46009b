// Stand-in for the Unity engine (UnityEngine): Object, the root of engine objects (null semantics, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;

		internal bool destroyed;
		internal int id = ++nextId;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode()
		{
			return id;
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				Host.destroyQueue.Add(obj);
			}
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		/// <summary>
		/// This stub has an empty body, so the call has no effect, whereas Unity keeps the target
		/// alive through the next scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		/// <summary>Copy of a non-scene object (material, texture...).</summary>
		internal virtual Object Copy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject)
			{
				return Host.Clone((GameObject)original, null);
			}
			if (original is Component)
			{
				Component c = (Component)original;
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				Host.Clone(c.gameObject, map);
				return (Object)map[c];
			}
			Object copy = original.Copy();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T found in Host.FindActive<T>())
			{
				return found;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<T>(Host.FindActive<T>()).ToArray();
		}
	}
}
