/// <summary>
/// Robot pairs a Head and a Body, and RobotStorage holds an ordered list of robots for binary
/// serialization. The setters store clones, so later changes to the passed-in parts do not reach
/// the stored robot.
/// </summary>
[System.Serializable]
public class Robot
{
	public Head m_head;
	public Body m_body;
	
	public Robot()
	{
		
	}
	
	public void SetHead(Head head) {m_head = (Head)head.Clone();}
	public void SetBody(Body body) {m_body = (Body)body.Clone();}
	
	public Head GetHead() {return m_head;}
	public Body GetBody() {return m_body;}
}

[System.Serializable]
public class RobotStorage : System.Runtime.Serialization.ISerializable
{
	public System.Collections.Generic.List<Robot> m_robots;
	
	public RobotStorage()
	{
		m_robots = new System.Collections.Generic.List<Robot>();
	}

	/// <summary>
	/// This constructor is the deserialization counterpart and reads the list back under the same
	/// "robot" key.
	/// </summary>
	public RobotStorage(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
	{
		m_robots = (System.Collections.Generic.List<Robot>)info.GetValue("robot", typeof(System.Collections.Generic.List<Robot>));
	}
	
	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
	{
		// The key must match the one the deserialization constructor reads.
		info.AddValue("robot", m_robots);
	}
	
	/// <summary>
	/// The index must lie within 0..Count()-1, or the list throws.
	/// </summary>
	public Robot GetRobot(int idx) { return m_robots[idx];}
	public int Count() { return m_robots.Count;}
	
	public void AddRobot(Robot robot)
	{
		m_robots.Add(robot);
	}
}
