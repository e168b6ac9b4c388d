/*
 * Tints the background UITexture once on Awake according to the scene name: one color for Build,
 * one for MyRobots and a default for every other scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeColorBackground : MonoBehaviour {

	static private Dictionary<string, int> dv;

	// Use this for initialization
	void Awake() {
		switch (Application.loadedLevelName){
			case "Build":
                // Color channels are 0–1 floats, so the 0–255 values are divided by 255.
                GetComponent<UITexture>().color = new Color(255/255f,0,242/255f);
                break;
            case "MyRobots":
                GetComponent<UITexture>().color = new Color(225/255f,0,255/255f);
                break;
            default:
	            GetComponent<UITexture>().color = new Color(51/255f,0,255/255f);
                break;
        }
	}
}
