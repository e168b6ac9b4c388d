using UnityEngine;

/// <summary>
/// Mutate parts  scripto Makes the magic sparkles happen in the Build rooom to convert the mutations into actual parts
/// </summary>

public class MutateParts : MonoBehaviour {

    #region Attributes

    /// <summary>
    /// Starts as "Head" in Start and is replaced by BuildFlow's tab on each mutation.
    /// </summary>
    private string m_currentBuildingTab;
    private int m_numberMutation;

    #endregion

    #region constructor
    #endregion

    #region Unity calls

    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start () {

        m_currentBuildingTab = "Head";

        PartsPopulation.CheckExistence();
    }

    public string BuildingTab
    {
        get { return m_currentBuildingTab; }
        set { m_currentBuildingTab = value; }
    }
  	// Update is called once per frame
	void Update () {
		
	}



    /// <summary>
    /// Runs a mutation on the current building tab and rebuilds the parts.
    /// </summary>
    void OnClick()
    {
        GameObject stage = GameObject.Find("Stage");
        BuildFlow buildFlow = stage.GetComponent<BuildFlow>();

        // Allows up to five mutations. The count resets to 0 once "bombs" reaches 0.
        if (m_numberMutation < 5)
        {
            GameObject bombs = GameObject.Find("Bombs");
            PlayerPrefs.SetInt("bombs", PlayerPrefs.GetInt("bombs") - 1);
            m_numberMutation++;
            // The button hides itself, so it cannot be clicked again until something reactivates
            // it.
            this.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("bombs") == 0)
            {
                m_numberMutation = 0;
            }
            // Every child of Stage is treated as a robot, and its index selects its part in the
            // population.
            int numOfRobots = stage.transform.childCount;
            // Process the mutation
            PartsPopulation partsPopulation = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
            // The tab is stored before mutating, so CreateNewPart builds from the same tab that
            // was mutated.
            m_currentBuildingTab = buildFlow.BuildingTab;
            partsPopulation.RunMutate(buildFlow.BuildingTab);

            // Create of the new part with number idx
            for (int i = 0; i < numOfRobots; i++)
            {
                CreateNewPart(stage.transform.GetChild(i), i);
            }

            // Repinting robots
            for (int i = 0; i < numOfRobots; i++)
            {
                GameObject robot = stage.transform.GetChild(i).gameObject;
                RestartRobot(robot);
            }

            // Runs after every robot is reset.
            PickController.Reset();
        }      
    }

    /// <summary>
    /// Changes the fitness of the selected part.
    /// </summary>
    /// <param name="idx"></param>
    private void ChangeFitnessOfSelected(int idx, int val)
    {
        PartsPopulation partsPopulation = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
        partsPopulation.SetPartFitness(m_currentBuildingTab, idx, val);
    }

    /// <summary>
    /// Saves the selected part.
    /// </summary>
    /// <param name="idx"></param>
    private void SaveSelected(int idx)
    {
        PartsPopulation partsPopulation = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
        partsPopulation.SavePart(m_currentBuildingTab, idx);
    }

    /// <summary>
    /// Replaces the part in the container with a newly created one.
    /// </summary>
    /// <param name="partTopContainer"></param>
    /// <param name="idx"></param>
    private void CreateNewPart(Transform partTopContainer, int idx)
    {
        // Reference to the nt container with childs
        Transform topPartFatherContainer = partTopContainer.GetChild(0).GetChild(0);

        // Destroy the old body-part
        if (topPartFatherContainer.childCount > 0)
        {
            // Destroyed at once rather than at end of frame, so the old part no longer counts
            // among the children when child 0 is read below.
            DestroyImmediate(topPartFatherContainer.GetChild(0).gameObject);
        }

        // Create the new one
        PartsPopulation partsPopulation = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
        GameObject newPartCloned = partsPopulation.CreatePhenom(m_currentBuildingTab, idx, topPartFatherContainer);

        

        if (m_currentBuildingTab == "Head")
        {
            // Head parts are tilted -15 degrees about x.
            topPartFatherContainer.GetChild(0).localEulerAngles = new Vector3(-15f, 0f, 0f);
        }
        newPartCloned.transform.localScale = Vector3.one;

        // Change the layer
        SetLayerRecursively(newPartCloned, LayerMask.NameToLayer("3DModel"));



    }
    /// <summary>
    /// Applies the layer to the whole hierarchy. NameToLayer returns -1 when "3DModel" is not a
    /// defined layer.
    /// </summary>
    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (obj != null)
        {
            obj.layer = newLayer;
            foreach (Transform child in obj.transform)
            {
                if (child != null)
                {
                    SetLayerRecursively(child.gameObject, newLayer);
                }
            }
        }
    }

    /// <summary>
    /// Resets the pick state, spin and rotation of the robot.
    /// </summary>
    private void RestartRobot(GameObject robot)
    {
        // Clears the pick, stops the spin and resets the world rotation to identity.
        robot.GetComponent<PickController>().m_picked = false;
        robot.GetComponent<Spin>().enabled = false;
        robot.transform.rotation = Quaternion.identity;
    }
    #endregion
}
