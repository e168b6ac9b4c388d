/*
 * Runs the part-building screen. Start lays the part containers out in a grid, fills each one from
 * PartsPopulation for the current tab, restores earned bombs and enables colliders. fadeElements
 * begins an evolution round: it scores and saves the picked parts and sends every part to the
 * center. When the swirl's iTween rotation ends it calls activateEvolvingContainer, which runs one
 * epoch and rebuilds the parts; reactivateElements then sends them back and schedules fadeSwirl.
 * m_buildGeneration counts rounds toward bombs, and m_tutorialGeneration steps the tutorial
 * dialogs. The shared animations helper is created in fadeElements, so these callbacks rely on it
 * having run first.
 */
using System.Collections;
using System.Linq;
using UnityEngine;


public class BuildFlow : MonoBehaviour
{
    /// <summary>
    /// Number of evolution rounds that earns one bomb; fadeElements resets its counter on reaching
    /// it.
    /// </summary>
    private const int MaxRobotGenerations = 5;
    
    public GameObject hand;
    public GameObject fluff;
    /// <summary>
    /// Stagger between successive parts leaving the stage in fadeElements; picked parts wait eight
    /// times this, which is 1.2 s with the default.
    /// </summary>
    public float m_partDelay               = 0.15f;
    /// <summary>
    /// Pause after each generation number pops in during activateEvolvingContainer.
    /// </summary>
    public float m_transitionGen           = 0.3f;
    /// <summary>
    /// Fluff sprite suffixes cycled by changeText, indexed by the tutorial generation minus two.
    /// </summary>
    public string[] fluffOrder             = {"thumbs", "point", "think", "normal"};
    public bool m_activateParts            = true;

    private GeneralAnimations animations;
    /// <summary>
    /// playEvolutionSound always plays a clip; this flag only decides whether it then waits 2.5 s.
    /// </summary>
    private bool evolutionSound            = false;
    private bool m_isTutorial              = false;
    /// <summary>
    /// Part type passed to every PartsPopulation call; ChangeBackground switches it between
    /// PartType.Head and PartType.Body through BuildingTab.
    /// </summary>
    private string m_currentBuildingTab    = null;
    /// <summary>
    /// Rounds since the last bomb; reset to zero when it reaches MaxRobotGenerations outside the
    /// tutorial.
    /// </summary>
    private int m_buildGeneration          = 0;
    private int m_numberBombs              = 0;
    /// <summary>
    /// Starts at 1 and is raised by fadeSwirl after each tutorial round, so the first finished
    /// round shows dialog 2; the values 5 and 7 trigger the scripted steps.
    /// </summary>
    private int m_tutorialGeneration       = 1;
	/// <summary>
	/// Set by stepFiveAnimations so that changeText opens the body tab once the dialog has shown.
	/// </summary>
	private bool m_finishStepFiveAnimations = false;

    /// <summary>
    /// Local slot of each part container, filled by CalculatePartsPosition and reused to move parts
    /// back after each round.
    /// </summary>
    private Vector2[] m_partContainerPositions;

