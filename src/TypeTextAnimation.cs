using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// Types the localized "Intro.01" text into this UILabel one character every 0.1 s. OnGUI draws one
/// button per available language.
/// </summary>
public class TypeTextAnimation : MonoBehaviour {


	private string text = " ";
	private UILabel   textLavel;
	public GUISkin customSkin;
	private LanguageManager thisLanguageManager;

	// Use this for initialization
	void Start () {
	    thisLanguageManager = LanguageManager.Instance;
	    text = thisLanguageManager.GetTextValue ("Intro.01");

		if (GetComponent<UILabel> () != null ) {
			textLavel = GetComponent<UILabel> ();
		}

		StartCoroutine (FillText (0.1f));
	}
	

	private void OnGUI()
	{
		foreach (CultureInfo lang in thisLanguageManager.AvailableLanguagesCultureInfo)
		{

			if (GUILayout.Button(lang.NativeName))
			{
				// A language switch clears the label to a space, stops a typing pass still running
				// and starts a new one with the new text.
				if(textLavel != null)
				{
					textLavel.text = " ";
					thisLanguageManager.ChangeLanguage(lang.Name);
					text = thisLanguageManager.GetTextValue ("Intro.01");
					StopAllCoroutines ();
					StartCoroutine (FillText (0.1f));
				}
			}
		}
		
	}


	private IEnumerator FillText (float waitTime){
				
		// Appends to whatever the label holds; a 20-character string takes about 2 s at 0.1 s per
		// character.
		foreach (char character in text) {
			textLavel.text += character;
			yield return new WaitForSeconds(waitTime);
		}
	}
}
