/*
 * Changes scene when its object is clicked or pressed, and writes the navigation state that other
 * screens read back from PlayerPrefs. The trigger field picks the input. OnClick plays an optional
 * card sound and grow tween, waits half a second, then calls ActionButton; OnMouseDown calls it at
 * once. ActionButton sets lastScene, preLastScene, tutorial, avoidAnimation, Sharing or clicked
 * robot, as the target needs, before loading it.
 */
using UnityEngine;
using System.Collections;

public class FlowScreen : MonoBehaviour {

	public Trigger trigger;
	public MenuScreen nextScreen;
	public bool card;

	private MenuScreen lastScreen;
	private string[] sound = new string[]{"Button 01","Button 02","Button 03","Button 04"};

	// Use this for initialization
	void Start () {

		lastScreen = (MenuScreen)PlayerPrefs.GetInt("lastScene");
		PlayerPrefs.SetInt ("selected key", 3);
		int key = PlayerPrefs.GetInt ("selected key");
	}
	

	void Update () {
		
	}

	IEnumerator OnClick(){
		// The enabled check lets a disabled card ignore input, as on the Choose screen, where
		// ChooseFlow turns this component off.
		if (this.enabled && trigger == Trigger.OnClick) {
			if(card){
				// Integer Random.Range excludes the upper bound, so any of the four sounds is picked.
				transform.parent.audio.PlayOneShot(Resources.Load(sound[Random.Range(0,4)]) as AudioClip, 1); 
				iTween.ScaleTo(gameObject.transform.parent.gameObject, new Vector3(1.1f, 1.1f,1.1f), 0.5f);
			}

			 // The half-second wait matches the scale tween, so the next scene loads after the
			 // grow animation ends.
			 yield return new WaitForSeconds(0.5f);
			ActionButton ();
		}
	}

	void OnMouseDown() {
		if (this.enabled && trigger == Trigger.OnMouseDown) {
			ActionButton();
		}
	}

