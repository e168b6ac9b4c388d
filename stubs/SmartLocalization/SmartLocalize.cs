// Stand-in for Smart Localization (third-party): SmartLocalize, which sets its object's UILabel from a key.
using UnityEngine;

public class SmartLocalize : MonoBehaviour
{
	public string key;

	private bool m_started = false;

	void Start()
	{
		m_started = true;
		Localize();
	}

	void OnEnable()
	{
		if (m_started)
			Localize();
	}

	/// <summary>
	/// Puts the key's text in the label, when there are both.
	/// </summary>
	private void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key))
			label.text = LanguageManager.Instance.GetTextValue(key);
	}
}
