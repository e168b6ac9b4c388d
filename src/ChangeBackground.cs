/*
 * Handles a click on a build-screen tab. It checks that the tab can be switched, marks it as
 * selected by hiding its sprite, swaps the label colors and tells the Stage's BuildFlow to rebuild
 * all parts for the body or head type. In the tutorial it also re-enables the stage colliders and
 * removes the hand pointer; on the first body tab click it shows all parts and the next dialog.
 */
using UnityEngine;

public class ChangeBackground : MonoBehaviour
{
    /// <summary>
    /// Kept per component, so the tutorial's first body-tab setup runs once for this tab.
    /// </summary>
    private bool tutorialTabClicked = false;

    private void OnClick()
    {
        // Don't perform the click operation when the tab is locked, not typing or hiding
        bool hidingTabs = transform.parent.GetComponent<UISprite>().alpha == 0;
        if(IsTabLocked() || !TypewriterEffect.Instance.isTyping() || hidingTabs)
            return;
        
        // Every tab sprite is shown again, and only the clicked one is hidden.
        HideTabColor();

        PickController.Reset();
        string tabName = transform.parent.name;
        GameObject buildStage = GameObject.Find("Stage");
        BuildFlow flowBuild = buildStage.GetComponent<BuildFlow>();
        bool isTutorial = Application.loadedLevel == (int) GameController.Levels.Tutorial;
        if(isTutorial){
            /*In the begining of teh Flow, the collider of the stage is disabled, this means
            that the clicks in the stage make no efect, when the user click in the tabs
            we reactivate the colliders again*/
            Collider[] coll;
            coll = GameObject.Find("Stage").GetComponentsInChildren<Collider>();

            foreach (Collider col in coll) {
                col.enabled = true;
            }
            Destroy(GameObject.Find("RobotHand"));
        }

        Debug.Log(tabName);
        Debug.Log(isTutorial);
        Debug.Log(tutorialTabClicked);
        
        if(tabName == "BodyTab"){
            ChangeColorText();
            //parts for the as BODY
            flowBuild.BuildingTab = PartType.Body;
            flowBuild.ReinterpretAllParts();
            if(isTutorial && !tutorialTabClicked){
                tutorialTabClicked = true;
                //activate all of the parts in the screen
                for(int i = 0; i < buildStage.transform.childCount; i++){
                    GameObject robot = buildStage.transform.GetChild(i).gameObject;
                    robot.SetActive(true);
                }

                //Change the FLUFF message
                if(GameObject.Find("Content").GetComponent<UILabel>() != null){
                    UILabel buildContent = GameObject.Find("Content").GetComponent<UILabel>();
                    buildContent.text = string.Empty;
                    LanguageManager thisLanguageManager = LanguageManager.Instance;
                    // Dialog key for this tutorial moment; the typewriter is restarted to animate
                    // it.
                    buildContent.text = thisLanguageManager.GetTextValue("Tutorial2.dialog5-2");
                    GameObject activateTextFluff = GameObject.Find("Content");
                    activateTextFluff.GetComponent<TypewriterEffect>().Start();
                }
            }
        }
        else if(tabName == "HeadTab"){
            ChangeColorText();
            //parts for the HEAD
            flowBuild.BuildingTab = PartType.Head;
            flowBuild.ReinterpretAllParts();
            for(int i = 0; i < buildStage.transform.childCount; i++){
                Transform child = buildStage.transform.GetChild(i);
                // Head models get the same -15 degree tilt that BuildFlow applies at start.
                child.GetChild(0).GetChild(0).GetChild(0).localEulerAngles = new Vector3(-15,0,0);
            }
        }
    }

    /// <summary>
    /// Swaps the two labels' colors. Because the selected tab can't be clicked again, each accepted
    /// click alternates which label holds the highlight color.
    /// </summary>
    private void ChangeColorText() {

        Transform container = transform.parent.parent;
        UILabel body = container.FindChild("BodyTab").FindChild("Label").GetComponent<UILabel>();
        UILabel head = container.FindChild("HeadTab").FindChild("Label").GetComponent<UILabel>();

        Color backupColor = body.color;
        body.color = head.color;
        head.color = backupColor;
    }

    private bool IsTabLocked() {
        
        Transform container = transform.parent;

        // A tab counts as locked while its "Lock" child is active.
        GameObject lockObject = container.FindChild("Lock").gameObject;
        return lockObject.activeSelf;
    }

    private void HideTabColor(){
        Transform bodyParent = transform.parent.parent;
        int childCount = bodyParent.childCount;
        for(int i = 0; i < childCount; i++){
            Transform tab = bodyParent.GetChild(i);
            tab.GetComponent<UISprite>().alpha = 255;
        }

        transform.parent.GetComponent<UISprite>().alpha = 0;
    }
}
