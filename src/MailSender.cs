/*
 * On click, grows the parent to 1.1 scale over half a second and waits for it. It then calls a
 * static Java launchMail method with text, the model.stl path and the current Unity activity.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class MailSender : MonoBehaviour {

    private string name = string.Empty;

    IEnumerator OnClick()
    {
        iTween.ScaleTo(gameObject.transform.parent.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.5f);
        yield return new WaitForSeconds(0.5f);

        // Only the path is built here; the file is neither created nor checked.
        string filePath = Application.persistentDataPath + "/model.stl";
        
        AndroidJavaClass androidJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = androidJc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass jc = new AndroidJavaClass("com.example.emailsender.MainActivity");

        jc.CallStatic("launchMail",new object[]{string.Empty,"Model", "This is the model sent from unity app\n The shapeways link to your model can be found at: ",filePath,jo});
    }
}
