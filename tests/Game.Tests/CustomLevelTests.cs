/*
 * Plays from the title into Settings, picks a level text file there and checks the level 100 built
 * from it: tile values, start tile, acid mob, colours, the exit back to Menu, and an empty file
 * giving a void level and an error.
 */
using System;
using System.IO;
using Platformer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CustomLevelTests
	{
		/// <summary>
		/// Row 0 is the empty text before the first newline, so y is the line and x the character:
		/// '@' at (2, 2), '=' at (4, 2), 'a' at (3, 3), 'x' at (4, 4).
		/// </summary>
		private const string Level = "\n #####\n #@.=#\n #.a.#\n #..x#\n #####\n";

		[Fact]
		public void Level100IsBuiltFromTheCustomMapWithRaisedTilesAndStairsCyan()
		{
			Start(Level);
			MapState state = MapLoad.gMapState;
			Map map = state._map;
			Assert.Equal(5, map._level.GetConvertedValue(4, 2));
			Assert.Equal(2, map._level.GetConvertedValue(1, 1));
			Assert.Equal(0, map._level.GetConvertedValue(6, 2));
			Assert.Equal(new Vector2(2, 2), Session.Tile());
			Assert.Single(state._acid);
			Vector2 acid = state._acid[0].ordMapPosition;
			// Floors x / 5 and (5 - y) / 5 to turn the acid's map position back into tile (3, 3).
			Assert.Equal(new Vector2(3, 3), new Vector2((float)Math.Floor(acid.x / 5), (float)Math.Floor((5 - acid.y) / 5)));
			Assert.Equal(Color.cyan, map.GetTile(1, 1).color);
			Assert.Equal(Color.cyan, map.GetTile(4, 2).color);
			Assert.Equal(Color.white, map.GetTile(3, 2).color);

			// its exit leads back to the menu
			Session.Place(4, 4);
			Session.Run("wait 5");
			Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

			// a custom map with no rows leaves a void level, and play goes on, with the error told
			StringWriter errors = new StringWriter();
			// Console.Error goes to a StringWriter only around Start, so the reported error can be
			// read and later output goes back to the console.
			TextWriter console = Console.Error;
			Console.SetError(errors);
			Start("");
			Console.SetError(console);
			Assert.Contains("level file is empty", errors.ToString());
			Assert.Equal(0, MapLoad.gMapState._map._level.GetConvertedValue(4, 2));
			Assert.Empty(MapLoad.gMapState._acid);
		}

		// The level file chosen in the Settings scene starts level 100.
		private static void Start(string level)
		{
			string file = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
			File.WriteAllText(file, level);
			Session.Start();
			Session.Run("press Space\nwait 2\nclick MenuScript OnClickSettings\nwait 1\nclick SettingsScript OnClickCustomMap " + file + "\nwait 10");
			File.Delete(file);
			Assert.Equal(PlatformerGame.GameMode.Playing, PlatformerGame._gameMode);
			Assert.Equal(100, PlatformerGame.levelIndex);
		}
	}
}
