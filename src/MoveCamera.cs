/*
 * Pans this object across the world XY plane while the right mouse button is held. Each frame it
 * moves by the cursor's offset from where the drag began, scaled by panSpeed.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour {

	public float panSpeed = 4.0f;
	// Top down movement of the camera on all XY axis
	// Variables
	private Vector3 mouseOrigin;	// Position of cursor when mouse dragging starts

	private bool isPanning;		// This value is true when the mouse right button is held
	
	// Update is called once per frame
	void Update ()
	{   
		// If right mouse button is clicked, save the current mouse position
		if(Input.GetMouseButtonDown(1)){
			mouseOrigin = Input.mousePosition;
			isPanning = true;
		}
		
		// If right mouse button is released, no more camera panning is required
		if (!Input.GetMouseButton(1)) isPanning = false;
		
		// Check for panning state
		// if camera is panning, then find the exact position the mouse has moved
		if (isPanning)
		{
			// Calculate the exact values of X and Y axis for new position of camera
			Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
			
			// The offset is in viewport units and the origin is never reset, so the pan acts as a
			// speed. Holding the cursor half a screen right with panSpeed 4 moves 2 units every
			// frame.
			Vector3 move = new Vector3(pos.x * panSpeed, pos.y * panSpeed, 0);
			
			// Move the camera on it's XY plane
			transform.Translate(move, Space.World);  
		}
	}
}
