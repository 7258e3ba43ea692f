/*
 * The on-screen joystick region. Its statics hold the joystick layout that Settings loads (dual,
 * right, enabled, follow), the Fire press that QuitScript.FireButtonPress sets and GameControl
 * consumes, and VJRnormals: the direction of the touch dragged in this region, each axis from -1
 * to 1, which GameControl turns into direction flags past 0.8.
 */
using UnityEngine;

public class VirtualJoystickRegion : MonoBehaviour {

	public static bool VJDual;
	public static bool VJRight;
	public static bool VJEnabled;
	public static bool VJFollow;
	public static bool Fire;
	public static Vector2 VJRnormals;

	/// <summary>
	/// The region in screen pixels where a touch starts a drag, and the drag length that gives a
	/// full push.
	/// </summary>
	public Rect region = new Rect(0, 0, 640, 720);
	public float radius = 100;

	private int _fingerId = -1;
	private Vector2 _startPos;

	// Update is called once per frame
	void Update () {
		Vector2 normals = Vector2.zero;
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && region.Contains(touch.position))
			{
				_fingerId = touch.fingerId;
				_startPos = touch.position;
			}
			if (touch.fingerId != _fingerId)
			{
				continue;
			}
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				_fingerId = -1;
			}
			else
			{
				normals = (touch.position - _startPos) / radius;
				if (normals.magnitude > 1)
				{
					normals = normals.normalized;
				}
			}
		}
		VJRnormals = normals;
	}
}
