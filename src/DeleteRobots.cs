/*
 * Deletes the save named in the PlayerPrefs key "clicked robot", along with that key. It lowers
 * "Number Robots" by one and renumbers the remaining .rf files.
 */
using UnityEngine;
using System.IO;

public class DeleteRobots : MonoBehaviour {

	void OnClick(){
		string selectedRobot = PlayerPrefs.GetString("clicked robot");
		Debug.Log ("Delete " +selectedRobot);
		PlayerPrefs.DeleteKey (selectedRobot);

		DestroyImmediate (GameObject.Find ("New Game Object"));
		File.Delete (Application.persistentDataPath + selectedRobot+ ".rf");
		int i = PlayerPrefs.GetInt ("Number Robots")-1;
		PlayerPrefs.SetInt ("Number Robots",i);

		int index = 0;
		// Renames the remaining saves from 000 upward in name order, closing the gap left by the
		// deleted file.
		string[] files = Directory.GetFiles (Application.persistentDataPath, "*.rf");
		System.Array.Sort (files, System.StringComparer.Ordinal);
		foreach (string pathFiles in files) {
			// Replace swaps out the whole path, so each file moves to "save NNN.rf". With saves
			// 000 to 002 and 001 deleted, 002 becomes 001.
			File.Move(pathFiles.ToString(), pathFiles.Replace(pathFiles.ToString(), Application.persistentDataPath+ "/save "+string.Format("{0:000}", index) + ".rf"));
			index++;
		}


	}
}
