using UnityEngine;

/// <summary>
/// Class for the behaviour of the Generational logics in the library.
/// </summary>
public class LogGenTree : MonoBehaviour
{
	#region Atributes
	
	/// <summary>
	/// If is click then we browse throught the lineage.
	/// </summary>
	private bool m_isClicked;

	/// <summary>
	/// The main camera with all the interface.
	/// </summary>
	private GameObject stage;

	/// <summary>
	/// The background in Library.
	/// </summary>
	private GameObject background;
	
	/// <summary>
	/// Container of nodes.
	/// </summary>
	private GameObject node;
	
	/// <summary>
	/// A clone of Gen Container.
	/// </summary>
	private GameObject clone;
	
	/// <summary>
	/// The distance multipier for gen radio.
	/// </summary>
	public float m_radio = 100;
	
	/// <summary>
	/// The distance betwen childs.
	/// </summary>
	public float m_ang = 10;

	/// <summary>
	/// The pivot.
	/// </summary>
	private Vector3 pivot = Vector3.zero;
	
	#endregion
	
	#region Constructor
	
	#endregion
	
	#region Unity Calls
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
	}

	#endregion
	
	#region Fucntions
	/// <summary>
	/// Raises the click event.
	/// </summary>
	void OnClick()
	{
	}

	/// <summary>
	/// Sets the position gen container.
	/// </summary>
	/// <param name="counter">Counter.</param>
	/// <param name="height">Height.</param>
	private void SetPositionGenContainer(float counter, float height)
	{
		// Containers step 120 units right from -250. Example: counter 0 gives -250, and counter 3
		// gives 110.
		clone.transform.localPosition = new Vector3(-250f + 120f * counter, height, 0f);
		// The collider centre is local to the container, so it sits on the container's origin.
		clone.GetComponent<BoxCollider>().center = Vector3.zero;
		// Records where this container now sits.
		pivot = clone.transform.localPosition;
	}

	/// <summary>
	/// Intantiates the node.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="position">Position.</param>
	/// <param name="scale">Scale.</param>
	/// <param name="parent">Parent.</param>
	private void IntantiateNode(string name, Vector3 position, Vector3 scale, Transform parent)
	{
		// Uses the first child of clone as the template, so clone must have at least one child.
		// The node is created at the parent's world pose.
		node = Instantiate(clone.transform.GetChild(0).gameObject, parent.position, parent.rotation) as GameObject;
		node.transform.parent = parent;
		// Scale and position are set after parenting, so they are relative to parent.
		node.transform.localScale = scale;
		node.transform.localPosition = position;
		// The name doubles as the sprite name, so it must match a sprite in the atlas.
		node.name = name;
		node.GetComponent<UISprite>().spriteName = name;
	}

	/// <summary>
	/// Cleans the gens.
	/// </summary>
	private void CleanGens()
	{
		// Expects GenContainer_0 to GenContainer_9 all under background. A missing one makes
		// FindChild return null and throws here. Destroying immediately also keeps later name
		// lookups in the same frame from finding them.
		for (int i = 0; i < 10; i++)
		{
			DestroyImmediate(background.transform.FindChild("GenContainer_" + i).gameObject);
		}
	}
	#endregion
}
