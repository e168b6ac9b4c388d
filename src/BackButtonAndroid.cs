using System.Collections.Generic;
using UnityEngine;

public class BackButtonAndroid : MonoBehaviour {

	/// <summary>
	/// History of visited scene indexes, newest last. It survives scene loads because the object is
	/// kept.
	/// </summary>
	List<int> m_lastScreen = new List<int>();

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		m_lastScreen.Add(Application.loadedLevel);
	}

	// Update is called once per frame
	void Update () {

		int i = m_lastScreen[m_lastScreen.Count-1];
		// Records a scene only when it differs from the newest entry, so staying in one scene adds
		// nothing.
		if ( i != Application.loadedLevel) {
			m_lastScreen.Add (Application.loadedLevel);
		}

		// Scene 0, and a scene with no earlier one in the history, never go back; one press goes
		// back one step.
		if (Application.loadedLevel != 0 && m_lastScreen.Count > 1) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Application.LoadLevel(m_lastScreen[m_lastScreen.Count-2]);
				m_lastScreen.RemoveAt(m_lastScreen.Count-1);
			}
		}
	}
}
