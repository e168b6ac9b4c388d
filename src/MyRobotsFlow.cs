using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Shows the saved robots three to a page, newest first, in the Stage containers. The left
/// container holds robot firstRobotOnPage, the middle one the robot before it and the right one
/// the robot before that, as FlowScreen reads them when a container is clicked.
/// </summary>
public class MyRobotsFlow : MonoBehaviour
{
	private static readonly string[] s_containers = {"LeftContainer", "MiddleContainer", "RightContainer"};

	/// <summary>
	/// Number of the robot in the left container.
	/// </summary>
	private int m_firstRobotOnPage;

	/// <summary>
	/// Number of saved robots (save 000.rf onwards).
	/// </summary>
	private int m_robotCount;

	void Start()
	{
		m_robotCount = Directory.GetFiles(Application.persistentDataPath, "*.rf").Length;
		ShowPage(m_robotCount - 1);
	}

	/// <summary>
	/// Shows the next three older robots, if there are any.
	/// </summary>
	public void NextPage()
	{
		if (m_firstRobotOnPage - 3 >= 0)
			ShowPage(m_firstRobotOnPage - 3);
	}

	/// <summary>
	/// Shows the three newer robots, if there are any.
	/// </summary>
	public void PreviousPage()
	{
		if (m_firstRobotOnPage + 3 < m_robotCount)
			ShowPage(m_firstRobotOnPage + 3);
	}

	/// <summary>
	/// Rebuilds each container's robot from its save, two levels below the container (a/b). A
	/// container with no robot gets no animation and no click.
	/// </summary>
	void ShowPage(int firstRobot)
	{
		m_firstRobotOnPage = firstRobot;
		PlayerPrefs.SetInt("firstRobotOnPage", firstRobot);

		PartsPopulation.CheckExistence();
		PartsPopulation partCreator = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();

		for (int i = 0; i < s_containers.Length; i++)
		{
			Transform container = transform.FindChild(s_containers[i]);
			Transform mount = container.GetChild(0).GetChild(0);
			if (mount.childCount > 0)
				DestroyImmediate(mount.GetChild(0).gameObject);

			// The same name FlowScreen sets as "clicked robot" for this container.
			string robotName = "/save " + string.Format("{0:000}", firstRobot - i);
			RobotStorage storage = firstRobot - i >= 0 ? Xml<RobotStorage>.Deserialize(robotName) : null;
			bool hasRobot = storage != null;
			if (hasRobot)
			{
				Robot robotSaved = storage.GetRobot(0);
				Dictionary<string, GameObject> parts = new Dictionary<string, GameObject>();
				parts["Head"] = partCreator.CreatePhenom("Head", robotSaved);
				parts["Body"] = partCreator.CreatePhenom("Body", robotSaved);

				GameObject robot;
				new RobotInterpreter().Interpretation(parts, out robot);
				robot.transform.parent = mount;
				robot.transform.localPosition = Vector3.zero;
				robot.transform.localRotation = Quaternion.identity;
				robot.transform.localScale = Vector3.one;
			}
			container.GetComponent<AnimationManager>().enabled = hasRobot;
			container.GetComponent<Collider>().enabled = hasRobot;
		}
	}
}
