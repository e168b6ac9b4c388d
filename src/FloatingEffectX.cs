/*
 * Sways the object back and forth about its Y axis, each instance at a slightly different random
 * speed and phase.
 */
using UnityEngine;

public class FloatingEffectX : MonoBehaviour {

	public float vel = 0.2f;
	float randVelMod; 
	float randOffset;
	
	void Start(){
		randVelMod = Random.Range (0.85f, 1.15f);
		randOffset = Random.Range(0.0f, 2.0f*Mathf.PI);
	}
	// Update is called once per frame
	void Update () {
		float phase = 2.0f*Mathf.PI*vel*Time.time * randVelMod+ randOffset;

		transform.localEulerAngles = new Vector3(0.0f, Mathf.Pow(Mathf.Sin(phase), 5.0f) *40.0f, 0.0f);
	}
}
