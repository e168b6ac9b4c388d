/*
 * When clicked, closes the modal, then starts the step-five animations of the BuildFlow on Stage.
 */
using UnityEngine;

public class CloseTutorialPopup : MonoBehaviour {

	public GameObject hand;

	void OnClick(){
		ModalManager.closeModal ();
		GameObject buildFlow = GameObject.Find("Stage");

		buildFlow.GetComponent<BuildFlow>().stepFiveAnimations();
	}

}
