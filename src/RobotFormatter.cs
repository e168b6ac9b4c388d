using UnityEngine;
using System.IO;

/// <summary>
/// Reformats the robot file names.
/// <para>
/// This class loops through all .rf files and renames them to the
/// numbered "save nnn.rf" format. It also sets the label with the
/// number of robots there are total.
/// </para>
/// </summary>
public class RobotFormatter : MonoBehaviour
{
	void Start()
	{
		int currRobot = 0;
		
		// Files are renumbered in name order, starting at 000.
		string[] files = Directory.GetFiles(Application.persistentDataPath, "*.rf");
		System.Array.Sort(files, System.StringComparer.Ordinal);
		foreach (string filePath in files)
		{
			File.Move( filePath.ToString(), filePath.Replace(		// New file name
				filePath.ToString(),
				Application.persistentDataPath + "/save " + string.Format("{0:000}", currRobot) + ".rf"));
			currRobot++;
		}
		
		// The count is the number of .rf files found. With no files the label shows 0.
		GetComponent<UILabel>().text = currRobot + " " + LanguageManager.Instance.GetTextValue("Bar.robots");
	}
}
