using UnityEngine;
using System.Collections;

/// <summary>
/// Manage the modal windows.
/// </summary>
public class ModalManager {

    /// <summary>
    /// Initializes a new instance of the <see cref="ModalManager"/> class.
    /// </summary>
    public ModalManager()
    { }

   /// <summary>
   /// Raises the open modal event.
   /// </summary>
   public static void openModal()
    {
        // toggle off the stage
        GameObject stage = GameObject.Find("Stage");
      
        // GameObject.Find returns only active objects. That is why closeModal reaches the hidden
        // Stage through its parent path instead.
        if (stage != null)
            stage.SetActive(false);

        GameObject background = GameObject.Find("Background");

        // Background or FakeBackground must exist, with PopupMessage/Buttonpopup/Collider under
        // it, or the lines below throw.
        if (background == null)
            background = GameObject.Find("FakeBackground");

        Transform popupMessage = background.transform.FindChild("PopupMessage");

        Transform buttonPopup = popupMessage.transform.FindChild("Buttonpopup");

        Transform collider = buttonPopup.transform.FindChild("Collider");

        // Click handling moves from FlowScreen to closing the popup. Each call adds one more
        // CloseTutorialPopup.
        collider.GetComponent<FlowScreen>().enabled = false;
        
        collider.gameObject.AddComponent<CloseTutorialPopup>();
    }

    public static void closeModal()
    {
        // Destroyed immediately, so a later Find in the same frame no longer sees it, and
        // MedalsSystem.PopupMessage can create a new one.
        GameObject.DestroyImmediate(GameObject.Find("PopupMessage"));
        
        // The parent of the stage
        Transform UIroot = GameObject.Find("UI Root (3D)").transform;

        // The stage
        GameObject stageGameObject = UIroot.FindChild("Panel").transform.FindChild("Stage").gameObject;

        // Fixes the problem on blur
        if (stageGameObject != null && stageGameObject.activeSelf == false)
            stageGameObject.SetActive(true);
    }
    
    public static IEnumerator openModalFailConnection()
    {
        Debug.Log(" fail antes ");
        GameObject fakeBackground = GameObject.Find("FakeBackground");
        fakeBackground.transform.FindChild("PopupMessage").gameObject.SetActive(true);
        // The alpha is set a frame after activation. transform.FindChild finds the child even
        // while it is inactive.
        yield return new WaitForSeconds(0.0f);
        fakeBackground.transform.FindChild("PopupMessage").GetComponent<UIPanel>().alpha = 1.0f;
        Debug.Log(" fail despues ");
    }
}
