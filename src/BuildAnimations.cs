using UnityEngine;
using System.Collections;

//Animation Timing constants
public class BuildAnimations : MonoBehaviour {
	const float START_DELAY = 1.0f;
	const float BARS_DELAY = 0.2f;
	const float TEXT_DELAY = 0.5f;

	GeneralAnimations animations;

	//Objects to be animated
	string[] animatedObjects = {"MenuOverlay", 
								"BackButton",
								"BackLabel",
								"Bombs",
								"MutagenLabel",
								"Bomb 0",
								"Bomb 1",
								"Bomb 2",
								"Bomb 3",
								"Bomb 4",
								"AssembleButton",
								"AssembleLabel"};


	// Use this for initialization
	IEnumerator Start () {

		//Animatiom preferences
		bool avoidAnimation = PlayerPrefs.GetInt("avoidAnimation")==0;

		//Si no tiene puesta la animaci√≥n
		if (!avoidAnimation) {
			animations = new GeneralAnimations(this.gameObject);

			//Disable objects
			animations.disableRobots();
			animations.disableObjects(animatedObjects);

			//Animates after a quick fade-in
			yield return new WaitForSeconds(START_DELAY);

			//Animate robots
			animations.popRobots();
			yield return new WaitForSeconds(TEXT_DELAY);

			//First, slide Overlay right
			animations.slideRight("MenuOverlay");
			yield return new WaitForSeconds(BARS_DELAY*1.5f);

			//Animate back button and topbar items
			animations.pop("BackButton");
			animations.pop("BackLabel");
			yield return new WaitForSeconds(BARS_DELAY*2f);
			animations.pop("Bombs");
			animations.pop("MutagenLabel");
			animations.pop("Bomb 0");
			animations.pop("Bomb 1");
			animations.pop("Bomb 2");
			animations.pop("Bomb 3");
			animations.pop("Bomb 4");
			yield return new WaitForSeconds(TEXT_DELAY);

			//Animate buildButton
			animations.pop("AssembleButton");
			animations.pop("AssembleLabel");

		}

	}
}
