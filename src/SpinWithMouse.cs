/*
 * Turns the target, or this object when no target is set, about its parent's Y axis as the user
 * drags.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Spin With Mouse")]
public class SpinWithMouse : MonoBehaviour
{
	public Transform target;
	public float speed = 1f;
	
	Transform mTrans;
	
	void Start () { mTrans = transform; }
	
	void OnDrag (Vector2 delta)
	{
		// Clearing the click notification keeps a drag from also counting as a click.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		
		if (target != null)
		{
			// Degrees turned are -0.5 times delta.x times speed, so a delta.x of 10 at speed 1
			// turns -5.
			target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
		}
		else
		{
			mTrans.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * mTrans.localRotation;
		}
	}
}
