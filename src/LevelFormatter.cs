using UnityEngine;

/// <summary>
/// Level formatter.
/// </summary>
public class LevelFormatter : MonoBehaviour
{

    #region constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelFormatter"/> class.
    /// </summary>
    public LevelFormatter()
    {

    }
	
	#endregion

    void Start()
    {
        // Sets the text only when a UILabel is present. The lookup key is "Level." plus the tag,
        // for example "Level.level_3".
        if (gameObject.GetComponent<UILabel>() != null)
        {
            gameObject.GetComponent<UILabel>().text = LanguageManager.Instance.GetTextValue("Level." + LevelCalculator.ThisLevelTag());
        }
    }
}
