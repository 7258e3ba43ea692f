/*
 * Sets XNATest.game._control.Fire to true on press and false on release of the fire button for the
 * active touch layout.
 */
using UnityEngine;

public class ButtonHit : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Only one button name is polled per frame. The dual layout wins over the right one, and
		// LButton1 is used otherwise.
		if (VirtualJoystickRegion.VJDual) {
			if (UltimateButton.GetButtonDown ("Button1")) {

				XNATest.game._control.Fire = true;
			}

			if (UltimateButton.GetButtonUp ("Button1")) {
				XNATest.game._control.Fire = false;
			}

		} else if (VirtualJoystickRegion.VJRight) {
			if (UltimateButton.GetButtonDown ("RButton1")) {
				
				XNATest.game._control.Fire = true;
			}
			
			if (UltimateButton.GetButtonUp ("RButton1")) {
				XNATest.game._control.Fire = false;
			}
						
		} else {
			if (UltimateButton.GetButtonDown ("LButton1")) {
				
				XNATest.game._control.Fire = true;
			}
			
			if (UltimateButton.GetButtonUp ("LButton1")) {
				XNATest.game._control.Fire = false;
			}
		}	
	}
}
