/*
 * Closes the current modal through ModalManager when this object is clicked.
 */
using UnityEngine;

public class CloseModal : MonoBehaviour {

	void OnClick () {
		ModalManager.closeModal();
	}
}
