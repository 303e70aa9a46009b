// Stand-in for the Unity engine (UnityEngine): Host, the player loop the host program drives (frames, life cycle, messages, coroutines, invokes, triggers, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// What a Unity player does around the scripts. The host builds a scene between BeginScene and
	/// EndScene (Awake/OnEnable wait until EndScene, as when Unity loads a scene), marks prefabs with
	/// Asset, then calls Frame once a frame.
	/// </summary>
	public static class Host
	{
		internal class Invocation
		{
			internal MonoBehaviour target;
			internal string method;
			internal float time;
			internal float repeat;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static bool loading;
		static Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		/// <summary>Exceptions thrown by game code during callbacks (logged and swallowed, as Unity does).</summary>
		public static List<Exception> errors = new List<Exception>();

		/// <summary>Scene loading: components added until EndScene get Awake/OnEnable only then.</summary>
		public static void BeginScene()
		{
			loading = true;
		}

		public static void EndScene()
		{
			loading = false;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.asset && !go.destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.components.ToArray())
					{
						if (!c.awoken)
						{
							Activate(c);
						}
					}
				}
			}
		}

		/// <summary>Marks a hierarchy as a prefab: out of the scene (no life cycle, not found), a source for Instantiate.</summary>
		public static GameObject Asset(GameObject prefab)
		{
			foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
			{
				t.go.asset = true;
			}
			return prefab;
		}

		/// <summary>A fresh empty scene and clock: for a new start in the same process. PlayerPrefs are read again from their file.</summary>
		public static void Clear()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			touching.Clear();
			errors.Clear();
			loading = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
		}

		/// <summary>One frame of dt seconds: Start, Update, invokes, coroutines, animation, LateUpdate, triggers, destruction.</summary>
		public static void Frame(float dt)
		{
			Time.Advance(dt);
			List<MonoBehaviour> scripts = LiveScripts();
			foreach (MonoBehaviour mb in scripts)
			{
				if (!mb.started && IsLive(mb))
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.started && IsLive(mb))
				{
					Call(mb, "Update");
				}
			}
			RunInvokes();
			RunCoroutines();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.asset && !go.destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.components.ToArray())
					{
						if (c is Animator && ((Animator)c).enabled)
						{
							((Animator)c).Advance(Time.deltaTime);
						}
						else if (c is Animation && ((Animation)c).enabled)
						{
							((Animation)c).Advance(Time.deltaTime);
						}
					}
				}
			}
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.started && IsLive(mb))
				{
					Call(mb, "LateUpdate");
				}
			}
			// Here triggers are found once per frame, after LateUpdate. Unity reports them from
			// its physics step, which runs before Update.
			Triggers();
			Input.EndFrame();
			RunDestroyQueue();
		}

		/// <summary>The app going to (true) or coming back from (false) the background.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in LiveScripts())
			{
				if (IsLive(mb))
				{
					Call(mb, "OnApplicationPause", paused, true);
				}
			}
		}

		static List<MonoBehaviour> LiveScripts()
		{
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				if (!go.asset && !go.destroyed)
				{
					foreach (Component c in go.components)
					{
						if (c is MonoBehaviour)
						{
							scripts.Add((MonoBehaviour)c);
						}
					}
				}
			}
			return scripts;
		}

		static bool IsLive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.go.activeInHierarchy;
		}

		internal static IEnumerable<T> FindActive<T>() where T : Object
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.asset || go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (go is T)
				{
					yield return (T)(Object)go;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (c is T && !c.destroyed)
					{
						yield return (T)(Object)c;
					}
				}
			}
		}

		// ---- messages

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + "/" + name;
			MethodInfo[] found;
			if (!methodCache.TryGetValue(key, out found))
			{
				found = new MethodInfo[2];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int count = m.GetParameters().Length;
						if (m.Name == name && count < 2 && found[count] == null && found[1 - count] == null)
						{
							found[count] = m;
						}
					}
					if (found[0] != null || found[1] != null)
					{
						break;
					}
				}
				methodCache[key] = found;
			}
			return found;
		}

		/// <summary>Calls a method by name on a script (any visibility); an IEnumerator result starts a coroutine. False when there is no such method.</summary>
		internal static bool Call(Component target, string name, object arg = null, bool hasArg = false)
		{
			MonoBehaviour mb = target as MonoBehaviour;
			if (mb == null || Methods(target.GetType(), name)[0] == null && Methods(target.GetType(), name)[1] == null)
			{
				return false;
			}
			IEnumerator routine = CallForResult(mb, name, arg, hasArg) as IEnumerator;
			if (routine != null)
			{
				StartCoroutine(mb, routine, null);
			}
			return true;
		}

		internal static object CallForResult(MonoBehaviour target, string name, object arg, bool hasArg)
		{
			MethodInfo[] m = Methods(target.GetType(), name);
			try
			{
				if (m[1] != null && (hasArg || m[0] == null))
				{
					ParameterInfo p = m[1].GetParameters()[0];
					return m[1].Invoke(target, new object[] { arg != null && p.ParameterType.IsInstanceOfType(arg) ? arg : p.ParameterType.IsValueType && arg == null ? Activator.CreateInstance(p.ParameterType) : arg });
				}
				if (m[0] != null)
				{
					return m[0].Invoke(target, null);
				}
			}
			catch (Exception e)
			{
				Report(e is TargetInvocationException ? e.InnerException : e);
			}
			return null;
		}

		internal static void Report(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine(e);
		}

		// ---- activation

		internal static void Activate(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed && c.go.activeInHierarchy)
			{
				Call(c, "OnEnable");
			}
		}

		/// <summary>Applies a change of activation or parent, then sends Awake/OnEnable/OnDisable where activeInHierarchy changed.</summary>
		internal static void ChangeHierarchy(GameObject root, Action change)
		{
			GameObject[] subtree = Array.ConvertAll(root.GetComponentsInChildren<Transform>(true), t => t.go);
			bool[] before = Array.ConvertAll(subtree, go => go.activeInHierarchy);
			change();
			if (loading || root.asset)
			{
				return;
			}
			for (int i = 0; i < subtree.Length; i++)
			{
				GameObject go = subtree[i];
				bool now = go.activeInHierarchy;
				if (now == before[i] || go.destroyed)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (now)
					{
						Activate(c);
					}
					else if (c is MonoBehaviour && c.awoken)
					{
						StopCoroutines((MonoBehaviour)c);
						if (((MonoBehaviour)c).enabled)
						{
							Call(c, "OnDisable");
						}
					}
				}
			}
		}

		// ---- Instantiate

		internal static GameObject Clone(GameObject original, Dictionary<object, object> map)
		{
			if (map == null)
			{
				map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			}
			List<GameObject> made = new List<GameObject>();
			GameObject clone = CloneTree(original, map, made);
			clone.name = original.name + "(Clone)";
			clone.transform.localPosition = original.transform.position;
			clone.transform.localRotation = original.transform.rotation;
			Assembly engine = typeof(Object).Assembly;
			foreach (GameObject go in made)
			{
				foreach (Component c in go.components)
				{
					for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
					{
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							f.SetValue(c, Repoint(f.GetValue(c), map));
						}
					}
				}
			}
			if (!loading)
			{
				foreach (GameObject go in made)
				{
					if (go.activeInHierarchy)
					{
						foreach (Component c in go.components.ToArray())
						{
							Activate(c);
						}
					}
				}
			}
			return clone;
		}

		static GameObject CloneTree(GameObject original, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject clone = new GameObject(original.name);
			made.Add(clone);
			clone.active = original.active;
			map[original] = clone;
			map[original.transform] = clone.transform;
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.localRotation = original.transform.localRotation;
			clone.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = (Component)c.Copy();
				copy.go = clone;
				copy.OnCloned();
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.children)
			{
				GameObject childClone = CloneTree(child.go, map, made);
				childClone.transform.parentTransform = clone.transform;
				clone.transform.children.Add(childClone.transform);
			}
			return clone;
		}

		static object Repoint(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value == null)
			{
				return null;
			}
			if (value is Delegate)
			{
				return null;
			}
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (value is Array)
			{
				Array copy = (Array)((Array)value).Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					object item = copy.GetValue(i);
					if (item != null && map.TryGetValue(item, out mapped))
					{
						copy.SetValue(mapped, i);
					}
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(item != null && map.TryGetValue(item, out mapped) ? mapped : item);
				}
				return copy;
			}
			return value;
		}

		// ---- destruction

		static void RunDestroyQueue()
		{
			List<Object> due = destroyQueue;
			destroyQueue = new List<Object>();
			foreach (Object o in due)
			{
				if (o.destroyed)
				{
					continue;
				}
				if (o is GameObject)
				{
					DestroyGameObject((GameObject)o);
				}
				else if (o is Transform)
				{
					// Destroying a Transform here removes its whole GameObject. Unity refuses to
					// destroy a Transform and logs an error instead.
					DestroyGameObject(((Transform)o).go);
				}
				else if (o is Component)
				{
					DestroyComponent((Component)o);
					((Component)o).go.components.Remove((Component)o);
				}
				else
				{
					o.destroyed = true;
				}
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			Transform t = go.transform;
			if (t.parentTransform != null)
			{
				t.parentTransform.children.Remove(t);
			}
			DestroyTree(go);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				DestroyComponent(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.go);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !c.go.asset)
			{
				if (IsLive(mb))
				{
					Call(mb, "OnDisable");
				}
				if (mb.awoken)
				{
					Call(mb, "OnDestroy");
				}
				StopCoroutines(mb);
				invokes.RemoveAll(i => i.target == (object)mb);
			}
			c.destroyed = true;
		}

		// ---- invokes and coroutines

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || inv.time > Time.time)
				{
					continue;
				}
				if (inv.target.destroyed)
				{
					invokes.Remove(inv);
					continue;
				}
				if (inv.repeat >= 0f)
				{
					inv.time += Math.Max(inv.repeat, 0.0001f);
				}
				else
				{
					invokes.Remove(inv);
				}
				if (!Call(inv.target, inv.method))
				{
					Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.destroyed || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == (object)owner)
				{
					c.done = true;
				}
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.lastFrame == Time.frameCount)
				{
					continue;
				}
				if (co.waitWWW != null)
				{
					co.waitWWW.WaitDone();
					co.waitWWW = null;
				}
				if (co.resumeAt > Time.time || co.waitCoroutine != null && !co.waitCoroutine.done)
				{
					continue;
				}
				co.waitCoroutine = null;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					co.done = true;
					return;
				}
				if (co.done)
				{
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.done = true;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.stack.Push((IEnumerator)current);
					continue;
				}
				if (current is WaitForSeconds)
				{
					co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				}
				else if (current is WWW)
				{
					co.waitWWW = (WWW)current;
				}
				else if (current is Coroutine)
				{
					co.waitCoroutine = (Coroutine)current;
				}
				return;
			}
		}

		// ---- physics

		static void Triggers()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in objects)
			{
				if (!go.asset && !go.destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is Collider && ((Collider)c).enabled && !c.destroyed)
						{
							all.Add((Collider)c);
						}
					}
				}
			}
			Dictionary<Collider, Bounds> bounds = new Dictionary<Collider, Bounds>(ReferenceEqualityComparer.Instance);
			Dictionary<Collider, Rigidbody> bodies = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in all)
			{
				bounds[c] = c.bounds;
				bodies[c] = c.attachedRigidbody;
			}
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
			{
				Collider a = all[i];
				if (bodies[a] == null)
				{
					continue;
				}
				for (int j = 0; j < all.Count; j++)
				{
					Collider b = all[j];
					if (i == j || (bodies[b] != null && j < i) || bodies[b] == bodies[a] || !(a.isTrigger || b.isTrigger))
					{
						continue;
					}
					// Only axis-aligned bounds are compared, so colliders whose boxes overlap
					// count as touching even where Unity's physics would find the shapes apart.
					if (bounds[a].Intersects(bounds[b]))
					{
						Collider first = a.id < b.id ? a : b;
						Collider second = a.id < b.id ? b : a;
						now[((long)first.id << 32) | (uint)second.id] = new KeyValuePair<Collider, Collider>(first, second);
					}
				}
			}
			Dictionary<long, KeyValuePair<Collider, Collider>> before = touching;
			touching = now;
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in before)
			{
				Collider a = pair.Value.Key;
				Collider b = pair.Value.Value;
				if (!now.ContainsKey(pair.Key) && bounds.ContainsKey(a) && bounds.ContainsKey(b) && !a.destroyed && !b.destroyed)
				{
					SendTrigger("OnTriggerExit", a, b);
				}
			}
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in now)
			{
				if (!before.ContainsKey(pair.Key))
				{
					SendTrigger("OnTriggerEnter", pair.Value.Key, pair.Value.Value);
				}
			}
		}

		static void SendTrigger(string message, Collider a, Collider b)
		{
			foreach (Component c in a.go.components.ToArray())
			{
				Call(c, message, b, true);
			}
			foreach (Component c in b.go.components.ToArray())
			{
				Call(c, message, a, true);
			}
		}
	}
}
