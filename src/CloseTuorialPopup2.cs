/*
 * When clicked, closes the modal and runs step-eight animations on Stage's BuildFlow.
 */
using UnityEngine;

public class CloseTuorialPopup2 : MonoBehaviour {

	void OnClick () {
		ModalManager.closeModal();
		GameObject buildFlow = GameObject.Find("Stage");
		buildFlow.GetComponent<BuildFlow>().stepEightAnimations();
	}
}
