/*
 * Every method here has an empty body, so adding this component changes nothing.
 */
using UnityEngine;

public class FloatingEffectY : MonoBehaviour {

	private TweenPosition m_tweenPos;
	private float y;
	private float x;

	// Use this for initialization
	void Start () {

	}

	void moveObjectY(){

	}


	void moveObjectX(){
	
	}

	void Update(){
	}
}
