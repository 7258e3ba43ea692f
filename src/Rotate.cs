/*
 * Adds rotationsPerSecond × 360 degrees per second to the Y Euler angle.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	private void Update()
	{
		transform.eulerAngles += Time.deltaTime * Vector3.up * this.rotationsPerSecond * 360f;
	}

	public float rotationsPerSecond = 0.1f;
}
