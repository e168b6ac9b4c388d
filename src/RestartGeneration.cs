using UnityEngine;

public class RestartGeneration : MonoBehaviour 
{
	private string m_currentBuildingTab;	// For restart purposes

	// Use this for initialization
	void Start () 
	{
		// The first tab evolved is Head until BuildFlow reports another one.
		m_currentBuildingTab = "Head";
		PartsPopulation.CheckExistence();
	}
	
	public string BuildingTab
	{
		get{return m_currentBuildingTab;}
		set{m_currentBuildingTab = value;}
	}

	// Update is called once per frame
	void Update () {}

	void OnClick()
	{
		GameObject stage = GameObject.Find("Stage");
		BuildFlow buildFlow = stage.GetComponent<BuildFlow>();
		int numOfParts = stage.transform.childCount;
		PartsPopulation partsCreator = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
		
		// Apply selected/save part choice
		m_currentBuildingTab = buildFlow.BuildingTab;
		// The new generation must exist before any stage slot is rebuilt from it.
		partsCreator.RunEpoch(buildFlow.BuildingTab);

		// Apply to new parts
		for (int i = 0; i < numOfParts; i++) 
		{
			// Stage child i shows part index i of the new generation.
			CreateNewPart(stage.transform.GetChild(i), i);
		}

		// Restart robots
		for (int i = 0; i < numOfParts; i++) 
		{
			GameObject robotContainer = stage.transform.GetChild(i).gameObject;
			RestartRobot(robotContainer);
		}
	}
	
	/// <summary>
	/// Sets the current selected part's fitness.
	/// </summary>
	/// <param name="idx">The index of the part to change.</param>
	/// <param name="val">The fitness value.</param>
	void ChangeFitnessOfSelected(int idx, int val)
	{
		PartsPopulation partCreator = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
		partCreator.SetPartFitness(m_currentBuildingTab, idx, val);
	}
	
	/// <summary>
	/// Save the part with the index given
	/// </summary>
	/// <param name="idx">The index of the part to change.</param>
	void SaveSelected(int idx)
	{
		PartsPopulation partCreator = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
		partCreator.SavePart(m_currentBuildingTab, idx);
	}
	
	//--
	//-- Building
	//--	Functions to build and assemble new parts
	//--
	
	/// <summary>
	/// Used to create a new gameobject for the phenom with the new generation
	/// </summary>
	/// <param name="partTopContainer">The part container.</param>
	/// <param name="idx">The index of the part to create.</param>
	void CreateNewPart(Transform partTopContainer, int idx)
	{
		// Destroy previoues 3D model
		Transform modelsContainer = partTopContainer.GetChild(0).GetChild(0);
		// DestroyImmediate removes the old model at once. With a deferred Destroy it would still
		// be child 0 in this frame, and the head tilt below would rotate it instead.
		DestroyImmediate(modelsContainer.GetChild(0).gameObject);
		
		PartsPopulation partsCreator = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
		GameObject newPartModel = partsCreator.CreatePhenom(m_currentBuildingTab, idx, modelsContainer);

		if(m_currentBuildingTab == "Head" )
		{
			// Heads are tilted -15 degrees about x.
			modelsContainer.GetChild(0).localEulerAngles = new Vector3(-15,0,0);
		}

		newPartModel.transform.localScale = Vector3.one;
		SetLayerRecursively(newPartModel, LayerMask.NameToLayer("3DModel"));
	}
	
	/// <summary>
	/// The layer is applied to the whole hierarchy. A null object is ignored.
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
	
	//--
	//-- Reconstructs robots with new parts
	//--
	
	void RestartRobot(GameObject robot)
	{
		// Stopping the spin and resetting rotation shows each rebuilt robot in its default
		// orientation.
		robot.GetComponent<PickController>().m_picked = false;              // Turn off spinning
        robot.GetComponent<Spin>().enabled = false;
		robot.transform.rotation = Quaternion.identity;
	}
}
