using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Class for the behaviors of the scene MainMenu.
/// </summary>
public class MainAnimations : MonoBehaviour
{
    #region constants

    /// <summary>
    /// Delays are in seconds, for WaitForSeconds.
    /// </summary>
    private const float START_DELAY = 1.0f;
    private const float FLUFF_LABEL_DELAY = .5f;
    private const float BARS_DELAY = .3f;

    #endregion

    #region attributes

    /// <summary>
    /// Reference to the general animation class.
    /// </summary>
    private GeneralAnimations animations;

    /// <summary>
    /// Reference to the GlobalConfiguration values.
    /// </summary>
    public GlobalConfiguration m_globalConfiguration;


    /// <summary>
    /// List of objects animated by this module.
    /// </summary>
    private string[] animatedObjects  = 
    {
        "ThinkerThingLabel",
        "LearnLabel",
        "CollectLabel",
        "BuildLabel",
        "LearnContainer",
        "CollectContainer",
        "BuildContainer",
        "StatsBarOverlay",
        "MenuOverlay",
        "LevelIcon",
        "LevelLabel",
        "XPIcon",
        "XPLabel",
        "RobotsIcon",
        "RobotsLabel",
        "SupportButton",
        "SupportLabel"
    };

    /// <summary>
    /// Flag to check if the ads have been started
    /// </summary>
    static bool adStarted = false;

    #endregion

    #region initialization

    /// <summary>
    /// Awake runs before any Start in the scene, so the language chosen here is in place when
    /// components read localized text in Start.
    /// </summary>
    void Awake()
    {
        // The ads are started and then hidden straight away, so no banner shows on the main menu.
        if (!adStarted)
        {
            AdMobUnityPlugin.StartAds();
            AdMobUnityPlugin.HideAds();
            adStarted = true;
        }

        // Check overrides for language at the start of the game
        switch (m_globalConfiguration.m_forcedLanguage)
        {
            // A forced language in GlobalConfiguration skips system language detection entirely.
            case GlobalConfiguration.FORCED_LANGUAGE.CHINESE:
                LanguageManager.Instance.ChangeLanguage("zh-CN");
                break;
            case GlobalConfiguration.FORCED_LANGUAGE.ENGLISH:
                LanguageManager.Instance.ChangeLanguage("en");
                break;
            case GlobalConfiguration.FORCED_LANGUAGE.SPANISH:
                LanguageManager.Instance.ChangeLanguage("es");
                break;
            case GlobalConfiguration.FORCED_LANGUAGE.RUSSIAN:
                LanguageManager.Instance.ChangeLanguage("ru");
                break;
            case GlobalConfiguration.FORCED_LANGUAGE.ITALIAN:
                LanguageManager.Instance.ChangeLanguage("it");
                break;
            default:
                // English is set as the default first. The system language replaces it only when
                // the localization supports it.
                LanguageManager.Instance.SetDefaultLanguage("en");
                string system_language = LanguageManager.Instance.GetSystemLanguage();
                // Verify if the system language is supported by the localization
                if (LanguageManager.Instance.IsLanguageSupported(system_language))
                {
                    LanguageManager.Instance.ChangeLanguage(system_language);
                }
                break;
        }
    }

