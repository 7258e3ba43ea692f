using System.IO;
using Platformer;
using UnityEngine;

public class SettingsScript : MonoBehaviour
{
	// the custom level (number 100) in the LEVEL<n>.txt format, read by MapState.BuildNew
	public static Stream CustomMap;

	// the chosen level file becomes the custom level, which starts as the tutorial does
	public void OnClickCustomMap(string file)
	{
		CustomMap = new MemoryStream(File.ReadAllBytes(file));
		if (MapLoad.gMapState != null)
		{
			MapLoad.gMapState._lv = 50;
			MapLoad.gMapState._score = 0;
			MapLoad.gMapState._currentlevel = 100;
			PlatformerGame.levelIndex = MapLoad.gMapState._currentlevel;
			MapLoad.gMapState._firef = 1;
		}

		XNATest.game.LoadLevel("Inside");
	}
}
