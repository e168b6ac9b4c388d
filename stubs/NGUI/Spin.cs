// Stand-in for NGUI (third-party UI kit): Spin, which turns its object every frame.
using UnityEngine;

public class Spin : MonoBehaviour
{
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	void Update()
	{
		Transform t = transform;
		t.localRotation = t.localRotation * Quaternion.Euler(rotationsPerSecond * (360f * Time.deltaTime));
	}
}
