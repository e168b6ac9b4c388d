// Stand-in for NGUI (third-party UI kit): widgets and panels, kept as plain state since nothing is drawn.
using UnityEngine;

/// <summary>
/// What NGUI's UIWidget and UIPanel share: an alpha that TweenAlpha can drive.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

/// <summary>
/// A drawn element: a colour whose alpha is the widget's alpha, and a size in pixels.
/// </summary>
public class UIWidget : UIRect
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	/// <summary>
	/// The widget's size in its own space.
	/// </summary>
	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

/// <summary>
/// Groups widgets; its alpha multiplies theirs in NGUI.
/// </summary>
public class UIPanel : UIRect
{
	[SerializeField]
	private float m_alpha = 1f;

	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}

/// <summary>
/// Anchors its object to a side of the screen; the offset is a fraction of the screen.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = new Vector2(0f, 0f);
}

/// <summary>
/// Stretches its widget to a fraction of the screen.
/// </summary>
public class UIStretch : MonoBehaviour
{
	public Vector2 relativeSize = new Vector2(1f, 1f);
}
