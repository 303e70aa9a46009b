// Stand-in for iTween (the Unity tweening library): the static calls the game uses, tweened frame by frame in Update.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call adds one iTween component to the target that tweens it and removes itself when done.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutCubic,
		easeOutExpo,
		easeInBack,
		easeOutBack
	}

	public enum LoopType
	{
		none,
		loop
	}

	enum Kind
	{
		MoveTo,
		MoveFrom,
		MoveBy,
		RotateTo,
		ScaleFrom,
		ScaleBy,
		FadeTo,
		FadeFrom,
		ShakeRotation,
		PunchRotation
	}

	static readonly List<iTween> tweens = new List<iTween>();

	Kind kind;
	Hashtable args;
	float duration;
	float elapsed;
	EaseType easeType;
	LoopType loopType;
	bool isLocal;
	bool ignoreTimeScale;
	bool paused;
	bool began;
	float lastRealTime;

	Transform tf;
	Vector3 from;
	Vector3 to;
	Renderer[] renderers;
	float[] fromAlphas;
	float[] toAlphas;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable hashtable = new Hashtable(args.Length / 2);
		// In this stub an odd last argument is dropped silently, unlike iTween, whose Hash logs an
		// error and returns null when the count is odd.
		for (int i = 0; i + 1 < args.Length; i += 2)
			hashtable[args[i]] = args[i + 1];
		return hashtable;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveTo);
	}

	public static void MoveFrom (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveFrom);
	}

	public static void MoveBy (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveBy);
	}

	public static void RotateTo (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateTo);
	}

	public static void ScaleFrom (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ScaleFrom);
	}

	public static void ScaleBy (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ScaleBy);
	}

	public static void FadeTo (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.FadeTo);
	}

	public static void FadeFrom (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.FadeFrom);
	}

	public static void ShakeRotation (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakeRotation);
	}

	public static void PunchRotation (GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchRotation);
	}

	public static void Stop (GameObject target)
	{
		foreach (iTween tween in tweens.ToArray())
		{
			if (tween.gameObject == target)
				tween.Remove();
		}
	}

	public static void Pause ()
	{
		foreach (iTween tween in tweens)
			tween.paused = true;
	}

	public static void Resume ()
	{
		foreach (iTween tween in tweens)
			tween.paused = false;
	}

	static void Launch (GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		// Only the time, delay, easetype, looptype, islocal and ignoretimescale keys are read
		// here, plus the vector, amount and alpha keys used in Begin. Other iTween keys, such as
		// speed, includechildren and callbacks like oncomplete, are ignored here, so no callback
		// ever runs.
		tween.duration = tween.Float("time", 1f);
		tween.elapsed = -tween.Float("delay", 0f);
		tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		tween.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.lastRealTime = Time.realtimeSinceStartup;
		tweens.Add(tween);

		// The From tweens jump to their start values at once, before any delay.
		if (kind == Kind.MoveFrom || kind == Kind.ScaleFrom || kind == Kind.FadeFrom)
		{
			tween.Begin();
			tween.Apply(0f);
		}
	}

	void OnEnable ()
	{
		lastRealTime = Time.realtimeSinceStartup;
	}

	void Update ()
	{
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - lastRealTime : Time.deltaTime;
		lastRealTime = now;

		if (paused)
			return;

		elapsed += delta;
		if (elapsed < 0f)
			return;

		if (!began)
			Begin();

		bool finished = elapsed >= duration;
		Apply(finished ? 1f : elapsed / duration);

		if (finished)
		{
			if (loopType == LoopType.loop)
				elapsed -= duration;
			else
				Remove();
		}
	}

	void OnDestroy ()
	{
		tweens.Remove(this);
	}

	void Remove ()
	{
		tweens.Remove(this);
		enabled = false;
		Destroy(this);
	}

	void Begin ()
	{
		began = true;
		tf = transform;

		switch (kind)
		{
		case Kind.MoveTo:
			from = GetVector();
			to = Override(from, "position");
			break;

		case Kind.MoveFrom:
			to = GetVector();
			from = Override(to, "position");
			break;

		case Kind.MoveBy:
			from = GetVector();
			to = from + Override(Vector3.zero, "amount");
			break;

		case Kind.RotateTo:
			from = GetVector();
			to = Override(from, null);
			// Turns the short way round, as iTween does.
			to = new Vector3(NearAngle(from.x, to.x), NearAngle(from.y, to.y), NearAngle(from.z, to.z));
			break;

		case Kind.ScaleFrom:
			to = GetVector();
			from = Override(to, "scale");
			break;

		case Kind.ScaleBy:
			from = GetVector();
			Vector3 factor = Override(Vector3.one, "amount");
			to = new Vector3(from.x * factor.x, from.y * factor.y, from.z * factor.z);
			break;

		case Kind.ShakeRotation:
		case Kind.PunchRotation:
			from = GetVector();
			to = Override(Vector3.zero, "amount");
			break;

		case Kind.FadeTo:
		case Kind.FadeFrom:
			renderers = GetComponentsInChildren<Renderer>(true);
			float[] current = new float[renderers.Length];
			float[] given = new float[renderers.Length];
			float alpha = Float(args.Contains("alpha") ? "alpha" : "amount", 0f);
			for (int i = 0; i < renderers.Length; i++)
			{
				current[i] = renderers[i].material.color.a;
				given[i] = alpha;
			}
			fromAlphas = kind == Kind.FadeTo ? current : given;
			toAlphas = kind == Kind.FadeTo ? given : current;
			break;
		}
	}

	void Apply (float percentage)
	{
		switch (kind)
		{
		case Kind.ShakeRotation:
			// A random turn within the amount that dies down to nothing at the end.
			float strength = 1f - percentage;
			SetVector(from + new Vector3(Random.Range(-to.x, to.x) * strength, Random.Range(-to.y, to.y) * strength, Random.Range(-to.z, to.z) * strength));
			break;

		case Kind.PunchRotation:
			// A quick swing towards the amount that springs back and settles at the start.
			SetVector(from + to * ((float)System.Math.Sin(percentage * System.Math.PI * 6.0) * (1f - percentage)));
			break;

		case Kind.FadeTo:
		case Kind.FadeFrom:
			float eased = Ease(percentage);
			for (int i = 0; i < renderers.Length; i++)
			{
				Material material = renderers[i].material;
				Color color = material.color;
				color.a = fromAlphas[i] + (toAlphas[i] - fromAlphas[i]) * eased;
				material.color = color;
			}
			break;

		default:
			float t = Ease(percentage);
			SetVector(new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t));
			break;
		}
	}

	float Ease (float t)
	{
		const float overshoot = 1.70158f;

		switch (easeType)
		{
		case EaseType.easeOutCubic:
			float u = 1f - t;
			return 1f - u * u * u;

		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - (float)System.Math.Pow(2.0, -10.0 * t);

		case EaseType.easeInBack:
			return t * t * ((overshoot + 1f) * t - overshoot);

		case EaseType.easeOutBack:
			float v = t - 1f;
			return v * v * ((overshoot + 1f) * v + overshoot) + 1f;

		default:
			return t;
		}
	}

	Vector3 GetVector ()
	{
		switch (kind)
		{
		case Kind.MoveTo:
		case Kind.MoveFrom:
		case Kind.MoveBy:
			return isLocal ? tf.localPosition : tf.position;

		case Kind.ScaleFrom:
		case Kind.ScaleBy:
			return tf.localScale;

		default:
			return isLocal ? tf.localEulerAngles : tf.eulerAngles;
		}
	}

	void SetVector (Vector3 value)
	{
		switch (kind)
		{
		case Kind.MoveTo:
		case Kind.MoveFrom:
		case Kind.MoveBy:
			if (isLocal)
				tf.localPosition = value;
			else
				tf.position = value;
			break;

		case Kind.ScaleFrom:
		case Kind.ScaleBy:
			tf.localScale = value;
			break;

		default:
			if (isLocal)
				tf.localEulerAngles = value;
			else
				tf.eulerAngles = value;
			break;
		}
	}

	/// <summary>The vector under vectorKey if given, with "x", "y", "z" replacing single parts.</summary>
	Vector3 Override (Vector3 value, string vectorKey)
	{
		if (vectorKey != null && args.Contains(vectorKey))
			value = (Vector3)args[vectorKey];
		value.x = Float("x", value.x);
		value.y = Float("y", value.y);
		value.z = Float("z", value.z);
		return value;
	}

	float Float (string key, float defaultValue)
	{
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : defaultValue;
	}

	static float NearAngle (float from, float to)
	{
		float difference = (to - from) % 360f;
		if (difference > 180f)
			difference -= 360f;
		else if (difference < -180f)
			difference += 360f;
		return from + difference;
	}
}
