// Stand-in for NGUI's TypewriterEffect as modified by the game: reveals its UILabel's text over time on the simulated clock.
using UnityEngine;

/// <summary>
/// Start() takes the label's text and reveals it charsPerSecond characters a second. The game
/// calls Start() again (after Reset() when the text changed) for each new dialog line, and
/// SetFillText() shows the whole line at once.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour, IHostPending
{
	/// <summary>
	/// The kind of font the label uses. Both are revealed the same way here.
	/// </summary>
	public enum TypeTex
	{
		Static,
		Dinamic,
	}

	/// <summary>
	/// The typewriter that woke last.
	/// </summary>
	public static TypewriterEffect Instance;

	public int charsPerSecond = 20;
	public TypeTex font = TypeTex.Static;

	private UILabel m_label;
	private string m_fullText;
	private string m_shownText;
	private float m_elapsed;
	private bool m_revealing;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Starts revealing from the first character. If something else wrote the label since this
	/// last did, that new text is the one revealed; otherwise the same text starts over.
	/// </summary>
	public void Start()
	{
		m_label = GetComponent<UILabel>();
		if (m_fullText == null || m_label.text != m_shownText)
			m_fullText = m_label.text ?? "";
		m_elapsed = 0f;
		m_revealing = m_fullText.Length > 0;
		Show(0);
	}

	/// <summary>
	/// Stops any reveal and forgets the text, so the next Start() takes the label's text.
	/// </summary>
	public void Reset()
	{
		m_revealing = false;
		m_fullText = null;
		m_shownText = null;
	}

	/// <summary>
	/// Shows the whole text now and ends the reveal.
	/// </summary>
	public void SetFillText()
	{
		if (m_fullText == null)
			return;
		m_revealing = false;
		Show(m_fullText.Length);
	}

	/// <summary>
	/// True when no reveal is under way, i.e. the label's whole text has been typed (or filled);
	/// false while characters are still appearing. ChangeBackground lets a tab click through
	/// only then, so the player switches tabs once the dialog line has been typed.
	/// </summary>
	public bool isTyping()
	{
		return !m_revealing;
	}

	public bool HostPending
	{
		get { return m_revealing; }
	}

	void Update()
	{
		if (!m_revealing)
			return;
		m_elapsed += Time.deltaTime;
		int count = (int)(m_elapsed * charsPerSecond);
		if (count >= m_fullText.Length)
		{
			count = m_fullText.Length;
			m_revealing = false;
		}
		Show(count);
	}

	private void Show(int count)
	{
		m_shownText = m_fullText.Substring(0, count);
		m_label.text = m_shownText;
	}
}
