// Stand-in for the Unity engine (UnityEngine): Animator driven by a table the host gives its RuntimeAnimatorController, and the legacy Animation (state only).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// The controller asset as a table: states with a length, the state that each value of an int
	/// parameter enters, the default state, float parameters (constant or a curve over a state's time)
	/// and animation events.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal class State
		{
			internal string name;
			internal int hash;
			internal float length;
			internal bool loop;
			internal List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
			internal Dictionary<int, float[]> curves = new Dictionary<int, float[]>();
		}

		internal Dictionary<string, State> states = new Dictionary<string, State>();
		internal Dictionary<long, State> transitions = new Dictionary<long, State>();
		internal Dictionary<int, float> floats = new Dictionary<int, float>();
		internal State defaultState;

		public void AddState(string name, float length, bool loop)
		{
			states[name] = new State { name = name, hash = Animator.StringToHash("Base Layer." + name), length = length, loop = loop };
			if (defaultState == null)
			{
				defaultState = states[name];
			}
		}

		/// <summary>Setting intParam to value enters stateName (an Any State transition).</summary>
		public void MapParameter(string intParam, int value, string stateName)
		{
			transitions[Key(Animator.StringToHash(intParam), value)] = states[stateName];
		}

		public void SetDefaultFloat(string name, float value)
		{
			floats[Animator.StringToHash(name)] = value;
		}

		/// <summary>A float parameter driven by a curve while in a state: pairs of (seconds into the state, value), linear between.</summary>
		public void AddCurve(string stateName, string floatParam, params float[] timeValuePairs)
		{
			states[stateName].curves[Animator.StringToHash(floatParam)] = timeValuePairs;
		}

		/// <summary>An animation event: SendMessage(methodName) to the animator's object when the state reaches time seconds.</summary>
		public void AddEvent(string stateName, float time, string methodName)
		{
			states[stateName].events.Add(new KeyValuePair<float, string>(time, methodName));
		}

		internal static long Key(int param, int value)
		{
			return ((long)param << 32) | (uint)value;
		}
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController controller;
		Dictionary<int, int> ints = new Dictionary<int, int>();
		Dictionary<int, float> floats = new Dictionary<int, float>();
		RuntimeAnimatorController.State state;
		float stateTime;

		public float speed = 1f;

		internal override void OnCloned()
		{
			base.OnCloned();
			ints = new Dictionary<int, int>(ints);
			floats = new Dictionary<int, float>(floats);
		}

		/// <summary>FNV-1a hash of the name.</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				hash = (hash ^ b) * 16777619;
			}
			return (int)hash;
		}

		/// <summary>Setting a controller resets the parameters and enters its default state.</summary>
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				ints.Clear();
				floats.Clear();
				Enter(value == null ? null : value.defaultState);
			}
		}

		void Enter(RuntimeAnimatorController.State next)
		{
			state = next;
			stateTime = 0f;
		}

		public void SetInteger(int id, int value)
		{
			int old;
			bool changed = !ints.TryGetValue(id, out old) || old != value;
			ints[id] = value;
			RuntimeAnimatorController.State next;
			if (controller != null && controller.transitions.TryGetValue(RuntimeAnimatorController.Key(id, value), out next) && (next != state || changed))
			{
				Enter(next);
			}
		}

		public int GetInteger(int id)
		{
			int value;
			return ints.TryGetValue(id, out value) ? value : 0;
		}

		public float GetFloat(int id)
		{
			float[] curve;
			float value;
			if (state != null && state.curves.TryGetValue(id, out curve))
			{
				return Sample(curve, stateTime);
			}
			if (floats.TryGetValue(id, out value) || controller != null && controller.floats.TryGetValue(id, out value))
			{
				return value;
			}
			return 0f;
		}

		static float Sample(float[] curve, float t)
		{
			if (t <= curve[0])
			{
				return curve[1];
			}
			for (int i = 2; i < curve.Length; i += 2)
			{
				if (t <= curve[i])
				{
					return Mathf.Lerp(curve[i - 1], curve[i + 1], (t - curve[i - 2]) / (curve[i] - curve[i - 2]));
				}
			}
			return curve[curve.Length - 1];
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (state == null)
			{
				return new AnimatorStateInfo();
			}
			return new AnimatorStateInfo { nameHash = state.hash };
		}

		internal void Advance(float dt)
		{
			if (state == null)
			{
				return;
			}
			RuntimeAnimatorController.State current = state;
			float from = stateTime;
			stateTime += dt * speed;
			foreach (KeyValuePair<float, string> e in current.events)
			{
				bool crossed = current.loop && current.length > 0f
					? Math.Floor((from - e.Key) / current.length) < Math.Floor((stateTime - e.Key) / current.length)
					: from < e.Key && e.Key <= stateTime;
				if (crossed && state == current)
				{
					gameObject.SendMessage(e.Value, null, SendMessageOptions.DontRequireReceiver);
				}
			}
			if (state == current && !current.loop && stateTime >= current.length)
			{
				Enter(controller.defaultState);
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1f;
		public float time;
		public bool enabled;
		internal string endMessage;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string defaultClip;

		internal override void OnCloned()
		{
			base.OnCloned();
			Dictionary<string, AnimationState> copy = new Dictionary<string, AnimationState>();
			foreach (AnimationState s in states.Values)
			{
				copy[s.name] = new AnimationState { name = s.name, length = s.length, speed = s.speed, time = s.time, enabled = s.enabled, endMessage = s.endMessage };
			}
			states = copy;
		}

		/// <summary>Host side: a clip of this length (0 = plays until stopped); endMessage is sent to the object when it ends. The first clip added is what Play() plays.</summary>
		public void AddClip(string name, float length, string endMessage = null)
		{
			this[name].length = length;
			this[name].endMessage = endMessage;
			if (defaultClip == null)
			{
				defaultClip = name;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
				{
					states[name] = s = new AnimationState { name = name };
				}
				return s;
			}
		}

		public bool Play()
		{
			return defaultClip != null && Play(defaultClip);
		}

		public bool Play(string animation)
		{
			Stop();
			AnimationState s = this[animation];
			s.enabled = true;
			s.time = 0f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.enabled;
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.enabled || s.length <= 0f)
				{
					continue;
				}
				s.time += dt * s.speed;
				if (s.time >= s.length)
				{
					s.enabled = false;
					s.time = 0f;
					if (s.endMessage != null)
					{
						gameObject.SendMessage(s.endMessage, null, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
