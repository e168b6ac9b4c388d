/*
 * Moves a cloud left with its TweenPosition. Start records the speed of the first pass, and
 * restart reuses that speed to loop a full right-to-left pass.
 */
using UnityEngine;

public class RestartCloud : MonoBehaviour 
{
	private float speed;
	private float yDelta = 100.0f;

	// Use this for initialization
	void Start () 
	{
		TweenPosition tween = GetComponent<TweenPosition>();
		float yAnim = tween.from.y;
		float xAnim = -GetComponent<UITexture>().localSize.x * 0.9f;
		// For width 200, x 100 and duration 2, the target x is -180 and the speed is (180+100)/2 =
		// 140.
		speed = (-xAnim + transform.position.x) / tween.duration;

		tween.to = new Vector3(xAnim, yAnim - yDelta, 0);
		tween.Play();
	}
	
	public void restart()
	{
		TweenPosition tween = GetComponent<TweenPosition>();
		float yAnim = tween.from.y;
		tween.from = new Vector3(GetComponent<UITexture>().localSize.x * 0.9f, yAnim, 0);
		tween.to = new Vector3(-GetComponent<UITexture>().localSize.x * 0.9f, yAnim - yDelta, 0);
		// Keeps the same speed on the loop: 360/140 ≈ 2.57 s.
		tween.duration = GetComponent<UITexture>().localSize.x * 0.9f * 2 / speed;
		tween.Reset();
		tween.onFinished.Clear();
		tween.style = UITweener.Style.Loop; 
		tween.Play();
	}
}
