using UnityEngine;

public class SetIndexObject : MonoBehaviour {

	public int m_index;
	public string m_keyName;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick()
	{
		// Each click overwrites the previous choice stored under this key.
		PlayerPrefs.SetInt(m_keyName, m_index);
	}
}
