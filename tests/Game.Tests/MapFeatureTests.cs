using System.IO;
using System.Text;
using Platformer;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

namespace Game.Tests
{
	public class MapFeatureTests
	{
		static Map.tileType Cell(int x, int y)
		{
			return MapLoad.gMapState._map.wgetworld(x * 16, y * 16);
		}

		// The player on cell (fromX, fromY), facing cell (x, y).
		static void Stand(int fromX, int fromY, int x, int y)
		{
			Session.Place(fromX, fromY);
			Transform player = MapLoad.gMapState._wizard._trans;
			player.localRotation = Quaternion.LookRotation(new Vector3(x - fromX, 0, fromY - y), Vector3.up);
			MapLoad.gMapState._wizard._go.GetComponent<FirstPersonController>().UpdateLook();
		}

		// Fires one ball from cell (fromX, fromY) towards cell (x, y) and returns it: the first
		// free slot, the one the game takes.
		static Fire FireAt(int fromX, int fromY, int x, int y)
		{
			Stand(fromX, fromY, x, y);
			Session.Run("wait 31");
			Fire ball = MapLoad.gMapState._fire.Find(delegate (Fire f) { return f.wobject_on == 0; });
			Session.Run("press Space");
			return ball;
		}

		[Fact]
		public void GoldStarsAndBottlesAreTakenOnce()
		{
			Session.Start();
			Session.Enter(1);
			Session.Place(4, 2);
			Session.Place(4, 3);
			Assert.Contains("score=2 ", Session.Status("wait 1"));
			Session.Place(4, 2);
			Session.Place(6, 2);
			Assert.Contains("score=7 fire=1 key=none stars=1/3", Session.Status("wait 1"));
			Assert.Equal(Map.tileType.Floor1, Cell(4, 2));
			Assert.Null(MapLoad.gMapState._map.GetTile(6, 2).item);

			// Level 2 (type P) keeps its stars.
			Session.Start();
			Session.Enter(2);
			Session.Place(3, 3);
			Session.Place(3, 5);
			Session.Place(9, 5);
			Assert.Contains("health=65 score=0 fire=2 ", Session.Status("wait 1"));
			Assert.Equal(Map.tileType.Star, Cell(9, 5));
		}

		[Fact]
		public void KeysOpenOnlyTheirOwnDoors()
		{
			Session.Start();
			Session.Enter(3);
			Session.Place(5, 2);
			Assert.Contains("key=Key1", Session.Status("wait 1"));
			// Key o does not open door u.
			Session.Place(5, 7);
			Assert.Contains("key=Key1", Session.Status("wait 60"));
			Assert.Equal(Map.tileType.Door2, Cell(5, 7));
			Session.Place(5, 4);
			Session.Place(5, 5);
			Assert.Contains("key=none", Session.Status("wait 60"));
			Assert.Equal(Map.tileType.Floor1, Cell(5, 5));
			Session.Place(9, 2);
			Assert.Contains("key=Key2", Session.Status("wait 1"));
			Session.Place(5, 6);
			Session.Place(5, 7);
			Assert.Contains("key=none", Session.Status("wait 60"));
			Assert.Equal(Map.tileType.Floor1, Cell(5, 7));
		}

		[Fact]
		public void TeleportersStairsAndBridgesCarryThePlayer()
		{
			Session.Start();
			Session.Enter(4);
			Session.Place(3, 3);
			Assert.EndsWith("tile=9,3", Session.Status("wait 30"));
			// Back after stepping off; the end pad by the exit leads nowhere.
			Session.Place(10, 3);
			Session.Place(9, 3);
			Assert.EndsWith("tile=3,3", Session.Status("wait 30"));
			Session.Place(11, 7);
			Assert.EndsWith("tile=11,7", Session.Status("wait 30"));

			Session.Start();
			Session.Enter(8);
			Assert.Equal(Map.tileType.Stairs, Cell(5, 4));
			Assert.Equal(Map.tileType.Bridge1, Cell(7, 4));
			Assert.Equal(Map.tileType.Walter, Cell(7, 5));
			Assert.Equal(Map.tileType.Stairs, Cell(9, 4));
			// Up the stairs, over the bridge across the water, down the stairs to the exit.
			Stand(4, 4, 12, 4);
			Assert.Contains("level=0 ", Session.Status("joy Joy1 0 1 250"));
		}

		[Fact]
		public void SwitchesLowerAndRaiseTheirPlatforms()
		{
			Session.Start();
			Session.Enter(5);
			Map map = MapLoad.gMapState._map;
			Session.Place(3, 4);
			Session.Frames(100);
			for (int y = 2; y <= 7; y++)
			{
				Assert.Equal(-5f, map.GetTile(8, y).goPlat.transform.localPosition.y, 2);
			}
			Session.Place(10, 4);
			Session.Frames(100);
			for (int y = 2; y <= 7; y++)
			{
				Assert.Equal(-0.5f, map.GetTile(8, y).goPlat.transform.localPosition.y, 2);
			}
		}

		[Fact]
		public void FireOpensForceFieldsFromForceTilesAndClearsWebs()
		{
			Session.Start();
			Session.Enter(7);
			FireAt(2, 4, 4, 4);
			Session.Frames(40);
			Assert.Equal(Map.tileType.Floor1, Cell(4, 5));
			Assert.False(MapLoad.gMapState._map.GetTile(4, 5).go.activeSelf);
			Assert.Equal(Map.tileType.ForceField, Cell(3, 5));
			FireAt(7, 7, 7, 8);
			Session.Frames(40);
			Assert.Equal(Map.tileType.Floor1, Cell(8, 8));
			Assert.Equal(Map.tileType.ForceField, Cell(8, 9));

			// Opening a field refreshes the field's own cell, not the Force tile in the corner
			// of this custom level.
			SettingsScript.CustomMap = new MemoryStream(Encoding.ASCII.GetBytes("2\n ######\n #@.2.#\n #..&.#\n ######\n"));
			MapLoad.gMapState.BuildNew(100, MapLoad.gMapState._wizard);
			FireAt(2, 2, 4, 2);
			Session.Frames(40);
			Assert.Equal(Map.tileType.Floor1, Cell(4, 3));
			Assert.NotNull(MapLoad.gMapState._map.GetTile(0, 0).item);

			Session.Start();
			Session.Enter(2);
			// Each ball stops at the web, which is gone after the fifth.
			for (int shot = 1; shot <= 5; shot++)
			{
				Assert.Equal(Map.tileType.Web, Cell(6, 3));
				Fire ball = FireAt(4, 3, 6, 3);
				Session.Frames(30);
				Assert.NotEqual(1, ball.wobject_on);
			}
			Assert.Equal(Map.tileType.Floor1, Cell(6, 3));
		}

		[Fact]
		public void SpecialTilesTurnReverseAndCarryFireBalls()
		{
			Session.Start();
			Session.Enter(12);
			Fire ball = FireAt(2, 5, 4, 5);
			Session.Frames(20);
			Assert.Equal(new Vector3(0, 0, -1), ball.direction);
			Assert.Equal(4, (int)(ball._trans.position.x / 5));

			ball = FireAt(7, 5, 9, 5);
			Session.Frames(16);
			Assert.Equal(-1, ball.direction.x, 2);

			ball = FireAt(2, 3, 4, 3);
			Session.Frames(15);
			Assert.Equal(9, (int)(ball._trans.position.x / 5));
		}
	}
}
