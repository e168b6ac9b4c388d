/*
 * Plays entrance and exit tweens for UI elements and for a scene object named "Stage", using
 * GameObject.Find and iTween. Most entrance methods first enable the visual component the object
 * carries (UISprite, UILabel or UITexture) so it shows, then tween it from an offset position or a
 * zero scale back to where it already is. Completion callbacks are sent by method name to the
 * GameObject given to the constructor, so that object must define methods with those names. The
 * class keeps no state beyond that target and does not track tweens that are running.
 */
using UnityEngine;
using System.Collections;

public class GeneralAnimations 
{
    private const float TEXT_DELAY = 0.5f;
    /// <summary>
    /// Receives the oncomplete message of every tween that is given a callback name.
    /// </summary>
    private GameObject target;

    public GeneralAnimations(GameObject target)
    {
        this.target = target;
    }
    
    /// <summary>
    /// MoveFrom puts the element at local y -1000 and tweens it back to its current position over
    /// one second, so it rises into place. The found object must have a UITexture.
    /// </summary>
    public void slideUp (string element, string onComplete)
    {
        GameObject gameObjectElement = GameObject.Find (element);
        gameObjectElement.GetComponent<UITexture>().enabled = true;
        float animationTime = 1.0f;
        iTween.MoveFrom (gameObjectElement, iTween.Hash ("islocal", true, "easetype", "linear", "time", animationTime, "y", -1000f,
                "oncomplete", onComplete, "oncompletetarget", target));
    }    

    /// <summary>
    /// Mirror of slideUp: it starts at local y 1000 and descends.
    /// </summary>
    public void slideDown (string element, string onComplete)
    {
        GameObject gameObjectElement = GameObject.Find (element);
        gameObjectElement.GetComponent<UITexture>().enabled = true;
        float animationTime = 1.0f;
        iTween.MoveFrom (gameObjectElement, iTween.Hash ("islocal", true, "easetype", "linear", "time", animationTime, "y", 1000f,
                "oncomplete", onComplete, "oncompletetarget", target));
    }

    public void slideUp (string element)
    {
        slideUp (element, string.Empty);
    }
    
    public void slideDown (string element)
    {
        slideDown (element, string.Empty);
    }

    /// <summary>
    /// Moves in from local x -1000. It enables the UISprite if one is present, and otherwise the
    /// UITexture.
    /// </summary>
    public void slideRight (string element, string onComplete)
    {
        GameObject gameObjectElement = GameObject.Find (element);
        UISprite gameObjectSprite = gameObjectElement.GetComponent<UISprite>();
        
        if(gameObjectSprite != null)
        {
            gameObjectSprite.enabled = true;
        }
        else
        {
            gameObjectElement.GetComponent<UITexture>().enabled = true;
        }
        
        float animationTime = 1.0f;
        iTween.MoveFrom (gameObjectElement, iTween.Hash ("islocal", true, "easetype", "linear", "time", animationTime, "x", -1000f,
                "oncomplete", onComplete, "oncompletetarget", target));
    }
    
    public void slideRight (string element)
    {
        slideRight (element, string.Empty);
    }
    
    public void pop (string element, string onComplete)
    {
        // A name that is not found is skipped without effect here.
        if(GameObject.Find (element) != null)
        {
            GameObject gameObjectElement = GameObject.Find (element);
            UISprite gameObjectSprite = gameObjectElement.GetComponent<UISprite>();
            
            // Checks for a sprite, then a label, then a texture, and enables only the first one
            // found.
            if (gameObjectSprite != null)
            {
                gameObjectSprite.enabled = true;
            }
            else
            {
                UILabel gameObjectLabel = gameObjectElement.GetComponent<UILabel>();
                if (gameObjectLabel != null)
                {
                    gameObjectLabel.enabled = true;
                }
                else
                {
                    UITexture gameObjectTexture = gameObjectElement.GetComponent<UITexture>();
                    gameObjectTexture.enabled = true;
                }
            }
            popAnimation (gameObjectElement, onComplete);
        }
    }

    public void pop (GameObject gameObject, string onComplete)
    {
        // This overload activates the whole object instead of enabling a component.
        gameObject.SetActive (true);
        popAnimation (gameObject, onComplete);    
    }

    public void pop (GameObject gameObject)
    {
        pop (gameObject, string.Empty);
    }
    
