using UnityEngine;

/// <summary>
/// Moves the object to a local position when it starts.
/// </summary>
public class MoveLeft : MonoBehaviour
{
    #region Attributes

    /// <summary>
    /// The to.
    /// </summary>
    public Vector3 to;

	#endregion

	#region Constructor
	#endregion

	#region Unity Calls
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
        // Moves once, over 1.5 seconds, to "to" in the parent's local space.
        iTween.MoveTo(this.gameObject, iTween.Hash("time", 1.5f, "position", to, "islocal", true));
	}

	#endregion

	#region Functions
	#endregion
}
