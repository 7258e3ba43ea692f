/*
 * Sets quality level 1 on start, then loads the scene named in level during the second Update, so
 * one frame of the current scene is drawn first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour {

	public string level;
	private int _counter;

	// Use this for initialization
	void Start () {
		_counter = 0;
		QualitySettings.SetQualityLevel(1);
	}
	
	// Update is called once per frame
	void Update () {
		_counter++;
		// Equality means the load fires only once, since the counter keeps rising afterwards.
		if (_counter== 2) {
			_counter = 2;
			SceneManager.LoadScene(level);
		}
	}

	/// <summary>
	/// Loads in the background with activation held back, then activates once progress reaches 0.9,
	/// where Unity stops reporting while activation is off.
	/// </summary>
	IEnumerator loadAsync() {

		//Load AsyncOperation
		AsyncOperation AO = SceneManager.LoadSceneAsync (level);
		
		//Dont let the Scene Activate until you allow it to
		AO.allowSceneActivation = false;

		//When AsyncOperation is not done return null
		while (AO.progress < 0.9f) {
			yield return null;
		}
		
		//When AsyncOperation is done it will let activate scene.
		AO.allowSceneActivation = true;
	}
}
