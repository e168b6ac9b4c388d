using UnityEngine;
using System.Collections.Generic;

public class ChangeColorBackground : MonoBehaviour {

	static private Dictionary<string, int> dv;

	// Use this for initialization
	void Awake() {
		switch (Application.loadedLevelName){
			case "Build":
                // The Color components are floats on a 0..1 scale, so values above 1 are passed as
                // they stand.
                GetComponent<UITexture>().color = new Color(255,0,242);
                break;
            case "MyRobots":
                GetComponent<UITexture>().color = new Color(225,0,255);
                break;
            default:
	            GetComponent<UITexture>().color = new Color(51,0,255);
                break;
        }
	}
}
