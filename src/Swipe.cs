/*
 * Pages the Stage's MyRobotsFlow when clicked. It first disables AnimationManager and SoundManager
 * on every Stage child, then goes back if this object's world x is below 0 and forward otherwise.
 */
using UnityEngine;

public class Swipe : MonoBehaviour {

	private MyRobotsFlow m_robotFlowScript;
	private GameObject m_stage;
	// Use this for initialization
	void Start () {
		m_stage = GameObject.Find ("Stage");
		m_robotFlowScript  = m_stage.GetComponent<MyRobotsFlow>();
	}
	
	void OnClick(){
	
		for (int i = 0; i < m_stage.transform.childCount; i++) {
			m_stage.transform.GetChild (i).gameObject.GetComponent<AnimationManager>().enabled = false;
			m_stage.transform.GetChild (i).gameObject.GetComponent<SoundManager>().enabled = false;
		}

		if (transform.position.x < 0.0f) {
			//left
			m_robotFlowScript.PreviousPage();

		} else {
			//right
			m_robotFlowScript.NextPage();
		}
	}
}
