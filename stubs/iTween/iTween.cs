// Stand-in for iTween (third-party tweening): move, scale and rotate tweens on the simulated clock, with oncomplete callbacks.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds one iTween component to the target. It waits "delay" seconds, reads the start
/// values, eases to the end values over "time" seconds (ending exactly on them), then sends
/// "oncomplete" to "oncompletetarget" (the target by default) and removes itself.
/// </summary>
public class iTween : MonoBehaviour, IHostPending
{
	private enum Kind
	{
		MoveTo,
		ScaleTo,
		RotateBy,
	}

	private Kind m_kind;
	private Hashtable m_args;
	private float m_time;
	private float m_delay;
	private string m_ease;
	private bool m_isLocal;
	private float m_elapsed;
	private bool m_running;
	private bool m_done;
	private Vector3 m_from;
	private Vector3 m_to;
	private Quaternion m_fromRotation;

	/// <summary>
	/// Pairs of key and value into a Hashtable.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>
	/// Moves to "position", or to the given "x"/"y"/"z", in local space when "islocal".
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveTo);
	}

	/// <summary>
	/// Puts the object at once at "position" (or the given "x"/"y"/"z") and moves it back to
	/// where it was.
	/// </summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		bool isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		Transform t = target.transform;
		Vector3 original = isLocal ? t.localPosition : t.position;
		Vector3 from = Target(args, "position", original);
		if (isLocal)
			t.localPosition = from;
		else
			t.position = from;
		args["position"] = original;
		Launch(target, args, Kind.MoveTo);
	}

	/// <summary>
	/// Scales to "scale", or to the given "x"/"y"/"z".
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ScaleTo);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Hash("scale", scale, "time", time), Kind.ScaleTo);
	}

	/// <summary>
	/// Sets the scale at once to "scale" (or the given "x"/"y"/"z") and scales back to what it was.
	/// </summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Transform t = target.transform;
		Vector3 original = t.localScale;
		t.localScale = Target(args, "scale", original);
		args["scale"] = original;
		Launch(target, args, Kind.ScaleTo);
	}

	/// <summary>
	/// Turns by "amount" (or "x"/"y"/"z") in full turns about the object's own axes.
	/// </summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateBy);
	}

	/// <summary>
	/// Copies the arguments with lower-case keys, as iTween reads them.
	/// </summary>
	private static Hashtable Clean(Hashtable args)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry entry in args)
			clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		return clean;
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = Clean(args);
		tween.m_time = tween.m_args.ContainsKey("time") ? Convert.ToSingle(tween.m_args["time"]) : 1f;
		tween.m_delay = tween.m_args.ContainsKey("delay") ? Convert.ToSingle(tween.m_args["delay"]) : 0f;
		tween.m_ease = tween.m_args.ContainsKey("easetype") ? tween.m_args["easetype"].ToString().ToLowerInvariant() : "easeoutexpo";
		tween.m_isLocal = tween.m_args.ContainsKey("islocal") && (bool)tween.m_args["islocal"];
	}

	/// <summary>
	/// The vector under key, else current with any "x", "y" or "z" given replacing its parts.
	/// </summary>
	private static Vector3 Target(Hashtable args, string key, Vector3 current)
	{
		if (args.ContainsKey(key))
			return (Vector3)args[key];
		if (args.ContainsKey("x"))
			current.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y"))
			current.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z"))
			current.z = Convert.ToSingle(args["z"]);
		return current;
	}

	/// <summary>
	/// Pending from the call until the end values are reached.
	/// </summary>
	public bool HostPending
	{
		get { return !m_done; }
	}

	void Update()
	{
		if (m_done)
			return;
		m_elapsed += Time.deltaTime;
		if (m_elapsed < m_delay)
			return;
		if (!m_running)
			Begin();

		float t = m_time > 0f ? (m_elapsed - m_delay) / m_time : 1f;
		if (t >= 1f)
		{
			m_done = true;
			Apply(1f);
			Complete();
			Destroy(this);
			return;
		}
		Apply(Ease(t));
	}

	/// <summary>
	/// Reads the start values when the delay is over, as iTween does.
	/// </summary>
	private void Begin()
	{
		m_running = true;
		Transform t = transform;
		switch (m_kind)
		{
			case Kind.MoveTo:
				m_from = m_isLocal ? t.localPosition : t.position;
				m_to = Target(m_args, "position", m_from);
				break;
			case Kind.ScaleTo:
				m_from = t.localScale;
				m_to = Target(m_args, "scale", m_from);
				break;
			case Kind.RotateBy:
				m_fromRotation = t.localRotation;
				m_to = Target(m_args, "amount", new Vector3(0f, 0f, 0f)) * 360f;
				break;
		}
	}

	private void Apply(float eased)
	{
		Transform t = transform;
		switch (m_kind)
		{
			case Kind.MoveTo:
				Vector3 position = m_from + (m_to - m_from) * eased;
				if (m_isLocal)
					t.localPosition = position;
				else
					t.position = position;
				break;
			case Kind.ScaleTo:
				t.localScale = m_from + (m_to - m_from) * eased;
				break;
			case Kind.RotateBy:
				t.localRotation = m_fromRotation * Quaternion.Euler(m_to * eased);
				break;
		}
	}

	/// <summary>
	/// The named ease at t in 0..1: linear, easeOutBack, or iTween's default easeOutExpo.
	/// Other names run linear.
	/// </summary>
	private float Ease(float t)
	{
		switch (m_ease)
		{
			case "easeoutback":
				float s = 1.70158f;
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			case "easeoutexpo":
				return 1f - (float)Math.Pow(2.0, -10.0 * t);
			default:
				return t;
		}
	}

	/// <summary>
	/// Sends "oncomplete" to its target; a method that returns IEnumerator runs as a coroutine there.
	/// </summary>
	private void Complete()
	{
		string method = m_args.ContainsKey("oncomplete") ? m_args["oncomplete"] as string : null;
		if (string.IsNullOrEmpty(method))
			return;
		GameObject target = m_args.ContainsKey("oncompletetarget") ? m_args["oncompletetarget"] as GameObject : gameObject;
		if (target == null)
			return;
		target.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
	}
}
