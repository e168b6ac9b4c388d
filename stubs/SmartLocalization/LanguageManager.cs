// Stand-in for Smart Localization (third-party): LanguageManager, reading plain key=value files from the output folder's Resources/.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Texts come from Resources/Language.&lt;code&gt;.txt beside the program, one "key=value" a line
/// (blank lines and lines starting with '#' are skipped). English ("en") is loaded first; a
/// language is supported when its file exists.
/// </summary>
public class LanguageManager
{
	private static LanguageManager s_instance;

	private Dictionary<string, string> m_texts = new Dictionary<string, string>();

	public static LanguageManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new LanguageManager();
				s_instance.ChangeLanguage("en");
			}
			return s_instance;
		}
	}

	/// <summary>
	/// The code of the loaded language, e.g. "en".
	/// </summary>
	public string language { get; private set; }

	/// <summary>
	/// The languages that have a file.
	/// </summary>
	public List<CultureInfo> AvailableLanguagesCultureInfo
	{
		get
		{
			List<CultureInfo> cultures = new List<CultureInfo>();
			if (!Directory.Exists(Folder()))
				return cultures;
			foreach (string file in Directory.GetFiles(Folder(), "Language.*.txt"))
			{
				string name = Path.GetFileName(file);
				cultures.Add(new CultureInfo(name.Substring(9, name.Length - 13)));
			}
			cultures.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
			return cultures;
		}
	}

	/// <summary>
	/// The text for key in the loaded language, or the key itself when the file lacks it.
	/// </summary>
	public string GetTextValue(string key)
	{
		string value;
		if (key != null && m_texts.TryGetValue(key, out value))
			return value;
		Debug.LogWarning("LanguageManager: no text for key " + key + " in " + language);
		return key;
	}

	/// <summary>
	/// Loads the language's file; an unsupported language leaves the loaded one in place.
	/// </summary>
	public void ChangeLanguage(string code)
	{
		if (!IsLanguageSupported(code))
		{
			Debug.Log("LanguageManager: " + code + " is not supported, keeping " + language);
			return;
		}
		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(FileOf(code)))
		{
			int equals = line.IndexOf('=');
			if (line.Length == 0 || line[0] == '#' || equals < 0)
				continue;
			texts[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
		}
		m_texts = texts;
		language = code;
	}

	/// <summary>
	/// Makes code the language in use until another is chosen.
	/// </summary>
	public void SetDefaultLanguage(string code)
	{
		ChangeLanguage(code);
	}

	/// <summary>
	/// The system's UI culture: its full name when that language has a file, else its two-letter
	/// code.
	/// </summary>
	public string GetSystemLanguage()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		if (IsLanguageSupported(culture.Name))
			return culture.Name;
		return culture.TwoLetterISOLanguageName;
	}

	public bool IsLanguageSupported(string code)
	{
		return !string.IsNullOrEmpty(code) && File.Exists(FileOf(code));
	}

	private static string Folder()
	{
		return Path.Combine(System.AppContext.BaseDirectory, "Resources");
	}

	private static string FileOf(string code)
	{
		return Path.Combine(Folder(), "Language." + code + ".txt");
	}
}
