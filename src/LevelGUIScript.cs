/*
 * Loads the scene named "Menu" whenever ExitOnClick is called.
 */
using UnityEngine;

public class LevelGUIScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ExitOnClick() {
		Application.LoadLevel("Menu");
	}
}