    /// <summary>
    /// Each tab's "Collider" child, toggled by EnableColliders and DisableTabColliders.
    /// </summary>
    private Transform[] m_tabs;

    
    /// <summary>
    /// As a coroutine, Start finishes its setup in one go and can then wait out the ad delay.
    /// </summary>
    IEnumerator Start(){
		
        if(GoogleAnalytics.instance){
            GoogleAnalytics.instance.LogScreen("Create Robot Screen");
        }
        m_isTutorial = Application.loadedLevel == (int) GameController.Levels.Tutorial;
        m_buildGeneration = 0;
        m_currentBuildingTab = PartType.Head;
        
        PartsPopulation.CheckExistence();
        
        // The tutorial shows 8 parts and the normal screen 10; ReinterpretAllParts and
        // activateEvolvingContainer use the same counts.
        int numberOfParts = m_isTutorial ? 8 : 10;
        m_partContainerPositions = new Vector2[numberOfParts];
        // The positions must exist before the loop below places each child.
        CalculatePartsPosition();

        for (int i = 0; i < numberOfParts; i++){
            CreateNewPart(transform.GetChild(i), i);
        }
        
        for(int i = 0; i < transform.childCount; i++){
            Transform child = transform.GetChild(i);
            child.localPosition = m_partContainerPositions[i];
            // Tilts the model holder back 15 degrees for the head tab, which is the starting tab;
            // popAndTranslate and ChangeBackground reapply the same tilt.
            child.GetChild(0).GetChild(0).GetChild(0).localEulerAngles = new Vector3(-15, 0, 0);
        }

        //Evaluate if is the first time the user enters in the build screen
        if(PlayerPrefs.GetString("PopupMessageBomb") == string.Empty){
            // "False" marks that the first-bomb popup has not been shown yet; fadeElements flips
            // it to "True" when it shows the popup, so it appears once.
            PlayerPrefs.SetString("PopupMessageBomb", "False");
        }
        
        // Shows one bomb icon per stored bomb; for example, 3 stored bombs activate the first
        // three children of "Bombs". Entering the tutorial, or having no bombs, writes 0 back.
        if(PlayerPrefs.GetInt("bombs") > 0 && !m_isTutorial) {
            GameObject bomb = GameObject.Find("Bombs");
            m_numberBombs = PlayerPrefs.GetInt("bombs");
            
            for(int i = 0; i < m_numberBombs; i++)
                bomb.transform.GetChild(i).gameObject.SetActive(true);
        }
        else{
            PlayerPrefs.SetInt("bombs", 0);
        }

        Transform tabsContainer = GameObject.Find("TabsContainer").transform;


        m_tabs = new Transform[tabsContainer.childCount];
        for(int i = 0; i < m_tabs.Length; i++){
            m_tabs[i] = tabsContainer.GetChild(i).FindChild("Collider");
        }

        // Sizes the part colliders to their models and turns the tabs and bombs on.
        EnableColliders();
        
		GameObject configurationObject = GameObject.Find(GameObjectFinder.GlobalConfiguration);
		
		// With no GlobalConfiguration object, ads are shown by default; with one, they are shown
		// only when m_noAds is false.
		if (configurationObject == null) {
			yield return StartCoroutine(ShowAds());
		} else {
			GlobalConfiguration configuration = configurationObject.GetComponent<GlobalConfiguration>();
			
			if (!configuration.m_noAds) {
				yield return StartCoroutine(ShowAds());
			}
			else {
				yield return null;
			}
			
		}
		
    }
	
    private IEnumerator ShowAds(){
        // Ads appear 4 seconds after the screen starts, and OnDisable hides them again.
        yield return new WaitForSeconds(4.0f);
        AdMobUnityPlugin.ShowAds();	
	}
	
	private void OnDisable(){
		AdMobUnityPlugin.HideAds();
	}

    /// <summary>
    /// ChangeBackground sets this before calling ReinterpretAllParts, so the rebuilt parts use the
    /// new part type.
    /// </summary>
    public string BuildingTab{
        get{
            return m_currentBuildingTab;
        }
        set{
            m_currentBuildingTab = value;
        }
    }

