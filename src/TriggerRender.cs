/*
 * Hides every Renderer under any collider that enters, stays in or leaves this trigger, and under
 * any object that collides with it, logging each event.
 */
using UnityEngine;

public class TriggerRender : MonoBehaviour {

	private Component[] renderers;
	void OnTriggerEnter(Collider other)
	{
		Debug.Log ("Auqui entre");
		 // GetComponentsInChildren includes the other object's own Renderer, so its whole
		 // hierarchy is hidden; the field only holds the latest result.
		 renderers = other.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend  in renderers) {
			rend.enabled = false;
		}
					
	}
	
	void OnTriggerExit(Collider other)
	{
		Debug.Log ("Aqui sali");
		renderers = other.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend  in renderers) {
			rend.enabled = false;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		Debug.Log ("Auqui estoy");
		renderers = other.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend  in renderers) {
			rend.enabled = false;
		}
    }

	void OnCollisionEnter(Collision other){
		Debug.Log ("Auqui estoy");
		renderers = other.gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend  in renderers) 
			rend.enabled = false;
	}


}
