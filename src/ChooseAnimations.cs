/*
 * Plays the Choose screen's opening sequence. It logs the screen and hides the dialog, fluff, back
 * controls, menu overlay and robots, then after one second brings them back in a timed order that
 * ends with the fluff pop.
 */
using System.Collections;
using UnityEngine;

public class ChooseAnimations : MonoBehaviour {

	const float START_DELAY = 1.0f;

	GeneralAnimations animations;

    string[] animatedObjects = {GameObjectFinder.FluffContainer, GameObjectFinder.DialogOverlay, "Content",
									GameObjectFinder.BackButton, GameObjectFinder.BackLabel, GameObjectFinder.Fluff, GameObjectFinder.MenuOverlay};

	IEnumerator Start() {

		if(GoogleAnalytics.instance){
			GoogleAnalytics.instance.LogScreen("Choose Screen");
		}

        bool avoidAnimation = PlayerPrefs.GetInt("avoidAnimation") == 0 ? true : false;
        
		animations = new GeneralAnimations(gameObject);
		animations.disableObjects(animatedObjects);
        animations.disableRobots();
		// Timing: robots at 1 s, menu overlay 0.5 s later, back button and label 0.3 s after that,
		// dialog 0.6 s later and the fluff 0.6 s after the dialog.
		yield return new WaitForSeconds(START_DELAY);

        animations.popRobots();
        yield return new WaitForSeconds(0.5f);

        animations.slideRight(GameObjectFinder.MenuOverlay);
        yield return new WaitForSeconds(0.3f);
        animations.pop(GameObjectFinder.BackButton);
        animations.pop(GameObjectFinder.BackLabel);

        yield return new WaitForSeconds(0.6f);
        animations.slideRight(GameObjectFinder.DialogOverlay);
        yield return new WaitForSeconds(0.6f);
        yield return StartCoroutine(animations.popFluff());
	}
}