    /// <summary>
	/// Start this instance.
	/// </summary>
	IEnumerator Start ()
    {
        // Clears the "Sharing" preference every time the main menu starts.
        PlayerPrefs.SetInt("Sharing", 0);

        // Logging happens only when an analytics instance exists in the scene.
        if (GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen("Main Menu");
        }

        // demo expiration check
        bool expired = false;

        // The DateTime constructor throws ArgumentOutOfRangeException for an invalid configured
        // year, month or day. The date is midnight local time, so the expiration day itself counts
        // as expired from 00:00.
        if (m_globalConfiguration.m_demo)
        {
            // this is a hack to determine if operations no longer permited.  We could do better periodic checks in the future
            DateTime expirationDate = new DateTime(m_globalConfiguration.m_expirationYear, m_globalConfiguration.m_expirationMonth, m_globalConfiguration.m_expirationDay);
            DateTime now = DateTime.Now;
            if (now > expirationDate) expired = true;
        }
            

        // When expired, the overlay is shown and every collider under Background is disabled. NGUI
        // clicks need colliders, so the menu stops responding, and none of the animations run.
        if (expired)
        {

            // greyout the background and block the menus
            // find the modal overlay
            UnityEngine.GameObject modal_gameObject = UnityEngine.GameObject.Find("Background").transform.FindChild("ModalOverlay").gameObject;

            // Turn it on
            modal_gameObject.SetActive(true);

            // cached all the button colliders and deactivate them
            Collider[] container = UnityEngine.GameObject.Find("Background").GetComponentsInChildren<Collider>();
            foreach (Collider col in container)
            {
                col.enabled = false;
            }

        }
        else
        {

            PartsPopulation.CheckExistence();

            // initial delay for the whole thing to start: 1 second
            bool avoidAnimation = false;

            if (!avoidAnimation)
            {
                animations = new GeneralAnimations(this.gameObject);
                // Runs before the delay, so the listed objects stay disabled through the whole
                // first second.
                animations.disableObjects(animatedObjects);

                yield return new WaitForSeconds(START_DELAY);
                // The "alert" resource must be an AudioClip. The sound plays just as the cards
                // slide.
                this.GetComponent<AudioSource>().PlayOneShot(Resources.Load("alert") as AudioClip, 1f);

                slideCards();
            }

        }
	}

    /// <summary>
    /// Slides the cards (containers).
    /// </summary>
    void slideCards()
    {
        animations.slideDown("LearnContainer");
        animations.slideUp("BuildContainer");
        // Only this slide carries a callback. The string names a method of this class, so renaming
        // slideMenuAndStats needs this string updated too.
        animations.slideDown("CollectContainer", "slideMenuAndStats");

        // The labels are enabled at once, without waiting for the slides to finish.
        activateContainersLabels();
    }

    /// <summary>
    /// Activates the containers labels.
    /// </summary>
    void activateContainersLabels()
    {
        GameObject.Find("LearnLabel").GetComponent<UILabel> ().enabled = true;
        GameObject.Find("BuildLabel").GetComponent<UILabel> ().enabled = true;
        GameObject.Find("CollectLabel").GetComponent<UILabel> ().enabled = true;
    }

    /// <summary>
    /// Slides the menu and stats.
    /// </summary>
    /// <returns>The menu and stats.</returns>
    IEnumerator slideMenuAndStats()
    {
        // Order: stats bar, wait 0.3 s, level pops, menu bar, wait 0.3 s, support pops. Each pop
        // then hands on through its callback.
        animations.slideRight("StatsBarOverlay");
        yield return new WaitForSeconds(BARS_DELAY);
        popLevel();
        animations.slideRight("MenuOverlay");
        yield return new WaitForSeconds(BARS_DELAY);
        popSupport();
    }

    /// <summary>
    /// Pops the level.
    /// </summary>
    void popLevel()
    {
        // Chain: Level, then XP via "popXP", then Robots via "popRobots". The strings must match
        // the method names.
        animations.pop("LevelIcon", "popXP");
        animations.pop("LevelLabel");        
    }

    /// <summary>
    /// Pops the XP.
    /// </summary>
    void popXP()
    {
        animations.pop("XPIcon", "popRobots");
        animations.pop("XPLabel");
    }

    /// <summary>
    /// Pops the robots.
    /// </summary>
    void popRobots()
    {
        animations.pop("RobotsIcon");
        animations.pop("RobotsLabel");
    }

    /// <summary>
    /// Pops the trophies.
    /// </summary>
    void popTrophies()
    {
        animations.pop("TrophiesButton", "popSupport");
        animations.pop("TrophiesLabel");
    }

    /// <summary>
    /// Pops the support.
    /// </summary>
    void popSupport()
    {
        // Chain: Support, then ThinkerThingLabel last via "popThinkerThing".
        animations.pop("SupportButton", "popThinkerThing");
        animations.pop("SupportLabel");
    }

    /// <summary>
    /// Pops the thinker thing.
    /// </summary>
    void popThinkerThing()
    {
        animations.pop("ThinkerThingLabel");
    }
    #endregion
}
