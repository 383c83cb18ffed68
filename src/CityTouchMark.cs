/*
 * Spins its object around the z axis at 50 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class CityTouchMark : MonoBehaviour
{
	private const float speed = 50f;

	private Transform tr;

	private void Start()
	{
		tr = base.transform;
	}

	private void Update()
	{
		tr.Rotate(0f, 0f, Time.deltaTime * 50f);
	}
}
