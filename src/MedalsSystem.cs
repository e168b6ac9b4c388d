/*
 * Shows a popup when a medal is earned, stores earned medals in PlayerPrefs and rebuilds them as
 * objects in the trophy room. PopupMessage builds one popup under FakeBackground or Background. If
 * the medal number is already stored, it shows a generic mastered message. Otherwise it fills in
 * the medal's sprite and name and calls SaveMedal. SaveMedal keys each name by its medal number
 * and raises "counter", which LoadMedals walks from 1 to create each medal through CreateMedal.
 * CheckExistence creates the MedalsSystem prefab when no object of that name is found.
 */
using UnityEngine;

/// <summary>
/// This class manage the behaviours of the system of medals.
/// </summary>
public class MedalsSystem : MonoBehaviour  
{

    /// <summary>
    /// Constructor of MedalsSystem.
    /// </summary>
	public MedalsSystem()
    {
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Keeps this object when a new scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

   /// <summary>
   /// Pops the up message when you obtain a new medal!.
   /// </summary>
   /// <param name="name">Name.</param>
   /// <param name="numberMedal">Number medal.</param>
   public static void PopupMessage(string name, int numberMedal)
    {
        GameObject background = null;
        GameObject popupMessage = null;
        // While a popup is already in the scene, this call does nothing, so a medal earned then is
        // neither shown nor saved here.
        if (GameObject.Find("PopupMessage") == null)
        {
            popupMessage = Instantiate(Resources.Load("PopupMessage")) as GameObject;
            popupMessage.name = "PopupMessage";
            // FakeBackground takes priority when both backgrounds exist.
            if (GameObject.Find("FakeBackground") != null)
            {
                background = GameObject.Find("FakeBackground");
            }
            else
            {
                background = GameObject.Find("Background");
            }
            popupMessage.transform.parent = background.transform;
            // Sets only the local z to zero after parenting and keeps the prefab's local x and y.
            popupMessage.transform.localPosition = new Vector3(popupMessage.transform.localPosition.x, popupMessage.transform.localPosition.y, 0f);

            // A stored entry for this number means the medal was earned before. This branch hides
            // the medal sprite, uses the normal teddy sprite and saves nothing.
            if(CheckExistenceMedal(numberMedal))
            {
                GameObject infoMessage = popupMessage.transform.FindChild("InfoMessage").gameObject;
                GameObject medalMessage = popupMessage.transform.FindChild("MedalMessage").gameObject;
                GameObject medalName = popupMessage.transform.FindChild("MedalName").gameObject;
                GameObject medalSprite = popupMessage.transform.FindChild("Sprite").gameObject;
                GameObject fluffSprite = popupMessage.transform.FindChild("Fluff").gameObject;
                
                if (infoMessage.GetComponent <UILabel>() != null)
                {
                    infoMessage.GetComponent<UILabel>().text = LanguageManager.Instance.GetTextValue("Popup.mastered");
                }
                if (medalName.GetComponent<UILabel>() != null)
                {
                    medalName.GetComponent<UILabel>().fontSize = 45;
                    medalName.GetComponent<UILabel>().text = LanguageManager.Instance.GetTextValue("Popup.basics");
                }
                if (medalMessage.GetComponent<UILabel>() != null)
                {
                    medalMessage.GetComponent<UILabel>().text = LanguageManager.Instance.GetTextValue("Popup.genetic");
                }
                medalSprite.GetComponent<UISprite>().enabled = false;
                fluffSprite.GetComponent<UISprite>().spriteName = "help_teddy_normal";
            }
            else
            {
                GameObject medalName = popupMessage.transform.FindChild("MedalName").gameObject;
                GameObject medalSprite = popupMessage.transform.FindChild("Sprite").gameObject;
                GameObject fluffSprite = popupMessage.transform.FindChild("Fluff").gameObject;

                // The sprite name is looked up with English active, so it is the same in every
                // language. The current language is restored before the label text is read, so the
                // medal name shows in the player's language.
                string currentLanguage = LanguageManager.Instance.language;
                LanguageManager.Instance.ChangeLanguage("en");

                medalSprite.GetComponent<UISprite>().spriteName = LanguageManager.Instance.GetTextValue(name);


                LanguageManager.Instance.ChangeLanguage(currentLanguage);

                if (medalName.GetComponent<UILabel>() != null)
                {
                    medalName.GetComponent<UILabel>().text = LanguageManager.Instance.GetTextValue(name);
                }

                fluffSprite.GetComponent<UISprite>().spriteName = "help_teddy_thumbs";
                // Only a medal shown for the first time is saved.
                SaveMedal(name, numberMedal);
            }
        }
    }

   /// <summary>
   /// Creates the medal in trophie room.
   /// </summary>
   /// <param name="name">Name.</param>
   /// <param name="offset">Offset.</param>
   public static void CreateMedal(string name, float offset)
    {
        GameObject medal = null;
        GameObject stage = null;
        medal = Instantiate(Resources.Load("Medal")) as GameObject;
        medal.name = "Medal";
        stage = GameObject.Find("Stage");
        medal.transform.parent = stage.transform;
        // The offset shifts the world x position and is applied after parenting to Stage.
        medal.transform.position = new Vector3(medal.transform.position.x + offset, medal.transform.position.y, medal.transform.position.z);
        medal.transform.localScale = new Vector3(240f, 240f, 0f);

        // Same English lookup for the sprite name as in PopupMessage, with the language restored
        // before the label is filled.
        string currentLanguage = LanguageManager.Instance.language;
        LanguageManager.Instance.ChangeLanguage("en");

        GameObject sprite = medal.transform.FindChild("Sprite").gameObject;
        sprite.GetComponent<UISprite>().spriteName = LanguageManager.Instance.GetTextValue(name);

        LanguageManager.Instance.ChangeLanguage(currentLanguage);

        GameObject label = medal.transform.FindChild("Label").gameObject;
        if (label.GetComponent<UILabel>() != null)
        {
            label.GetComponent<UILabel>().text = LanguageManager.Instance.GetTextValue(name);

        }
    }

   /// <summary>
   /// Saves the medal.
   /// </summary>
   /// <param name="name">Name.</param>
   /// <param name="numberMedal">Number medal.</param>
   public static void SaveMedal(string name, int numberMedal)
    {
        // "counter" holds the highest medal number saved, so LoadMedals, which shows numbers 1 to
        // counter, reaches a medal saved before a higher one too.
        PlayerPrefs.SetInt("counter", Mathf.Max(numberMedal, PlayerPrefs.GetInt("counter")));
        // The name is stored under its number as a string, for example medal 3 under "3". Saving
        // the same number again overwrites the earlier name.
        PlayerPrefs.SetString(numberMedal.ToString(), name);
    }

   /// <summary>
   /// Loads the medals.
   /// </summary>
   public static void LoadMedals()
    {
        // A missing "counter" reads as 0, so no medals are created. A number below counter that
        // was never saved reads as an empty string and is still passed to CreateMedal.
        for(int i = 1; i <= PlayerPrefs.GetInt("counter"); i++)
        {
            // The offset starts at zero on each pass, so it takes only three values: i=1 gives 0,
            // even i gives -0.75 and odd i from 3 gives +0.75.
            float offset = 0f;
            string medal = PlayerPrefs.GetString(i.ToString());
            if(i != 1)
            {
                if (i % 2 == 0)
                {
                    offset -= .75f;
                }
                else
                {
                    offset += .75f;
                }
            }
            CreateMedal(medal, offset);
        }
    }

   /// <summary>
   /// Checks the existence medal.
   /// </summary>
   /// <returns><c>true</c>, if existence medal was checked, <c>false</c> otherwise.</returns>
   /// <param name="numberMedal">Number medal.</param>
   public static bool CheckExistenceMedal(int numberMedal)
   {
        // GetString returns an empty string for a missing key, so any non-empty stored name counts
        // as earned.
        if (PlayerPrefs.GetString(numberMedal.ToString()) != string.Empty)
        {
            return true;
        }
        return false;
   }

   /// <summary>
   /// Checks the existence.
   /// </summary>
   public static void CheckExistence()
    {
        if (GameObject.Find("MedalsSystem") == null)
        {
            // The new object gets the name the Find above looks for, so a later call does not
            // create a second one.
            Instantiate(Resources.Load("MedalsSystem")).name = "MedalsSystem";
        }
    }
}
