/*
 * Rebuilds every shipped level in one session and compares its gold, star and boss totals with the
 * Counts rows, then checks that the hub opens a door for each unlocked level. The first test
 * enters the hub once and rebuilds each level in place through the shared MapLoad.gMapState, so
 * all rows reuse one map state and wizard.
 */
using System.Collections.Generic;
using Platformer;
using Xunit;

namespace Game.Tests
{
	public class LevelTests
	{
		// level, then the gold, stars and bosses its file holds
		private static readonly int[,] Counts = {
			{ 0, 0, 0, 0 }, { 1, 1, 3, 0 }, { 2, 1, 3, 0 }, { 3, 1, 3, 0 }, { 4, 1, 3, 0 }, { 5, 1, 3, 0 }, { 6, 1, 3, 0 },
			{ 7, 2, 3, 0 }, { 8, 1, 3, 0 }, { 9, 1, 3, 1 }, { 10, 0, 0, 0 }, { 11, 6, 3, 0 }, { 12, 1, 3, 0 }, { 13, 1, 3, 0 },
			{ 14, 1, 3, 0 }, { 15, 2, 3, 0 }, { 16, 1, 3, 0 }, { 17, 1, 3, 0 }, { 18, 1, 3, 0 }, { 19, 1, 3, 2 }, { 20, 0, 0, 0 },
			{ 21, 3, 3, 0 }, { 22, 4, 3, 0 }, { 23, 1, 3, 0 }, { 24, 2, 3, 1 }, { 99, 1, 3, 0 } };

		[Fact]
		public void EveryShippedLevelBuildsWithTheCountsItsFileHolds()
		{
			Session.Start();
			Session.Enter(0);
			MapState state = MapLoad.gMapState;
			LoadMap loadMap = Session.Map();

			for (int i = 0; i < Counts.GetLength(0); i++)
			{
				int level = Counts[i, 0];
				PlatformerGame.levelIndex = level;
				state._currentlevel = level;
				state._gameScreen.ResetMap();
				state.BuildNew(level, state._wizard);
				state._map.levelType = loadMap.LevelType[level];
				XNATest.game.InitLevel();
				state._wizard.Draw();
				// Both sides are joined into one string so that a failing row names its level and
				// all three totals at once.
				Assert.Equal(level + ": " + Counts[i, 1] + " " + Counts[i, 2] + " " + Counts[i, 3],
					level + ": " + state._map.totalGold + " " + state._map.totalStars + " " + state._map.totalBoss);
			}
		}

		[Fact]
		public void HubOpensTheDoorsOfTheUnlockedLevels()
		{
			Dictionary<string, int> prefs = new Dictionary<string, int>();
			prefs["MaxLevel"] = 13;
			Session.Start(prefs);
			Session.Enter(10);
			Map map = MapLoad.gMapState._map;

			// Doors sit at x = 2 * door cells, so MaxLevel 13 opens cells 2, 4 and 6 while cell 8
			// keeps its door tiles; cell numbers are scaled by 16 for wgetworld.
			for (int door = 1; door <= 3; door++)
			{
				Assert.Equal(Map.tileType.Floor1, map.wgetworld(2 * door * 16, 8 * 16));
				Assert.Equal(Map.tileType.Floor1, map.wgetworld(2 * door * 16, 9 * 16));
			}
			Assert.Equal(Map.tileType.Door1, map.wgetworld(8 * 16, 8 * 16));
			Assert.Equal(Map.tileType.Door2, map.wgetworld(8 * 16, 9 * 16));
		}
	}
}
