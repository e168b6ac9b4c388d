// Stand-in for NGUI (third-party UI kit): UITweener and its position, alpha and scale tweens, on the simulated clock.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A callback in a tween's onFinished list.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	private Callback m_callback;

	public EventDelegate(Callback call)
	{
		m_callback = call;
	}

	public void Execute()
	{
		if (m_callback != null)
			m_callback();
	}

	/// <summary>
	/// Runs every delegate of the list, in order.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
			del.Execute();
	}
}

/// <summary>
/// Drives a factor from 0 to 1 (or back) over duration seconds while enabled, after delay on the
/// first play. A Once tween disables itself at its end and runs onFinished; Loop starts over and
/// PingPong turns back, and neither ends.
/// </summary>
public abstract class UITweener : MonoBehaviour, IHostPending
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float m_factor = 0f;
	private float m_direction = 1f;
	private bool m_started = false;
	private float m_startTime = 0f;

	/// <summary>
	/// A one-shot tween is pending while it is enabled; looping ones never are.
	/// </summary>
	public bool HostPending
	{
		get { return style == Style.Once; }
	}

	public void Play()
	{
		Play(true);
	}

	/// <summary>
	/// Plays on from the current factor, forward or in reverse.
	/// </summary>
	public void Play(bool forward)
	{
		m_direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Goes back to the start of the current direction and samples it; the delay applies again.
	/// </summary>
	public void Reset()
	{
		m_started = false;
		m_factor = m_direction < 0f ? 1f : 0f;
		Sample(m_factor);
	}

	void Update()
	{
		float time = Time.time;
		if (!m_started)
		{
			m_started = true;
			m_startTime = time + delay;
		}
		if (time < m_startTime)
			return;

		float perSecond = duration > 0f ? 1f / duration : 1000f;
		m_factor += perSecond * m_direction * Time.deltaTime;

		if (style == Style.Loop)
		{
			if (m_factor > 1f)
				m_factor -= (float)System.Math.Floor(m_factor);
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f)
			{
				m_factor = 1f - (m_factor - (float)System.Math.Floor(m_factor));
				m_direction = -m_direction;
			}
			else if (m_factor < 0f)
			{
				m_factor = -m_factor;
				m_factor -= (float)System.Math.Floor(m_factor);
				m_direction = -m_direction;
			}
		}

		if (style == Style.Once && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = m_factor > 1f ? 1f : 0f;
			Sample(m_factor);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(m_factor);
		}
	}

	/// <summary>
	/// Applies the tweened value at factor (0 = from, 1 = to).
	/// </summary>
	protected abstract void Sample(float factor);
}

/// <summary>
/// Tweens the transform's localPosition.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

/// <summary>
/// Tweens the transform's localScale.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void Sample(float factor)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

/// <summary>
/// Tweens the alpha of the object's widget, or of its panel.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null)
			rect.alpha = from * (1f - factor) + to * factor;
	}
}
