/*
 * Clicking finishes the dialog typewriter at once: it turns the effect off and on, fills in the
 * full text, and sets a static flag that every instance shares.
 */
using UnityEngine;

public class AutoCompleteText : MonoBehaviour {

	private static bool m_wasClicked = false;
	private TypewriterEffect m_TypeWriter;

	void Start(){
		if(GameObject.Find("DialogContainer") != null){
			m_TypeWriter = GameObject.Find("DialogContainer").GetComponentInChildren<TypewriterEffect>();
		}
	}

	void OnClick(){
		m_TypeWriter.enabled = false;
		m_TypeWriter.enabled = true;
		m_TypeWriter.SetFillText();
		AutoComplete = true;
	}

	public static bool AutoComplete{
		get {return m_wasClicked;}
		set {m_wasClicked = value;}
	}
}