    public void pop (string element)
    {
        pop (element, string.Empty);
    }
    
    private void popAnimation (GameObject gameObjectElement, string onComplete)
    {
        float animationTime = 0.3f;
        // Starts at scale (0, 0, 1.5) and grows to the current scale in 0.3 s. easeOutBack
        // overshoots slightly before it settles.
        iTween.ScaleFrom (gameObjectElement, iTween.Hash ("easetype", "easeOutBack", "time", animationTime, "scale",
                new Vector3(0, 0, 1.5f), "oncomplete", onComplete, "oncompletetarget", target));            
    }

    /// <summary>
    /// For each found name, disables the first of sprite, label or texture that is present. It
    /// deactivates the object only when none of them exist. Names that are not found are ignored.
    /// </summary>
    public void disableObjects (string[] animatedObjects)
    {
        foreach (string animatedObject in animatedObjects)
        {
            if (GameObject.Find (animatedObject) != null)
            {
                GameObject gameObject = GameObject.Find (animatedObject);
                UISprite gameObjectSprite = gameObject.GetComponent<UISprite>();
                
                if (gameObjectSprite != null)
                {
                    gameObjectSprite.enabled = false;
                }
                else
                {
                    UILabel gameObjectLabel = gameObject.GetComponent<UILabel>();
                    
                    if (gameObjectLabel != null)
                    {
                        gameObjectLabel.enabled = false;
                    }
                    else
                    {
                        UITexture gameObjectTexture = gameObject.GetComponent<UITexture>();
                        
                        if (gameObjectTexture != null)
                        {
                            gameObjectTexture.enabled = false;
                        }
                        else
                        {
                            gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Runs only when iterated, for example through StartCoroutine. Both pops start at once. If
    /// Content exists, its typewriter starts 0.5 s later and its label is enabled 0.1 s after that.
    /// </summary>
    public IEnumerator popFluff ()
    {
        pop ("FluffContainer");
        pop ("Fluff");

        if (GameObject.Find ("Content") != null)
        {
            GameObject content = GameObject.Find ("Content");
            yield return new WaitForSeconds (TEXT_DELAY); 
            content.GetComponent<TypewriterEffect> ().Start();
            yield return new WaitForSeconds (0.1f);
            content.GetComponent<UILabel> ().enabled = true;
        }     
    }

    public void disableRobots ()
    {
        Transform robots = GameObject.Find ("Stage").transform;
        
        // Deactivates every direct child of Stage, but not Stage itself.
        for (int i = 0; i < robots.childCount; i++)
        {
            robots.GetChild (i).gameObject.SetActive(false);
        }
    }

    public void popRobots ()
    {
        Transform robots = GameObject.Find ("Stage").transform;

        for (int i = 0; i < robots.childCount; i++)
        {
            // Each Stage child must hold the animated object at its first child's first child.
            // GetChild throws if that nesting is missing.
            GameObject robot = robots.GetChild (i).GetChild (0).GetChild (0).gameObject;
            // The parent is activated before the pop so the nested robot is visible while it
            // scales in.
            robots.GetChild (i).gameObject.SetActive (true);
            pop (robot);
        }
    }

    public void rotateStage (bool swirlIn)
    {
        GameObject stage = GameObject.Find ("Stage");
        
        if (swirlIn)
        {
            // RotateBy amounts are in full revolutions, so this spins one turn about z over 2.5 s.
            // The false branch turns the opposite way.
            iTween.RotateBy (stage, iTween.Hash ("amount",new Vector3(0,0,-1),"time",2.5f,"easetype","linear"));
        }
        else
        {
            iTween.RotateBy (stage, iTween.Hash ("amount",new Vector3(0,0,1),"time",2.5f,"easetype","linear"));
        }
    }

    public void moveToCenterAndDisappear (GameObject robot, float delay)
    {
        // Both tweens share the delay. The move ends after 0.7 s, and the robot keeps shrinking at
        // the local origin for another 0.3 s. No callback is sent.
        iTween.ScaleTo (robot, iTween.Hash ("scale",new Vector3(0,0,0),"time",1.0f,"easetype","linear","delay",delay));
        iTween.MoveTo (robot, iTween.Hash ("islocal",true,"position",new Vector3(0,0,0),"time",0.7f,"easetype","linear","delay",delay));    
    }
}
