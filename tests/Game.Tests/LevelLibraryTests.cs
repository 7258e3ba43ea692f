/*
 * Builds level 100 from an in-memory custom map and checks the loader's result: tile kinds and
 * floors, zero off the map, the wizard's start, spawned mobs and their names, links between paired
 * cells and exit numbers. A last test reads a colour file.
 */
using System.IO;
using System.Text;
using LevelLibrary;
using Platformer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelLibraryTests
	{
		/// <summary>
		/// Row 0 is the empty text before the first newline, so y is the line and x the character:
		/// '@' at (3, 2), '=' at (2, 5), 'A' at (6, 5).
		/// </summary>
		private const string Tiles = "\n #########\n #.@o.o.p#\n #.......#\n #y.y.u.e#\n #=~a.A.e#\n #rkqnml,#\n #h.a.x..#\n #########";
		private const string Numbers = "\n\n    2 1 1\n\n  1 2 1 1\n        1\n        2\n      3";

		private static Map BuildCustom()
		{
			Session.Start();
			Session.Enter(0);
			StringBuilder text = new StringBuilder();
			string[] rows = Tiles.Split('\n');
			for (int y = 0; y < 90; y++)
			{
				text.Append(y < rows.Length ? rows[y] : "").Append('\n');
			}
			text.Append(Numbers);
			SettingsScript.CustomMap = new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()));
			// Zeroed so the 100 asserted later can only come from BuildNew.
			MapLoad.gMapState._wizard.height = 0;
			MapLoad.gMapState.BuildNew(100, MapLoad.gMapState._wizard);
			return MapLoad.gMapState._map;
		}

		private static string Cell(Map map, int x, int y)
		{
			// wgetworld takes world units, 16 a tile, while the floor grid takes tile indices.
			return map.wgetworld(x * 16, y * 16) + " " + map._level.GetFloorValue(x, y);
		}

		[Fact]
		public void CustomLevelReadsTilesFloorsStartAndMobs()
		{
			Map map = BuildCustom();
			MapState state = MapLoad.gMapState;

			Assert.Equal("Floor2 2", Cell(map, 1, 1));
			Assert.Equal("Floor1 1", Cell(map, 3, 2));
			Assert.Equal("Stairs 1", Cell(map, 2, 5));
			Assert.Equal("Walter 1", Cell(map, 3, 5));
			Assert.Equal("AcidGenerator 2", Cell(map, 6, 5));
			Assert.Equal("Ghost 1", Cell(map, 2, 7));
			Assert.Equal("Empty 0", Cell(map, 0, 2));
			Assert.Equal("Empty 0", Cell(map, 20, 20));
			Assert.Equal("Empty 0", Cell(map, 90, 2));
			Assert.Equal("Empty 0", Cell(map, 2, 90));
			Assert.Equal(0, map._level.GetConvertedValue(-1, 2) + map._level.GetFloorValue(2, -1) + map._level.GetConvertedValue2(90, 1)
				+ map._level.GetConvertedValue3(-1, -1) + map._level.GetConvertedValue4(1, 90) + map.keyx(-1, 2) + map.keyy(2, 90));

			// Tile (3, 2) at 32 units a tile, plus 6.5.
			Assert.Equal(new Vector2(3 * 32 + 6.5f, 2 * 32 + 6.5f), state._wizard.StartMapPosition);
			Assert.Equal(100, state._wizard.height);

			Assert.Equal("3 1 1 1 1 1 1 1 1", state._acid.Count + " " + state._spider.Count + " " + state._skull.Count + " " + state._spiderKing.Count
				+ " " + state._knight.Count + " " + state._smallskull.Count + " " + state._KingSkull.Count + " " + state._Ball.Count + " " + state._Boss.Count);
			Assert.Equal("MobA0 MobA1 MobA2 MobS0 MobK0 MobO0 MobN0 MobM0 MobQ0 MobB0 MobX0", string.Join(" ", new string[] {
				state._acid[0]._go.name, state._acid[1]._go.name, state._acid[2]._go.name, state._spider[0]._go.name, state._skull[0]._go.name,
				state._spiderKing[0]._go.name, state._knight[0]._go.name, state._smallskull[0]._go.name, state._KingSkull[0]._go.name,
				state._Ball[0]._go.name, state._Boss[0]._go.name }));
			Assert.Equal(100, state._acid[0].height);
			Assert.Equal(200, state._acid[1].height);
		}

		[Fact]
		public void CustomLevelPairsKeysWithDoorsTeleportersAndNumbersExits()
		{
			Map map = BuildCustom();

			// Values trace to the numbers grid: (4, 2) and (4, 4) both carry 2, and (6, 2), (8,
			// 2), (2, 4) and (6, 4) all carry 1.
			Assert.Equal("2,4 4,4 6,4", map.keyx(6, 2) + "," + map.keyy(6, 2) + " " + map.keyx(4, 2) + "," + map.keyy(4, 2)
				+ " " + map.keyx(8, 2) + "," + map.keyy(8, 2));
			Assert.Equal("8,5 8,4", map.keyx(8, 4) + "," + map.keyy(8, 4) + " " + map.keyx(8, 5) + "," + map.keyy(8, 5));
			Assert.Equal(0, map.keyx(2, 4) + map.keyy(2, 4));
			// An exit's keyx is the number under it: 3 at (6, 7) and 2 at (8, 6).
			Assert.Equal(3, map.keyx(6, 7));
			Assert.Equal(2, map.keyx(8, 6));
		}

		[Fact]
		public void ColourFileGivesUnitysExactColours()
		{
			Color[] expected = { Color.white, Color.white, Color.black, Color.green, Color.Lerp(Color.green, Color.black, 0.5f),
				Color.grey, Color.yellow, GameScreen._darkyellow, Color.red, GameScreen._darkred, Color.blue, Color.magenta,
				Color.cyan, GameScreen._upperCol2, GameScreen._upperCol, GameScreen._upperCol3, Color.white };
			LevelColour colour = new LevelColour();
			// Row 0's seventeen characters line up with expected by column, with '?' giving white;
			// the carriage return must not add a column.
			colour.Load(new MemoryStream(Encoding.UTF8.GetBytes(" .kgdayYrRbmcCuU?\r\n.g")));
			colour.ConvertToArray();

			for (int x = 0; x < expected.Length; x++)
			{
				Assert.True(colour.GetValue(x, 0) == expected[x], "column " + x + ": " + colour.GetValue(x, 0));
			}
			Assert.True(colour.GetValue(1, 1) == Color.green);
			// '.' on row 1 and (5, 2), a row past the end, both give white.
			Assert.True(colour.GetValue(0, 1) == Color.white && colour.GetValue(5, 2) == Color.white);
		}
	}
}
