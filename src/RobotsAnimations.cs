using UnityEngine;
using System.Collections;

/* This script handles the animations for the robots scenes */

public class RobotsAnimations : MonoBehaviour
{
	GeneralAnimations animations;
	string[] animatedObjects = {"Content"};
	
	// Variable to know if we need to pop robots or not
	public bool doRobotPop = true;
	
	// Delays
	const float START_DELAY = 1.0f;
	const float BARS_DELAY = 0.2f;
	const float TEXT_DELAY = 0.5f; 
	
	// Use this for initialization
	IEnumerator Start ()
	{
		// An unset key reads as 0, so the robots and text only pop once this holds a nonzero
		// value.
		bool avoidAnimation = PlayerPrefs.GetInt("avoidAnimation") == 0;
		if(!avoidAnimation)
		{
			animations = new GeneralAnimations(this.gameObject);
			animations.disableObjects(animatedObjects);
			// Wait, then pop robots and fluff text
			yield return new WaitForSeconds (START_DELAY);
			// Starting it by name lets StopCoroutine("popFluff") cancel it.
			StartCoroutine("popFluff");
			if(doRobotPop)
			{
				StartCoroutine("popRobots");
			}
		}
		
		// Activate if the last scene was Create Or MyRobotsDown
		if(PlayerPrefs.GetInt("lastScene") == 7)
		{
			GameObject stage = GameObject.Find("Stage");
			for (int i = 0; i < stage.transform.childCount; i++) 
				stage.transform.GetChild(i).gameObject.SetActive(true);
		}
	}
	
	// Make all robots pop
	IEnumerator popRobots ()
	{
		GameObject stage = GameObject.Find("Stage");
		GameObject robot = null;
		int i;
		// Stage needs at least one child. All robots but the last pop 0.1 s apart, and the last
		// pops with no trailing wait. For example, 4 robots pop at 0, 0.1, 0.2 and 0.3 s.
		for (i = 0; i < stage.transform.childCount-1; i++) 
		{
			robot = stage.transform.GetChild(i).gameObject;
			animations.pop(robot, string.Empty);
			yield return new WaitForSeconds(0.1f);
		}
		
		robot = stage.transform.GetChild(i).gameObject;
		animations.pop(robot, string.Empty);
	}
	
	// Show HUD and play robots pop
	void popHUD ()
	{
		// The title pop starts popRobots by name when it finishes.
		animations.pop("TitleLabel", "popRobots");
		animations.pop("BackgroundLeft", string.Empty);
		animations.pop("BackgroundRight", string.Empty);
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
		// The back label's pop chains into popDialog and then popFluff.
		animations.pop("BackLabel", "popDialog");
	}
	
	// Show fluff text
	IEnumerator popFluff ()
	{
		GameObject content = GameObject.Find ("Content");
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
}
