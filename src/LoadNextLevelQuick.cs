/*
 * Consumes each PlatformerGame.loadLevel request once. In the "Inside" scene it sets
 * LoadMap._start to rebuild the level in place; elsewhere it unloads unused assets and loads the
 * "Loading" scene in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Platformer;

public class LoadNextLevelQuick : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Platformer.PlatformerGame.loadLevel) {
			Platformer.PlatformerGame.loadLevel = false;
			if (SceneManager.GetActiveScene ().name == "Inside") {
				LoadMap._start = true;
			} else {
				Resources.UnloadUnusedAssets();
				Platformer.PlatformerGame.loadLevel = false;
				StartCoroutine ("loadAsync");
			}
		}
	}

	IEnumerator loadAsync() {
		
		//Load AsyncOperation
		AsyncOperation async = SceneManager.LoadSceneAsync("Loading");

		yield return async;

	}
}
