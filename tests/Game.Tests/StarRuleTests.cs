using System.Collections.Generic;
using Platformer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StarRuleTests
	{
		// From its hub the player steps on the exit to the level, which has this star rule.
		static void TakeExit(int level, string rule)
		{
			Session.Map().LevelType[level] = rule;
			Session.Place(level % 10 * 2, 7);
			Session.Frames(4);
			Assert.Equal(level, PlatformerGame.levelIndex);
		}

		static Map.tileType Cell(int x, int y)
		{
			return MapLoad.gMapState._map.wgetworld(x * 16, y * 16);
		}

		// The map cell of a scene object, as (x, 0, y).
		static Vector3 CellOf(string name)
		{
			Vector3 p = GameObject.Find(name).transform.position;
			return new Vector3((int)(p.x / 5), 0, (int)((5 - p.z) / 5));
		}

		[Fact]
		public void TimedLevelLosesStarsAndKillsThePlayerPastItsTarget()
		{
			// Target 12 s: three stars for 6 s, then one less every 2 s; a star takes 10 s off;
			// past 12 s the player dies. The 8 s spent in the hub do not count.
			Session.Start();
			Session.Enter(0);
			Session.Run("wait 400");
			TakeExit(1, "T12");
			Assert.Contains("stars=3/3", Session.Status("wait 300"));
			Assert.Contains("stars=2/3", Session.Status("wait 150"));
			Session.Place(6, 2);
			Assert.Contains("stars=3/3", Session.Status("wait 1"));
			Assert.Contains("mode=Playing", Session.Status("wait 550"));
			Assert.Contains("mode=Dead", Session.Status("wait 60"));
			Assert.True(MapLoad.gMapState._lv <= 0);
		}

		[Fact]
		public void StarsAndGoldCountTowardsTheRating()
		{
			// X2: a star is worth 1.5 of the three; N6: a gold coin half of one.
			Session.Start();
			Session.Enter(14);
			Session.Place(6, 3);
			Assert.Contains("stars=2/3", Session.Status("wait 1"));
			Session.Place(3, 6);
			Assert.Contains("stars=3/3", Session.Status("wait 1"));

			Session.Start();
			Session.Enter(11);
			Session.Place(4, 2);
			Session.Place(6, 2);
			Assert.Contains("stars=1/3", Session.Status("wait 1"));
			Session.Place(2, 3);
			Session.Place(8, 3);
			Assert.Contains("stars=2/3", Session.Status("wait 1"));
		}

		[Fact]
		public void GoldLevelEndsWhenAllItsGoldIsTaken()
		{
			// Level 1's gold does not count in level 7 (G, two coins).
			Session.Start();
			Session.Enter(1);
			Session.Place(4, 2);
			Session.Place(8, 2);
			Session.Frames(4);
			Session.Place(14, 7);
			Session.Frames(4);
			Assert.Equal(7, PlatformerGame.levelIndex);
			Session.Place(9, 3);
			Assert.EndsWith("stars=2/3 tile=9,3", Session.Status("wait 2"));
			Session.Place(5, 9);
			Assert.EndsWith("stars=3/3 tile=10,10", Session.Status("wait 2"));
		}

		[Fact]
		public void TimedRulesTeleportToTheEndPadAtTheirTarget()
		{
			// P: the stars stay and are kept.
			Session.Start();
			Session.Enter(0);
			TakeExit(2, "P4");
			Session.Place(9, 5);
			Assert.Contains("score=0 fire=1 key=none stars=3/3 tile=9,5", Session.Status("wait 150"));
			Assert.EndsWith("tile=6,6", Session.Status("wait 60"));

			// A key carried through the teleport still opens its door.
			Session.Start();
			Session.Enter(0);
			TakeExit(3, "P4");
			Session.Place(5, 2);
			Assert.EndsWith("key=Key1 stars=3/3 tile=5,9", Session.Status("wait 200"));
			Session.Place(5, 4);
			Session.Place(5, 5);
			Assert.Contains("key=none", Session.Status("wait 60"));
			Assert.Equal(Map.tileType.Floor1, Cell(5, 5));

			// S: a key door opens each quarter, releasing the small skulls.
			Session.Start();
			Session.Enter(0);
			TakeExit(6, "S8");
			Session.Run("wait 190");
			Assert.Equal(Map.tileType.Floor1, Cell(6, 6));
			Assert.Equal(Map.tileType.Door1, Cell(8, 6));
			Assert.EndsWith("tile=13,5", Session.Status("wait 230"));

			// B: the boss was not shot.
			Session.Start();
			Session.Enter(0);
			TakeExit(9, "B4");
			Assert.Contains("stars=0/3 tile=2,2", Session.Status("wait 150"));
			Assert.EndsWith("tile=8,7", Session.Status("wait 60"));
		}

		[Fact]
		public void FinishingALevelSavesProgressAndStartsBesideItsExit()
		{
			Session.Start();
			Session.Enter(0);
			Assert.Equal(Map.tileType.Door1, Cell(4, 8));
			Session.Place(2, 7);
			Session.Frames(4);
			// East from level 1's start: gold, a star, the exit; back in the hub below exit 1,
			// facing away from it, door 2 open, a one-star plaque on exit 1 and the helper on 2.
			Assert.Contains("level=0 health=50 score=7 fire=1 key=none stars=0/3 tile=2,8", Session.Status("joy Joy1 0 1 186"));
			Assert.True(MapLoad.gMapState._wizard._trans.forward.z < -0.9f);
			Assert.Equal(2, PlayerPrefs.GetInt("MaxLevel"));
			Assert.Equal(" 1 ", PlayerPrefs.GetString("Stars").Substring(0, 3));
			Assert.Equal(Map.tileType.Floor1, Cell(4, 8));
			Assert.Equal(Map.tileType.Floor1, Cell(4, 9));
			Assert.Equal(new Vector3(2, 0, 7), CellOf("Star1"));
			Assert.Equal(new Vector3(4, 0, 7), CellOf("ExitHelp"));
		}

		[Fact]
		public void ABetterRatingStaysAndTheGroupsLastLevelOpensTheNextHub()
		{
			Session.Start();
			Session.Enter(1);
			Session.Place(6, 2);
			Session.Place(3, 4);
			Session.Place(8, 2);
			Session.Frames(4);
			Assert.Equal(" 2", PlayerPrefs.GetString("Stars").Substring(0, 2));
			// Again with one star.
			Session.Place(2, 7);
			Session.Frames(4);
			Session.Place(6, 2);
			Session.Place(8, 2);
			Session.Frames(4);
			Assert.Equal(0, PlatformerGame.levelIndex);
			Assert.Equal(" 2", PlayerPrefs.GetString("Stars").Substring(0, 2));

			// Leaving level 9 unlocks 11, so hub 0 opens exit A to hub 10.
			Dictionary<string, int> max = new Dictionary<string, int>();
			max["MaxLevel"] = 9;
			Session.Start(max);
			Session.Enter(9);
			Session.Place(8, 8);
			Session.Frames(4);
			Assert.Equal(11, PlayerPrefs.GetInt("MaxLevel"));
			Assert.Equal(Map.tileType.Floor1, Cell(20, 8));
			Session.Place(20, 7);
			Session.Frames(4);
			Assert.Equal(10, PlatformerGame.levelIndex);
		}
	}
}
