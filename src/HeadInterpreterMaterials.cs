using UnityEngine;

public partial class HeadInterpreter
{
	/// <summary>
	/// Sets the material on the object and on everything below it.
	/// </summary>
	void ApplyMaterial(GameObject obj, Material mat)
	{
		if (obj.renderer != null)
			obj.renderer.material = mat;

		for (int i = 0; i < obj.transform.childCount; i++)
			ApplyMaterial(obj.transform.GetChild(i).gameObject, mat);
	}

	/// <summary>
	/// Sets the material on the object and on everything below it, skipping the objects tagged
	/// "Untagged".
	/// </summary>
	void ApplyMaterialNotUntagged(GameObject obj, Material mat)
	{
		if (obj.tag != "Untagged" && obj.renderer != null)
			obj.renderer.material = mat;

		for (int i = 0; i < obj.transform.childCount; i++)
			ApplyMaterialNotUntagged(obj.transform.GetChild(i).gameObject, mat);
	}
}
