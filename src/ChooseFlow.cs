/*
 * Sets up the robot-choosing screen, where each child card shows a generated head or body part.
 * Start uses eight cards and a compact layout when lastScene is 4, and ten cards otherwise. It
 * gives each card its index, disables the card's FlowScreen, then shows heads. ShowHeads and
 * ShowBody set the current tab and then call CreateNewPart, which swaps each card's model for one
 * made by PartsPopulation.CreatePhenom and moves it onto the 3DModel layer. In the eight-card
 * case, both methods also lay the cards out in two rows of four.
 */
using UnityEngine;

public class ChooseFlow : MonoBehaviour {

	private string m_currentBuildingTab;
	private int numberRobots;

	void Start () {
		if(GoogleAnalytics.instance){
			GoogleAnalytics.instance.LogScreen ("Choose Screen");
		}

		// The first-robot case shrinks and shifts the fluff and dialog panels, so FluffContainer
		// and DialogContainer must both exist in the scene.
		if(PlayerPrefs.GetInt ("lastScene") == 4){	 //Build First Robot
			numberRobots = 8;
			GameObject fluff = GameObject.Find ("FluffContainer");
			GameObject dialog = GameObject.Find ("DialogContainer");
			fluff.GetComponent<UIAnchor>().relativeOffset = new Vector2 (0.11f, 0.0f);
			fluff.GetComponent<UIStretch>().relativeSize = new Vector2 (0.4f, 0.4f);
			dialog.transform.GetChild(0).GetComponent<UIStretch>().relativeSize = new Vector2 (0.75f, 1.0f);
			dialog.transform.GetChild(0).GetComponent<UIAnchor>().relativeOffset = new Vector2 (0.25f, 0.0f);
		} else {
			numberRobots = 10;
		}

		// Copies lastScene into preLastScene, which FlowScreen's Choose branch reads back to pick
		// lastScene.
		PlayerPrefs.SetInt ("preLastScene", PlayerPrefs.GetInt ("lastScene"));

		// The transform needs at least numberRobots children, each with a SelectRobot and a
		// FlowScreen; disabling FlowScreen keeps a card click from changing scene.
		for(int i = 0; i < numberRobots ; i++){
			transform.GetChild (i).gameObject.GetComponent<SelectRobot>().m_index = i;
			transform.GetChild (i).GetComponent<FlowScreen>().enabled = false;
		}
		ShowHeads ();
	}

	void ShowHeads () {

		float pos = -2.1f;
		m_currentBuildingTab = "Head";
		PartsPopulation.CheckExistence();
		for(int i = 0; i < numberRobots ; i++){
			if(PlayerPrefs.GetInt ("lastScene") == 4){ //First Robot
				if(i < 4){
					transform.GetChild(i).transform.localPosition = new Vector3(pos, 1.0f, 0.0f);
				} else {
					transform.GetChild(i).transform.localPosition = new Vector3(pos, -1.0f, 0.0f);
				}
				// x starts at -2.1 and steps by 2, giving -2.1, -0.1, 1.9 and 3.9. After the
				// fourth card it resets, so the second row reuses those columns.
				if(i != 3){
					pos += 2.0f;
				} else {
					pos = -2.1f;
				}
			}
			CreateNewPart (transform.GetChild(i), i);
			transform.GetChild(i).gameObject.GetComponent<SelectRobot>().m_keyName = "Head";
			// Only heads get this -15 degree X tilt on the model under the card; ShowBody leaves
			// the angle as it is.
			transform.GetChild(i).GetChild(0).GetChild (0).GetChild(0).localEulerAngles = new Vector3(-15.0f, 0.0f, 0.0f);
		}
	}

	public void ShowBody () {

		float pos = -2.1f;

		m_currentBuildingTab = "Body";
		PartsPopulation.CheckExistence();
		for(int i = 0; i < numberRobots ; i++){
			if(PlayerPrefs.GetInt ("lastScene") == 4){ //First Robot
				if(i < 4){
					transform.GetChild(i).transform.localPosition = new Vector3(pos, 1.1f, 0.0f);
				} else {
					transform.GetChild(i).transform.localPosition = new Vector3(pos, -1.0f, 0.0f);
				}
				if(i != 3){
					pos += 2.0f;
				} else {
					pos = -2.1f;
				}
			}
			CreateNewPart (transform.GetChild(i), i);
			transform.GetChild(i).gameObject.GetComponent<SelectRobot>().m_keyName = "Body";
		}
		
	}
	
	private void CreateNewPart (Transform partTopContainer, int idx){
		Transform partContainer = partTopContainer.GetChild(0).GetChild(0);
		if (partContainer.childCount > 0) {
			// DestroyImmediate removes the old part at once, not at the end of the frame, so the
			// container holds only the new part.
			DestroyImmediate (partContainer.GetChild(0).gameObject);
		}
		PartsPopulation popSc = GameObject.Find ("PartsPopulation").GetComponent<PartsPopulation>();
		// CreatePhenom is passed m_currentBuildingTab, so the caller must set the tab before this
		// call.
		GameObject newPartToBuild = popSc.CreatePhenom(m_currentBuildingTab, idx, partContainer);
		
		newPartToBuild.transform.localScale = Vector3.one;
		SetLayerRecursively (newPartToBuild, LayerMask.NameToLayer("3DModel"));
	}

	/// <summary>
	/// Walks the whole hierarchy depth-first and gives every object the same layer; a null object
	/// is skipped.
	/// </summary>
	void SetLayerRecursively(GameObject obj, int newLayer)
	{
		if (null == obj)
		{
			return;
		}
		
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform)
		{
			if (null == child)
			{	
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

}
