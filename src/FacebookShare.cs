/*
 * A button script whose effect depends on the chosen action. For Post, Awake loads the screenshot
 * bytes in RobotViewFlow.s_screenshootBytes into the "Picture" texture and hides the 3D UI root,
 * the dialog label and the menu overlay. On click, both modal buttons lose their colliders. Cancel
 * then hides the modal, re-shows what Awake hid and loads RobotView. Post only yields. OpenModal
 * has no branch in either method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookShare : MonoBehaviour {
    public PerformAction action;

    private UITexture picture;

    public enum PerformAction
    {
        Post,
        Cancel,
        OpenModal
    };

    IEnumerator OnClick()
    {
        // Disabling both colliders first blocks further clicks on either button while the action
        // runs; nothing here turns them back on.
        GameObject.Find("CancelButton").GetComponentInChildren<Collider>().enabled = false;
        GameObject.Find("PostButton").GetComponentInChildren<Collider>().enabled = false;

        if(action == PerformAction.Post)
        {
            yield return new WaitForSeconds(0.0f);
        }
        else if(action == PerformAction.Cancel)
        {
            GameObject.Find("FacebookModal").SetActive(false);
            foreach(Renderer rend in GameObject.Find("UI Root (3D)").GetComponentsInChildren<Renderer>())
                rend.enabled = true;
            GameObject.Find("DialogContainer").GetComponentInChildren<UILabel> ().enabled = true;
            GameObject.Find("MenuOverlay").GetComponent<UISprite>().enabled = true;

            Application.LoadLevel("RobotView");
        }
    }

    void Awake()
    {
        if(action == PerformAction.Post)
        {
            generatePictureEditor();
            Debug.Log("FB.Init was executed");
        }
    }

    void generatePictureEditor()
    {
        UITexture currentPicture = GameObject.Find("FakeBackground").transform.FindChild("Poster").GetComponent<UITexture>();
        // The constructor size is only a start, since LoadImage resizes the texture to the image
        // it decodes.
        Texture2D tex = new Texture2D(currentPicture.width,currentPicture.height);
        tex.LoadImage(RobotViewFlow.s_screenshootBytes);
        tex.Compress(false);

        picture = GameObject.Find("Picture").GetComponent<UITexture>();
        float inipicHeight = picture.gameObject.GetComponent<UIStretch>().relativeSize.y;
        // Keeps the stretch height and sets the width to height times the poster's aspect ratio,
        // for example 800 by 600 with height 0.6 gives width 0.8.
        picture.gameObject.GetComponent<UIStretch>().relativeSize= new Vector2(currentPicture.width * inipicHeight / currentPicture.height,inipicHeight );
        picture.mainTexture = tex;
      
        foreach (Renderer rend in GameObject.Find("UI Root (3D)").GetComponentsInChildren<Renderer>())
            rend.enabled = false;
        GameObject.Find("DialogContainer").GetComponentInChildren<UILabel> ().enabled = false;
        GameObject.Find("MenuOverlay").GetComponent<UISprite>().enabled = false;
    }
}
