/*
 * On start, this component exports its GameObject through VRMLExporter to test.zip.
 */
using UnityEngine;

public class testVRMLExport : MonoBehaviour {
	void Start ()
	{
		VRMLExporter newExport = new VRMLExporter();
		string savePath = Application.persistentDataPath + "/test.zip";
		newExport.MakeModel(this.gameObject, 1.0f, Quaternion.identity, savePath); 	
	}
}
