/*
 * On start, sets the FlowScreen's next screen to the stored last scene, only when that index is
 * lower than the current one.
 */
using UnityEngine;

public class SetBackButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if(PlayerPrefs.GetInt("lastScene") < Application.loadedLevel)
            gameObject.GetComponent<FlowScreen>().nextScreen = (FlowScreen.MenuScreen)PlayerPrefs.GetInt("lastScene");
	}
}
