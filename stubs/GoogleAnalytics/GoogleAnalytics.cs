// Stand-in for the Google Analytics Unity plug-in (analytics): prints and records the screens logged.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	/// <summary>
	/// The tracker that woke last.
	/// </summary>
	public static GoogleAnalytics instance;

	/// <summary>
	/// The title of the last screen logged.
	/// </summary>
	public string lastScreen;

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
		lastScreen = title;
		Debug.Log("GoogleAnalytics: screen " + title);
	}
}