	void ActionButton(){

		// Compares the MenuScreen ordinal with the loaded scene's build index: a lower target
		// stores avoidAnimation 0, otherwise 1. For example, going to Main (1) from build index 5
		// stores 0.
		if (nextScreen < (MenuScreen)Application.loadedLevel) {
			PlayerPrefs.SetInt ("avoidAnimation", 0);
		} else {
			PlayerPrefs.SetInt ("avoidAnimation", 1);
		}
		switch (nextScreen) {
				case MenuScreen.Intro:
					Application.LoadLevel ("Intro");
					break;
				case MenuScreen.Main:
					Application.LoadLevel ("Main");
					break;
				case MenuScreen.Tutorial:
					PlayerPrefs.SetInt ("lastScene", 1);
					Application.LoadLevel ("Tutorial");
					break;
				case MenuScreen.Build:
					PlayerPrefs.SetInt ("tutorial", 0);
					PlayerPrefs.SetInt ("lastScene", 1);
					PlayerPrefs.SetInt("preLastScene",5);
					Application.LoadLevel ("Build");
					break;
				case MenuScreen.MyRobots:
					PlayerPrefs.SetInt("lastScene",1);
					Application.LoadLevel ("MyRobots");
					break;
				case MenuScreen.RobotView:

					// A save is chosen only when coming from state 1 or 2. The container name sets
					// the offset from firstRobotOnPage, so 5 with MiddleContainer gives "/save
					// 004", the same naming DeleteRobots uses.
					if(PlayerPrefs.GetInt("lastScene") == 1 || PlayerPrefs.GetInt("lastScene") == 2){
						PlayerPrefs.SetInt ("lastScene", 2);
						int numRobot = PlayerPrefs.GetInt("firstRobotOnPage"); 

						if(name == "MiddleContainer"){
							numRobot--;
						} else if(name == "RightContainer"){
							numRobot-= 2;
						}
						string indRobot= "/save "+string.Format("{0:000}", numRobot);
						PlayerPrefs.SetString("clicked robot",indRobot);
					} else if(PlayerPrefs.GetInt("lastScene") == 7){
						PlayerPrefs.SetInt ("lastScene", 10);
					} else {
						PlayerPrefs.SetInt ("lastScene", 6);
					}
					Application.LoadLevel ("RobotView");
					break;
				case MenuScreen.Tutorial2:
					PlayerPrefs.SetInt ("lastScene", 3);
					PlayerPrefs.SetInt("preLastScene",4);
					if(GameObject.Find("PopupMessage")){
						DestroyImmediate(GameObject.Find("PopupMessage"));
					}
					PlayerPrefs.SetInt ("tutorial", 1);
					Application.LoadLevel ("Tutorial2");
					break;
				case MenuScreen.Choose:
					// A preLastScene of 5 or 4 carries over into lastScene. The build-index checks
					// below then override it, so leaving index 4 always stores 4 and removes
					// RobotHand.
					if(PlayerPrefs.GetInt("preLastScene") == 5){
						PlayerPrefs.SetInt ("lastScene", 5);
					} else if(PlayerPrefs.GetInt("preLastScene") == 4){
						PlayerPrefs.SetInt ("lastScene", 4);
					} else {
						PlayerPrefs.SetInt ("lastScene", 1);
					}
					
					if(Application.loadedLevel == 4){
						Object.Destroy(GameObject.Find("RobotHand"));
						PlayerPrefs.SetInt ("lastScene", 4);
					} else if(Application.loadedLevel == 5){
						PlayerPrefs.SetInt ("lastScene", 5);
					}
					
					Application.LoadLevel ("Choose");
					break;
				case MenuScreen.Print:
					break;
				case MenuScreen.Trophies:
					Application.LoadLevel ("Trophies");
					break;
				case MenuScreen.ClosePopup:
					// Stage is reached through the first child of "UI Root (3D)". Its parts are
					// deactivated, every Renderer under it is shown again, and the popup clone is
					// destroyed.
					GameObject stage = GameObject.Find ("UI Root (3D)").transform.GetChild (0).FindChild ("Stage").gameObject;
					stage.GetComponent<BuildFlow> ().m_activateParts = false;
					
					Renderer[] stageComponents= stage.GetComponentsInChildren<Renderer> ();
					foreach(Renderer componentInStage  in stageComponents){
							componentInStage.enabled = true;
					}
					if (GameObject.Find ("PopupMessage(Clone)")) {
							DestroyImmediate (GameObject.Find ("PopupMessage(Clone)"));
					}
					break;
				case MenuScreen.Share:
					if(TestConnection()){
						// Captures the screen for Share; Sharing keeps RobotView from saving the robot again.
						Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
						// ReadPixels copies from the active render target into a screen-sized
						// texture, which is then encoded to PNG.
						screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
						RobotViewFlow.s_screenshootBytes = screenshot.EncodeToPNG();
						PlayerPrefs.SetInt("Sharing", 1);
						Application.LoadLevel ("Share");
					}else {
						// With no connection, the scene stays and a connection-failure modal is
						// opened as a coroutine.
						StartCoroutine(ModalManager.openModalFailConnection());
					}
					break;

				case MenuScreen.CloseMessage:
					GameObject.Find ("PopupMessage").SetActive (false);
					break;
		}

	}

	/// <summary>
	/// Member order matters: ActionButton compares these ordinals with build indices, and Start
	/// casts the stored lastScene to this type.
	/// </summary>
	public enum MenuScreen{ Intro, Main, MyRobots, Tutorial, Tutorial2, Build, Choose, RobotView, Print, Trophies, ClosePopup, Share, CloseMessage}; 
	/// <summary>
	/// This class acts only on OnClick and OnMouseDown.
	/// </summary>
	public enum Trigger{OnClick , OnMouseOver , OnMouseOut , OnMouseDown , OnPress , OnRelease };


	/// <summary>
	/// Reachability has only these three states, so the result is true exactly when it is not
	/// NotReachable.
	/// </summary>
	private bool TestConnection() 
	{
		bool connTest = false;
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)  
		{
			// Wifi connected
			connTest = true;
		}    
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)  
		{
			// Mobile network
			connTest = true;
		}    
		if (Application.internetReachability == NetworkReachability.NotReachable)  
		{
			// No connection available
			connTest = false;
		}
		return connTest;
	}
}