    /// <summary>
    /// Entry point of an evolution round. It also creates the animations helper that
    /// activateEvolvingContainer, reactivateElements and fadeSwirl use later. The tab colliders
    /// stay off until EnableColliders runs at the end of the round.
    /// </summary>
    public void fadeElements(){
        animations = new GeneralAnimations(gameObject);
        DisableTabColliders();
        GameObject swirl = GameObject.Find("Swirl");
        swirl.GetComponent<UISprite>().enabled = true;
        swirl.GetComponent<TweenAlpha>().PlayForward();
        // Rotating the swirl for 2.5 s and then calling activateEvolvingContainer is what chains
        // the round; the matching reverse rotation in reactivateElements calls fadeSwirl.
        iTween.RotateBy(swirl, iTween.Hash("amount", new Vector3(0f, 0f, -0.30f), "time", 2.5f, "easetype", "linear", "oncomplete", "activateEvolvingContainer", "oncompletetarget", gameObject));
        this.evolutionSound = true;
        StartCoroutine("playEvolutionSound");
        animations.rotateStage(true);
        float delay = 0;
        // Picked parts leave together after all unpicked ones: with the default 0.15 they go at
        // 1.2 s, while unpicked parts go at 0.15, 0.3, 0.45 s and so on.
        float pickDelay = 8 * m_partDelay;

        int childCount = gameObject.transform.childCount;
        for(int i = 0; i < childCount; i++){
            GameObject robot = gameObject.transform.GetChild(i).gameObject;

            delay += m_partDelay;

            if(!robot.GetComponent<PickController>().m_picked) {
                animations.moveToCenterAndDisappear(robot, delay);
                // Parts the player passed over get fitness 0 and picked ones get 80 and are saved,
                // before the epoch in activateEvolvingContainer builds the next population from
                // them.
                ChangeFitnessOfSelected(i, 0);
            }
            else {
                animations.moveToCenterAndDisappear(robot, pickDelay);
                ChangeFitnessOfSelected(i, 80);
                SaveSelected(i);
            }
        }

        // Reloads the stored bomb count before adding to it.
        if(Application.loadedLevel != (int) GameController.Levels.Tutorial)
            m_numberBombs = PlayerPrefs.GetInt("bombs");
        
        // Each generation is counted here, so every MaxRobotGenerations-th one earns a bomb.
        m_buildGeneration++;
        // Example: the fifth round outside the tutorial resets the counter to 0 and, with 2 stored
        // bombs, activates bomb child 2 and stores 3. At 5 bombs nothing is added, but the counter
        // still resets.
        if(m_buildGeneration == MaxRobotGenerations && Application.loadedLevel != (int) GameController.Levels.Tutorial){
            m_buildGeneration = 0;
            GameObject bomb = GameObject.Find("Bombs");

            if(m_numberBombs < 5){
                bomb.transform.GetChild(m_numberBombs).gameObject.SetActive(true);
                PlayerPrefs.SetInt("bombs", ++m_numberBombs);
                
                string auxMessage = PlayerPrefs.GetString("PopupMessageBomb");
                // Only the first bomb shows the popup, and only while the flag still holds
                // "False".
                if(m_numberBombs == 1 && auxMessage.Contains("False")){
                    PlayerPrefs.SetString("PopupMessageBomb", "True"); 
                    var popup = Instantiate(Resources.Load("PopupMessage")) as GameObject;
                    GameObject backgroundPopup = GameObject.Find("Background");
                    Transform popupTransform  = popup.transform;
                    popupTransform.parent     = backgroundPopup.transform;
                    // Keeps the popup's x and y but puts it at z 0 under Background.
                    popupTransform.localPosition = new Vector3(popupTransform.localPosition.x, popupTransform.localPosition.y, 0);

                    // ChildContainers for modify information
                    GameObject popTitle        = popupTransform.FindChild("Title").gameObject;
                    GameObject popSprite       = popupTransform.FindChild("Sprite").gameObject;
                    GameObject popInfoMessage  = popupTransform.FindChild("InfoMessage").gameObject;
                    GameObject popMedalMessage = popupTransform.FindChild("MedalMessage").gameObject;
                    GameObject medalName       = popupTransform.FindChild("MedalName").gameObject;
                    GameObject popButton       = popupTransform.FindChild("Buttonpopup").gameObject;
                    popButton.GetComponentInChildren<FlowScreen>().nextScreen = FlowScreen.MenuScreen.ClosePopup;

                    // Add Smart localize to all labels
                    popTitle.AddComponent<SmartLocalize>().key = "Bomb.title";
                    popTitle.GetComponent<UILabel>().text      = LanguageManager.Instance.GetTextValue(popTitle.GetComponent<SmartLocalize>().key);
                    // The sprite and message children are hidden, and the medal-name label is
                    // reused for the bomb alert at font size 45.
                    popSprite.SetActive(false);
                    popInfoMessage.SetActive(false);
                    popMedalMessage.SetActive(false);
                    medalName.GetComponent<UILabel>().text     = LanguageManager.Instance.GetTextValue("Bomb.alert1");
                    medalName.GetComponent<UILabel>().fontSize = 45;
                    popup.layer = 8;
                    
                    if(m_numberBombs <= 1) {
                        Renderer[] rendererComponents;
                        // Turns off every renderer under Stage when the popup opens.
                        rendererComponents = GameObject.Find("Stage").GetComponentsInChildren<Renderer>();

                        //deactivate visual objects
                        foreach (Renderer component in rendererComponents) {
                            component.enabled = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cloud tweens are stopped during the evolution animation and restarted in reactivateElements.
    /// </summary>
    private void disableClouds(){
        GameObject clouds = GameObject.Find("Clouds");
        for(int k = 0; k < clouds.transform.childCount; k++){
            Transform cloud = clouds.transform.GetChild(k);
            cloud.GetComponent<TweenPosition>().enabled = false;
        }
    }
    
    private void enableClouds(){
        GameObject clouds = GameObject.Find("Clouds");
        for(int k = 0; k < clouds.transform.childCount; k++){
            Transform cloud = clouds.transform.GetChild(k);
            cloud.GetComponent<TweenPosition>().enabled = true;
        }
    }

    private IEnumerator playEvolutionSound(){
        string[] audioClip = new string[]{ Audio.sounds.ambiant1, Audio.sounds.ambiant3, 
                                            Audio.sounds.ambiant4, Audio.sounds.ambiant5};
        // Random.Range with int arguments excludes the upper bound, so one of the four clips,
        // index 0 to 3, plays at full volume.
        audio.PlayOneShot(Resources.Load(audioClip[Random.Range(0, 4)]) as AudioClip, 1f);

        if(evolutionSound){
            yield return new WaitForSeconds(2.5f);
        }
    }

    /// <summary>
    /// Called by iTween when the swirl's first rotation ends. It shows the loading state, runs one
    /// epoch and rebuilds the parts, then hands over to reactivateElements.
    /// </summary>
    private IEnumerator activateEvolvingContainer(){
        disableClouds();

        if(m_isTutorial){
            // In the tutorial, the fluff and its dialog are hidden during the transition.
            string[] animatedObjects = new string[]{GameObjectFinder.FluffContainer, GameObjectFinder.DialogOverlay, GameObjectFinder.Fluff, "Content"};
            animations.disableObjects(animatedObjects);
        }

        GameObject background = GameObject.Find(GameObjectFinder.Background);
        GameObject container = background.transform.Find(GameObjectFinder.EvolvingContainer).gameObject;
        int childCount = container.transform.childCount;
        // Every generation label starts hidden so that each one can pop in turn below.
        for(int i = 0; i < childCount; i++){
           container.transform.GetChild(i).gameObject.SetActive(false);
        }
        container.SetActive(true);

        GameObject loading = background.transform.FindChild(GameObjectFinder.LoadingStrip).gameObject;
        loading.SetActive(true);

        // There is one iteration per container child; each looks for a "Gen" label numbered from 1
        // (i = 0 finds "Gen1") and pops it only if it carries the EvolvingNumber tag.
        for(int i = 0; i < childCount; i++){
            Transform numberTransform = container.transform.FindChild("Gen" + (i + 1));
            if(numberTransform != null && numberTransform.tag == "EvolvingNumber"){
                animations.pop(numberTransform.gameObject);
                yield return new WaitForSeconds(m_transitionGen);
            }

            // The epoch runs once, before the first part is rebuilt, so every rebuilt part comes
            // from the new population.
            if(i == 0){
                PartsPopulation partCreator = GameObject.Find(GameObjectFinder.PartsPopulation).GetComponent<PartsPopulation>();
                partCreator.RunEpoch(m_currentBuildingTab);
            }

            CreateNewPart(gameObject.transform.GetChild(i), i);
        }
        
        // Outside the tutorial, parts 8 and 9 also exist and are rebuilt here.
        if(!m_isTutorial) {
            CreateNewPart(gameObject.transform.GetChild(8), 8);
            CreateNewPart(gameObject.transform.GetChild(9), 9);
        }
        
        container.SetActive(false);

        reactivateElements();

        // Waits 2.5 s, the length of the swirl's return rotation started in reactivateElements,
        // before the colliders come back.
        yield return new WaitForSeconds(2.5f);
        EnableColliders();
	}

    private void reactivateElements(){
        GameObject loading = GameObject.Find(GameObjectFinder.LoadingStrip);
        // Re-enables and resets the overlay tween so it starts over the next time the loading
        // strip shows.
        loading.transform.FindChild(GameObjectFinder.Overlay).GetComponent<TweenScale>().enabled = true;
        loading.transform.FindChild(GameObjectFinder.Overlay).GetComponent<TweenScale>().Reset();
        loading.SetActive(false);
        enableClouds();

        float delay = 0f;
        for(int i = 0; i < gameObject.transform.childCount; i++){
            GameObject robot = gameObject.transform.GetChild(i).gameObject;

            // Unpicked parts come back staggered at 0, 0.15, 0.3 s and so on; picked ones come
            // back at 1.2 s and are cleared of their picked state and spin.
            if(!robot.GetComponent<PickController>().m_picked) {
                popAndTranslate(robot, m_partContainerPositions[i].x, m_partContainerPositions[i].y, delay);
            }
            else {
                popAndTranslate(robot, m_partContainerPositions[i].x, m_partContainerPositions[i].y, 1.2f);
                restartRobot (robot);
            }

            delay += 0.15f;
        }

        animations.rotateStage(false);
        
        GameObject swirl = GameObject.Find("Swirl");
        swirl.GetComponent<TweenAlpha>().PlayReverse();
        evolutionSound = false;
        StartCoroutine("playEvolutionSound");

        // Rotates the swirl by +0.30 to undo the -0.30 from fadeElements; when it completes,
        // fadeSwirl is called.
        iTween.RotateBy(swirl, iTween.Hash("amount", new Vector3(0f,0f,0.30f), "time", 2.5f, "easetype", "linear", "oncomplete", "fadeSwirl", "oncompletetarget", gameObject));

        // XP is granted once per completed round.
        XPManager.addGenerationXP();

        // Every renderer under this stage is hidden only when all four conditions hold at once.
        if(Application.loadedLevel != (int) GameController.Levels.Tutorial 
            && m_numberBombs <= 1 
            && m_activateParts 
            && m_buildGeneration == MaxRobotGenerations){
            Renderer[] rendererComponents;
            rendererComponents = GetComponentsInChildren<Renderer>();
            //deactivate visual objects
            foreach (Renderer component in rendererComponents) {
                component.enabled = false;
            }
        }
    }

    /// <summary>
    /// Keeps the camera's x and width and replaces only its y and height, in viewport units.
    /// </summary>
    private void changeViewport(float y, float height){
        //resize viewport of Camera
        Camera cam = GameObject.Find("Main Camera").camera;
        Rect rect_camera = cam.rect;
        cam.rect = new Rect(rect_camera.x, y, rect_camera.width, height);
    }

    /// <summary>
    /// Last callback of a round, run when the swirl's return rotation ends.
    /// </summary>
    private IEnumerator fadeSwirl(){
        GameObject swirl = GameObject.Find("Swirl");
        swirl.GetComponent<UISprite>().enabled = false;

        if(m_isTutorial){
            animations.pop("DialogOverlay");
            yield return new WaitForSeconds(0.6f);

            // The first finished tutorial round makes this 2. At 5, all stage colliders are turned
            // off and the step-five hand appears; at 7, bomb and part colliders go off and the
            // assemble step starts; any other value just shows the next dialog.
            m_tutorialGeneration++;
            if(m_tutorialGeneration == 5){
                bool achievement = true;
                Collider[] colls;
                colls = GameObject.Find("Stage").GetComponentsInChildren<Collider>();

                foreach (Collider col in colls) {
                    col.enabled = false;
                }
                stepFiveAnimations();
            }
            else if(m_tutorialGeneration == 7){
                DisableBombColliders();
                DisablePartColliders();
                //show new dialog and allow the user can build BODYPART
                stepEightAnimations();
            }
            else{
                yield return StartCoroutine(changeText());
            }
        }

        //enable Part Tab!! 
        if(Application.loadedLevel != (int) GameController.Levels.Tutorial){
            GameObject bodyTab = GameObject.Find("BodyTab");
            bodyTab.transform.FindChild("Collider").gameObject.SetActive(true);

            GameObject headTab = GameObject.Find("HeadTab");
            headTab.transform.FindChild("Collider").gameObject.SetActive(true);		
        }
    }

    /// <summary>
    /// Tutorial step that shows the assemble button and a hand pointer drawn by its own camera.
    /// </summary>
    public void stepEightAnimations(){
		//activate Create Button
		GameObject menuContainer = GameObject.Find("MenuContainer");

		menuContainer.transform.FindChild("AssembleButton").gameObject.SetActive(true);
		

        //render(group) fluff,textbox y hand
        Camera front = GameObject.Find("Main Camera").GetComponent<Camera>();
        // The hand camera gets a higher depth than the main camera, so it draws on top of it, over
        // the lower 85% of the screen.
        front.depth = 5;

        GameObject camera = GameObject.Find("HandCamera");
        camera.GetComponent<Camera>().depth = 6;
        camera.GetComponent<Camera>().rect = new Rect (0f,0f,1f, .85f);
        camera.transform.localPosition = new Vector3 (camera.transform.position.x, -0.6f, camera.transform.position.z);

                //create GameObject for hand on the Background
        GameObject handPointer = GameObject.Instantiate(hand, new Vector3(0.8f, -0.4f,0),  Quaternion.Euler(0, 90, 90)) as GameObject;
        TweenPosition handTween = handPointer.GetComponent<TweenPosition>();
        handTween.enabled = true;

        handPointer.name = GameObjectFinder.RobotHand;
        handPointer.transform.parent = GameObject.Find(GameObjectFinder.HandStage).transform;

        //find HandContainer and start TweenPosition in loop on x
        handPointer.transform.localScale = new Vector3(1f,1f,1f);
        // The hand slides along x between 1.5 and 2.1 local units.
        handTween.from = new Vector3(1.5f, -2.5f, 0f);
        handTween.to = new Vector3(2.1f, -2.5f, 0f);

        StartCoroutine(changeText());
    }

    /// <summary>
    /// Tutorial step that shows a looping hand pointer and sets m_finishStepFiveAnimations so that
    /// changeText unlocks the body tab.
    /// </summary>
    public void stepFiveAnimations(){
        //create GameObject for hand on the Background
        GameObject handPointer = GameObject.Instantiate(hand, new Vector3(-0.5f, 0f,0),  Quaternion.Euler(300, 100, 90)) as GameObject;
        handPointer.name = GameObjectFinder.RobotHand;
        handPointer.transform.localScale = new Vector3(4f,4f,4f);
        TweenPosition handTween = handPointer.GetComponent<TweenPosition>();
        handTween.enabled = true;
        handPointer.transform.parent = GameObject.Find("HandStage").transform;

        //find HandContainer and start TweenPosition in loop on y
        handPointer.transform.localPosition = new Vector3(-3.1f, 1.7f, 0f);
        handTween.from = new Vector3(-2.9f, 1.5f, 0f);
        handTween.to = new Vector3(-2.9f, 2.1f, 0f);

        m_finishStepFiveAnimations = true;
        StartCoroutine(changeText());
    }

    /// <summary>
    /// Shows the tutorial dialog for the current m_tutorialGeneration and pops the fluff, then may
    /// unlock the body tab.
    /// </summary>
    public IEnumerator changeText(){
        GameObject contentObject = GameObject.Find("Content");
        
        if(contentObject != null){
            UILabel label = contentObject.GetComponent<UILabel>();
            if(label != null){
                label.text = string.Empty;
                LanguageManager thisLanguageManager = LanguageManager.Instance;
                // The key is built from the generation; for example, generation 3 reads
                // "Tutorial2.dialog3".
                label.text = thisLanguageManager.GetTextValue("Tutorial2.dialog" + m_tutorialGeneration);

                // Generation 2 gives index 0, "thumbs"; 5 gives 3, "normal"; 6 wraps back to
                // "thumbs". C# % keeps the sign, so this needs a generation of at least 2, which
                // holds for the calls made from fadeSwirl.
                string fluffName = fluffOrder[(m_tutorialGeneration - 2) % fluffOrder.Length];
                fluff.GetComponent<UISprite>().spriteName = "help_teddy_" + fluffName;
                yield return StartCoroutine(animations.popFluff());
                yield return new WaitForSeconds(0.0f);
            }
        }

        // With AutoComplete, the flag is cleared after one activation; otherwise it stays set, and
        // each later call activates the tab again.
        if(AutoCompleteText.AutoComplete && m_finishStepFiveAnimations){
            activateTabsBar();
            m_finishStepFiveAnimations = false;
        }
        
        if(m_finishStepFiveAnimations){
            activateTabsBar();
        }
    }

    private void activateTabsBar(){
        GameObject bodyTab = GameObject.Find("BodyTab");
        Transform auxTransform = bodyTab.transform;

        //activate BodyTab
        auxTransform.FindChild("Collider").gameObject.SetActive(true);

        //encrease visibility
        auxTransform.FindChild("Label").GetComponent<UIPanel>().alpha = 1.0f;

        //hide yellow Line
        auxTransform.GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// Scales the part back to 1 over 1 s and moves it to its local slot over 0.7 s, both after the
    /// same delay.
    /// </summary>
    private void popAndTranslate(GameObject robot, float xPos, float yPos, float delay){
        iTween.ScaleTo(robot, iTween.Hash("scale", new Vector3(1f,1f,1f), "time", 1f, "easetype", "linear", "delay", delay));
        iTween.MoveTo(robot, iTween.Hash("islocal", true, "position", new Vector3(xPos, yPos, 0f), "time", 0.7f, "easetype", "linear", "delay", delay));
        Transform phenom = robot.transform.GetChild(0).GetChild(0).GetChild(0).transform;
        if(m_currentBuildingTab == PartType.Head){
            phenom.localEulerAngles = new Vector3(-15, 0, 0);
        }
    }

    /// <summary>
    /// Clears the picked state, stops spinning and resets rotation so the part starts the next
    /// round unselected and upright.
    /// </summary>
    private void restartRobot(GameObject robot){
        robot.GetComponent<PickController>().m_picked = false;
        robot.GetComponent<Spin>().enabled = false;
        robot.transform.rotation = Quaternion.identity;
    }

	/// <summary>
	/// Rebuilds every part for the current BuildingTab, then refits the colliders to the new
	/// models.
	/// </summary>
	public void ReinterpretAllParts(){

        int numberParts = m_isTutorial ? 8 : 10;
		for(int i = 0; i < numberParts; i++) {
			CreateNewPart(gameObject.transform.GetChild(i), i);
		}

	    EnableColliders();
	}

	private void CreateNewPart(Transform partTopContainer, int idx){

        // Part models live two levels below the container; the previous model is the first child
        // there.
        Transform partContainer = partTopContainer.GetChild(0).GetChild(0);

		// DestroyImmediate removes the old model at once instead of at the end of the frame, so it
		// never sits beside the new one.
		if(partContainer.childCount > 0)
			DestroyImmediate(partContainer.GetChild(0).gameObject);

		PartsPopulation partCreator = GameObject.Find(GameObjectFinder.PartsPopulation).GetComponent<PartsPopulation>();
        GameObject partInstance = partCreator.CreatePhenom(m_currentBuildingTab, idx, partContainer);

        partInstance.transform.localScale = Vector3.one;
		// The whole model hierarchy goes onto the 3DModel layer.
		SetLayerRecursively(partInstance, LayerMask.NameToLayer("3DModel"));
	}

    public void DisableBombColliders(){
        if(!m_isTutorial && GameObject.Find("Bombs")){
            GameObject bombs = GameObject.Find(GameObjectFinder.Bombs);
            Collider[] colls = bombs.GetComponentsInChildren<Collider>();

            foreach (Collider col in colls) {
                col.enabled = false;
            }
        }
    }

    public void DisablePartColliders(){
        GameObject stage = GameObject.Find("Stage");
        BoxCollider[] boxColliders = stage.GetComponentsInChildren<BoxCollider>();
        
        foreach (var collider in boxColliders) {
            collider.enabled = false;
        }
    }

    public void DisableTabColliders(){
        for(int i = 0; i < m_tabs.Length; i++){
            BoxCollider co = m_tabs[i].GetComponent<BoxCollider>();
            co.enabled = false;
        }
    }

    /// <summary>
    /// Counterpart to the Disable methods: it turns the bombs (outside the tutorial), part
    /// colliders and tab colliders back on, and clears picks.
    /// </summary>
    private void EnableColliders(){

        if(Application.loadedLevel != (int) GameController.Levels.Tutorial && 
            GameObject.Find(GameObjectFinder.Bombs) != null){
            GameObject bombs = GameObject.Find(GameObjectFinder.Bombs);
            Collider[] colls = bombs.GetComponentsInChildren<Collider>();

            foreach (Collider col in colls) {
                col.enabled = true;
            }
        }

        GameObject stage = GameObject.Find("Stage");
        BoxCollider[] boxColliders = stage.GetComponentsInChildren<BoxCollider>();
        
        foreach (BoxCollider col in boxColliders) {
            // Each box is resized to the part's bounds, measured in world space and converted to
            // the parent's local space; only the size changes, not the center.
            Bound boundPart = new Bound(col.transform.gameObject);
            Vector3 localMax = col.transform.parent.InverseTransformPoint(boundPart.GetMax());
            Vector3 localMin = col.transform.parent.InverseTransformPoint(boundPart.GetMin());
            
            col.size = localMax - localMin;
            col.enabled = true;
        }

        PickController.Reset();

        for(int i = 0; i < m_tabs.Length; i++){
            BoxCollider co = m_tabs[i].GetComponent<BoxCollider>();
            co.enabled = true;
        }
    }

    /// <summary>
    /// Fitness is stored in PartsPopulation per tab and index.
    /// </summary>
    private void ChangeFitnessOfSelected(int idx, int val){
        PartsPopulation partCreator = GameObject.Find(GameObjectFinder.PartsPopulation).GetComponent<PartsPopulation>();
        partCreator.SetPartFitness(m_currentBuildingTab, idx, val);
    }

    private void SaveSelected(int idx){
        PartsPopulation partCreator = GameObject.Find(GameObjectFinder.PartsPopulation).GetComponent<PartsPopulation>();
        partCreator.SavePart(m_currentBuildingTab, idx);
    }

    /// <summary>
    /// Depth-first: sets the layer on obj, then on each child and its children.
    /// </summary>
    private void SetLayerRecursively(GameObject obj, int newLayer){
        if(obj != null){
            obj.layer = newLayer;
            foreach(Transform child in obj.transform){
                if(child != null){
                    SetLayerRecursively(child.gameObject, newLayer);
                }
            }
        }
    }
    
    /// <summary>
    /// Lays slots out left to right in steps of 2, starting at x -2.1 in the tutorial or -4.1
    /// otherwise, at y 1.25. Once x passes 3.9, it restarts at the left on a lower row, y -0.7 in
    /// the tutorial or -1.25 otherwise. Every later wrap reuses that lower y, so there are at most
    /// two distinct rows.
    /// </summary>
    private void CalculatePartsPosition() {
        float tutorialStartX = -2.1f;
        float normalStartX = -1.0f - 3.1f;
        var xPos = m_isTutorial ? tutorialStartX : normalStartX;
        float yPos = 1.25f;

        for(int i = 0; i < transform.childCount; i++){
            if(xPos > 3.9f){
                xPos = m_isTutorial ? tutorialStartX : normalStartX;
                yPos = m_isTutorial ? -0.7f : -1.25f;
            }

            m_partContainerPositions[i] = new Vector2(xPos, yPos);
            xPos += 2;
        }
    }
}
