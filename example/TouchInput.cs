using UnityEngine;

/// <summary>
/// One touch of the player. Like NGUI's UICamera, it sends the message to the touched object from
/// its Update, so the message runs inside a frame: a LoadLevel that it calls waits for the end of
/// that frame, as in Unity.
/// </summary>
public class TouchInput : MonoBehaviour
{
	GameObject m_target;
	string m_message;

	/// <summary>
	/// Sends message to target during the next frame, and runs that frame.
	/// </summary>
	public static void Send(GameObject target, string message)
	{
		TouchInput touch = new GameObject("Touch Input").AddComponent<TouchInput>();
		touch.m_target = target;
		touch.m_message = message;
		Host.Step();
	}

	void Update()
	{
		Destroy(gameObject);
		if (m_target != null)
			m_target.SendMessage(m_message);
	}
}
