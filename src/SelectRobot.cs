using UnityEngine;

public class SelectRobot : MonoBehaviour {

	public int m_index;
	public string m_keyName;

	/// <summary>
	/// Static, so the count is shared by every SelectRobot and survives scene reloads; it tracks
	/// how far the pick dialog has advanced.
	/// </summary>
	private static int nClicks = 0;

	void OnClick()
	{
		// Set the new robot
		PlayerPrefs.SetInt(m_keyName, m_index);

        //Now have to change the text to the corresponding.
        //get the text object and change the text.
        //get the current level number
        nClicks++;
        int currentLevel = LevelCalculator.LevelNumber();
        // The first pick moves on to the body choice. The second saves the current scene for the
        // back button, opens RobotView and restarts the count.
        if (nClicks == 1)
        {
            transform.parent.GetComponent<ChooseFlow>().ShowBody();
        }
        else if (nClicks > 1)
        {
            PlayerPrefs.SetInt("lastScene", Application.loadedLevel);
            Application.LoadLevel("RobotView");
            nClicks = 0;
        }
        changeDialog();
        
	}

    void changeDialog(){
        if(GameObject.Find("Content").GetComponent<UILabel>() != null)
        {
            //If we found the the UI lable
            UILabel currentLable =  GameObject.Find("Content").GetComponent<UILabel>();
            //Clear it
            currentLable.text = string.Empty;
            //Change it to the dialog value
            LanguageManager LM = LanguageManager.Instance;
            // Runs after the reset too, so one pick shows "Choose.dialog2" and two picks show
            // "Choose.dialog1".
            currentLable.text =LM.GetTextValue("Choose.dialog" + (nClicks + 1));
            TypewriterEffect.Instance.font = TypewriterEffect.TypeTex.Dinamic;
            TypewriterEffect.Instance.Reset();
            TypewriterEffect.Instance.Start();
        }
    }

}
