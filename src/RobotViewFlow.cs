using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Makes the robot view container and sets the clicked robot.
/// </summary>
public class RobotViewFlow : MonoBehaviour
{
	// -- Static variables
	public static byte[] s_screenshootBytes; // Bytes that store the jpg of the screenshot
	
	IEnumerator Start()
	{
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogScreen("Robot View Screen");
		}
		PartsPopulation.CheckExistence();
		PartsPopulation partCreator = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
		Dictionary<string, GameObject> parts = new Dictionary<string, GameObject>();
		// Check if sharing
		int wasSharing = PlayerPrefs.GetInt("Sharing");
		// The sharing flag is used once and then cleared.
		if(wasSharing == 1)
		{
			PlayerPrefs.SetInt("Sharing", 0);
		}
		
		// --Go to robot showcase with stock robot
		if (PlayerPrefs.GetInt("lastScene") == 6 && wasSharing != 1) 
		{
			// Count current robots
			int nRobots = 0;
			
			foreach (string filePath in Directory.GetFiles(Application.persistentDataPath, "*.rf"))
			{
				nRobots++;
			}
			
			// The new robot takes the next number. With save 000 to save 002 present, it becomes
			// "/save 003", the index XmlSerialize writes to. This relies on the files being
			// numbered without gaps.
			PlayerPrefs.SetString("clicked robot", "/save " + string.Format("{0:000}", nRobots));
			
			// Create parts using PlayerPrefs 
			parts["Head"] = partCreator.CreatePhenom("Head", PlayerPrefs.GetInt("Head"));
			parts["Body"] = partCreator.CreatePhenom("Body", PlayerPrefs.GetInt("Body"));
			
			// --Serialize robot data
			XmlSerialize(partCreator);
		} 
		else 	// --Go to robot showcase to view a saved robot
		{
			RobotStorage storage = Xml<RobotStorage>.Deserialize(PlayerPrefs.GetString("clicked robot"));
			// If the file can't be read, the error is logged and no parts are created.
			if (storage == null)
			{
				Debug.LogError("Couldn't open the robot storage: " + PlayerPrefs.GetString("clicked robot"));
			}
			else
			{
				Robot robotSaved = storage.GetRobot(0);
				parts["Head"] = partCreator.CreatePhenom("Head", robotSaved);
				parts["Body"] = partCreator.CreatePhenom("Body", robotSaved);
			}
		}
		
		// Assemble a robot with the created parts
		RobotInterpreter robotInterpreter = new RobotInterpreter ();
		GameObject robot;
		// The assembled robot is returned through the out parameter.
		robotInterpreter.Interpretation ( parts, out robot );
		
		// Set parent transform
		Transform robotTransform = robot.transform;
		// This will work for one camAnchor
		robotTransform.parent = transform.FindChild("RobotContainer").GetChild(0).GetChild(0);
		
		robotTransform.localScale = 1.5f * Vector3.one;			// Scaling up
		robotTransform.localRotation = Quaternion.identity;		// Reset local rotations
		Quaternion oldRot = robotTransform.rotation;			// Remember old global rotations
		// Global rotation is cleared so the leg's lowest point can be measured without rotation
		// skewing it.
		robotTransform.rotation = Quaternion.identity;			// Global reset to be able to calculate the relative position without the rotation
		
		// Set local position to compensate the RobotView size
		GameObject rightLeg = GameObject.Find("RightLeg");
		Bound legBound = new Bound(rightLeg);
		// Point to the bottom of the style box
		float relMinY = robotTransform.parent.InverseTransformPoint(legBound.GetMin()).y;
		float relZero = robotTransform.parent.InverseTransformPoint(Vector3.zero).y;
		// For example, relMinY 0.2 and relZero 1.0 give height -0.8, so the robot sits at local y
		// 0.8.
		float height = relMinY - relZero;
		robotTransform.localPosition = new Vector3(0, -height, 0);
		robotTransform.rotation = oldRot;						// Give rotations back
		
		// Set Layer recursively
		SetLayerRecursively (robot, LayerMask.NameToLayer("3DModel"));
		yield return null;
	}
	
	void SetLayerRecursively(GameObject obj, int newLayer)
	{   
		if (null == obj)
		{
			return;
		}
		
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform)
		{
			if (null == child)
			{
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}
	
	/// <summary>
	/// Saves the robot using Xml serialization.
	/// </summary>
	/// <param name="partCreator"><see cref="PartsPopulation"/></param>
	void XmlSerialize( PartsPopulation partCreator )
	{
		// Number of saved robots
		int nRobots = 0;
		
		// The file count becomes the index of the new save, matching the name set in Start.
		foreach (string filePath in Directory.GetFiles(Application.persistentDataPath, "*.rf"))
		{
			nRobots++;
		}
		
		// Create a Robot object
		Robot robot;
		partCreator.CreateRobot(out robot, PlayerPrefs.GetInt("Head"), PlayerPrefs.GetInt("Body"));
		RobotStorage newStorage = new RobotStorage();
		newStorage.AddRobot(robot);
		
		// -- Serializing
		Xml<RobotStorage>.Serialize(newStorage, nRobots);
	}
}
