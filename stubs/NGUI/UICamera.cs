// Stand-in for NGUI (third-party UI kit): UICamera, the event camera, with its current touch.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Whether releasing the current touch still sends OnClick.
	/// </summary>
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	/// <summary>
	/// The touch whose event is being sent. Messages here are sent by the host, so one touch
	/// stands for all of them.
	/// </summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
