using System;
using System.IO;
using System.Text;
using Platformer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CustomLevelTests
	{
		private const string Level = "\n #####\n #@.=#\n #.a.#\n #####\n";

		[Fact]
		public void Level100IsBuiltFromTheCustomMapWithRaisedTilesAndStairsCyan()
		{
			Session.Start();
			Session.Enter(0);
			SettingsScript.CustomMap = new MemoryStream(Encoding.ASCII.GetBytes(Level));
			MapState state = MapLoad.gMapState;
			for (int build = 0; build < 2; build++)
			{
				state.BuildNew(100, state._wizard);
				state._wizard.Draw();
				Map map = state._map;
				Assert.Equal(5, map._level.GetConvertedValue(4, 2));
				Assert.Equal(2, map._level.GetConvertedValue(1, 1));
				Assert.Equal(0, map._level.GetConvertedValue(6, 2));
				Assert.Equal(new Vector2(2, 2), Session.Tile());
				Assert.Single(state._acid);
				Vector2 acid = state._acid[0].ordMapPosition;
				Assert.Equal(new Vector2(3, 3), new Vector2((float)Math.Floor(acid.x / 5), (float)Math.Floor((5 - acid.y) / 5)));
				Assert.Equal(Color.cyan, map.GetTile(1, 1).color);
				Assert.Equal(Color.cyan, map.GetTile(4, 2).color);
				Assert.Equal(Color.white, map.GetTile(3, 2).color);
			}

			// a custom map with no rows leaves a void level, and play goes on
			SettingsScript.CustomMap = new MemoryStream();
			state.BuildNew(100, state._wizard);
			Assert.Equal(0, state._map._level.GetConvertedValue(4, 2));
			Assert.Empty(state._acid);
		}
	}
}
