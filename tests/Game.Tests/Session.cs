using System;
using System.Collections.Generic;
using System.IO;
using Platformer;
using Play;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep their state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// One run of the program as examples/Play starts it: the engine and the game's statics reset,
	/// PlayerPrefs on a new temporary file, the host's scenes registered and the boot object made.
	/// Commands go through the host's own command runner.
	/// </summary>
	public static class Session
	{
		public static string PrefsFile;

		public static void Start()
		{
			Start(new Dictionary<string, int>());
		}

		/// <summary>
		/// Starts with these integer PlayerPrefs saved, as a player's earlier runs would have left.
		/// </summary>
		public static void Start(Dictionary<string, int> prefs)
		{
			Engine.Reset();
			XNATest.game = null;
			XNATest.soundGo = null;
			MapLoad.gMapState = null;
			PlatformerGame._gameMode = PlatformerGame.GameMode.Title;
			PlatformerGame._Counter = 0;
			PlatformerGame.loadLevel = false;
			PlatformerGame.levelIndex = -1;
			PlatformerGame.QuitPanel = null;
			LoadMap._start = true;
			LoadMap.loading = null;
			VirtualJoystickRegion.Fire = false;
			SettingsScript.CustomMap = null;

			PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs");
			PlayerPrefs.FilePath = PrefsFile;
			foreach (KeyValuePair<string, int> pref in prefs)
			{
				PlayerPrefs.SetInt(pref.Key, pref.Value);
			}
			Scenes.Register();
			Scenes.Boot();
		}

		/// <summary>
		/// Runs host commands, one a line, and returns every line the host printed.
		/// </summary>
		public static List<string> Run(string commands)
		{
			StringWriter output = new StringWriter();
			Host.Run(new StringReader(commands), output);
			List<string> lines = new List<string>(output.ToString().Split('\n'));
			lines.RemoveAll(delegate (string l) { return l.Length == 0; });
			return lines;
		}

		/// <summary>
		/// The host's status line after the commands.
		/// </summary>
		public static string Status(string commands)
		{
			List<string> lines = Run(commands);
			return lines[lines.Count - 1];
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Engine.Frame();
			}
		}

		/// <summary>
		/// From a fresh start to the level: the title left with Space, the hub of the level's
		/// group chosen and started from the menu, and for a sub-level the hub's exit to it taken
		/// (what ReachedExit leaves for PlatformerGame). Level 99 is the menu's tutorial.
		/// </summary>
		public static void Enter(int level)
		{
			Run("press Space\nwait 2");
			Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			if (level == 99)
			{
				Run("click MenuScript OnClickStartTutorial");
			}
			else
			{
				Run("click MenuScript OnClickLevel " + (level / 10 + 1) + "\nclick MenuScript OnClickStart");
			}
			Run("wait 10");
			if (level % 10 != 0 && level != 99)
			{
				MapLoad.gMapState._currentlevel = level % 10;
				Run("wait 4");
			}
			Assert.Equal(PlatformerGame.GameMode.Playing, PlatformerGame._gameMode);
			Assert.Equal(level, PlatformerGame.levelIndex);
		}

		/// <summary>
		/// The Inside scene's LoadMap, whose inspector arrays hold each level's type.
		/// </summary>
		public static LoadMap Map()
		{
			return GameObject.Find("LoadMap").GetComponent<LoadMap>();
		}

		/// <summary>
		/// Puts the player in the middle of map cell (x, y) and runs a frame, so his controller's
		/// move meets what stands there.
		/// </summary>
		public static void Place(int x, int y)
		{
			Transform player = MapLoad.gMapState._wizard._trans;
			player.position = new Vector3(x * 5 + 2.5f, player.position.y, -y * 5 + 2.5f);
			Engine.Frame();
		}

		/// <summary>
		/// The player's map cell, as the host's status line shows it.
		/// </summary>
		public static Vector2 Tile()
		{
			Vector3 p = MapLoad.gMapState._wizard._trans.position;
			return new Vector2((float)Math.Floor(p.x / 5), (float)Math.Floor((5 - p.z) / 5));
		}
	}
}
