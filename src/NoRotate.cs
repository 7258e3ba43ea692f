/*
 * Keeps the object's world rotation fixed at its value from Start.
 */
using UnityEngine;

public class NoRotate : MonoBehaviour {

    private Quaternion iniRot;

	// Use this for initialization
	void Start () {
        iniRot = this.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    /// <summary>
    /// Runs after the frame's Update calls, so it undoes any rotation applied earlier in the frame,
    /// including rotation inherited from a parent.
    /// </summary>
    void LateUpdate()
    {
        this.transform.rotation = iniRot;
    }
}
