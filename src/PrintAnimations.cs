/*
 * Plays the intro sequence of the print screen. Start hides the animated objects, waits one
 * second, then slides three containers into place and enables their labels. Each later step hands
 * GeneralAnimations the next method's name as a string (slideMenu, popDialog, popFluff). The
 * sequence therefore runs menu overlay, back button, dialog overlay, then fluff text typed in. The
 * chain only starts when the avoidAnimation pref is nonzero.
 */
using UnityEngine;
using System.Collections;

/* This script handles printing animations */

public class PrintAnimations : MonoBehaviour
{
	GeneralAnimations animations;
	/// <summary>
	/// Names passed to disableObjects, so each stays hidden until its step of the sequence shows it
	/// again.
	/// </summary>
	string[] animatedObjects = {"SWLabel", "MaterialiseLabel", "YourselfLabel", "PrintLabel1", "PrintLabel2", "PrintLabel3", 
			"WithLabel1", "WithLabel3", "FluffContainer", "DialogOverlay", "BackButton", "BackLabel", "Fluff", "SWContainer", 
			"MaterialiseContainer", "YourselfContainer", "Content", "MenuOverlay"};
	
	// Delays
	const float START_DELAY = 1.0f;
	const float LOGO_LABEL_DELAY = 0.5f;
	const float BARS_DELAY = 0.3f;
	const float TEXT_DELAY = 0.5f; 
	
	// Use this for initialization
	IEnumerator Start ()
	{
		// The flag is true when the stored value is 0 or unset, so the animation plays only when
		// the pref holds a nonzero value.
		bool avoidAnimation = PlayerPrefs.GetInt("avoidAnimation") == 0;
		if(!avoidAnimation)
		{
			animations = new GeneralAnimations(this.gameObject);
			// The animations field is only created here, and every later method in the chain
			// relies on it.
			animations.disableObjects(animatedObjects);
			yield return new WaitForSeconds (START_DELAY);
			slideOverlays();
		}
	}
	
	// Move the containers to their final positions
	void slideOverlays ()
	{
		animations.slideDown ("SWContainer");
		animations.slideDown ("MaterialiseContainer");
		// slideMenu is passed by name rather than called, so renaming that method breaks the rest
		// of the chain.
		animations.slideUp ("YourselfContainer", "slideMenu");
		activateContainersLabels();
	}
	
	void activateContainersLabels()
	{
		if(GameObject.Find("SWLabel").GetComponent<UILabel>() != null)
			GameObject.Find ("SWLabel").GetComponent<UILabel>().enabled = true;
		
		if(GameObject.Find("MaterialiseLabel").GetComponent<UILabel>() != null)
			GameObject.Find ("MaterialiseLabel").GetComponent<UILabel>().enabled = true;
		
		if(GameObject.Find("YourselfLabel").GetComponent<UILabel>() != null)
			GameObject.Find ("YourselfLabel").GetComponent<UILabel>().enabled = true;
		
		if(GameObject.Find("PrintLabel1").GetComponent<UILabel>() != null)
			GameObject.Find ("PrintLabel1").GetComponent<UILabel>().enabled = true;
		
		if(GameObject.Find("PrintLabel2").GetComponent<UILabel>() != null)
			GameObject.Find ("PrintLabel2").GetComponent<UILabel>().enabled = true;
		
		if(GameObject.Find("PrintLabel3").GetComponent<UILabel>() != null)
			GameObject.Find ("PrintLabel3").GetComponent<UILabel>().enabled = true;
		
		if(GameObject.Find("WithLabel1").GetComponent<UILabel>() != null)
			GameObject.Find ("WithLabel1").GetComponent<UILabel>().enabled = true;
		
		if(GameObject.Find("WithLabel3").GetComponent<UILabel>() != null)
			GameObject.Find ("WithLabel3").GetComponent<UILabel>().enabled = true;
	}
	
	// Move the menu container to its final position
	IEnumerator slideMenu ()
	{
		animations.slideRight ("MenuOverlay");
		yield return new WaitForSeconds (BARS_DELAY);
		popBack ();
	}
	
	// Show back button
	void popBack ()
	{
		animations.pop("BackButton");
		animations.pop("BackLabel", "popDialog");
	}
	
	// Show fluff text
	IEnumerator popFluff ()
	{
		animations.pop("FluffContainer");
		animations.pop("Fluff");
		GameObject content = GameObject.Find ("Content");
		// Content is looked up before the wait. The typewriter starts 0.5 s after the fluff pops,
		// and the label is enabled 0.1 s after that.
		yield return new WaitForSeconds (TEXT_DELAY);
		content.GetComponent<TypewriterEffect>().enabled = true;
		yield return new WaitForSeconds (0.1f);
		
		if(content.GetComponent<UILabel>() != null)
			content.GetComponent<UILabel>().enabled = true;
	}
	
	// Show character container
	void popDialog ()
	{
		animations.slideRight("DialogOverlay", "popFluff");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
