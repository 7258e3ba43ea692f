/*
 * Checks the ten-row high-score table kept in PlayerPrefs under the keys iHScore,
 * iHScoreDifficulty and iHScoreName for i 0 to 9, both ways a run's entry is saved, the HighScore
 * class's reads and reset, and the pause panel. EndRunOnFullTable fills the table through
 * FillTable, enters level 1, sets the score and quits by Yes, so each entry test starts on the
 * NewHighScore scene. The pause tests watch the game mode, the panel and the player's tile.
 */
using System.Collections.Generic;
using Platformer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ScoreTests
	{
		[Fact]
		public void BothEntriesKeepTheTenBestHighestFirst()
		{
			// A 500 lands after the existing F 500; the empty name is saved as UNK, and J 100
			// falls off the end.
			EndRunOnFullTable(500);
			Session.Run("type Name\nclick NewHighScoreScript SaveHighScore\nwait 1");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.Equal(new string[] { "A 1000", "B 900", "C 800", "D 700", "E 600", "F 500", "UNK 500", "G 400", "H 300", "I 200" },
				new HighScore().Scores.ToArray());

			// Return saves the entry without a typed name, placing 900 after B 900, and the run's
			// score is reset to 0.
			EndRunOnFullTable(900);
			Session.Run("press Return\nwait 2");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.Equal(0, MapLoad.gMapState._score);
			Assert.Equal(new string[] { "A 1000", "B 900", "UNK 900", "C 800", "D 700", "E 600", "F 500", "G 400", "H 300", "I 200" },
				new HighScore().Scores.ToArray());
		}

		[Fact]
		public void HighScoreReadsChecksRefreshesAndResets()
		{
			Session.Start();
			// An empty table reads UNK 0 in every row, and a new high score must beat the lowest
			// row: 1 passes, 0 does not.
			HighScore table = new HighScore();
			Assert.Equal("UNK 0", table.Scores[9]);
			Assert.True(table.IsNewHighScore(1, 0));
			Assert.False(table.IsNewHighScore(0, 0));

			// After filling, 100 only ties J 100 and fails, while 101 passes.
			FillTable();
			Assert.False(table.IsNewHighScore(100, 0));
			Assert.True(table.IsNewHighScore(101, 0));
			// Scores is read again only through Refresh; IsNewHighScore saw the filled values
			// before it.
			table.Refresh();
			Assert.Equal("A 1000", table.Scores[0]);
			Assert.Equal("J 100", table.Scores[9]);

			List<string> screen = Session.Run("press Space\nwait 2\nclick MenuScript OnClickHighScore\nwait 2\nscreen");
			Assert.Contains("text HighScoreScript/Row10: J 100", screen);
			// Reset writes UNK 0 into all ten rows and 0 into 0HScore, so the table accepts a
			// score of 1 again.
			screen = Session.Run("click HighScoreScript OnClickReset\nscreen");
			Assert.Equal(10, screen.FindAll(delegate (string l) { return l.StartsWith("text HighScoreScript/Row") && l.EndsWith(": UNK 0"); }).Count);
			Assert.Equal(0, PlayerPrefs.GetInt("0HScore", -1));
			Assert.True(table.IsNewHighScore(1, 0));
		}

		[Fact]
		public void PausePanelHoldsPlayUntilNoAndYesEndsTheRun()
		{
			Session.Start();
			Session.Enter(1);
			GameObject panel = PlatformerGame.QuitPanel;
			Assert.False(panel.activeSelf);

			// While paused, 40 frames of forward joystick leave the player on tile (2,2).
			Session.Run("click QuitScript OpenQuitPanel\njoy Joy1 0 1 40");
			Assert.Equal(PlatformerGame.GameMode.Paused, PlatformerGame._gameMode);
			Assert.True(panel.activeSelf);
			Assert.Equal(new Vector2(2, 2), Session.Tile());

			// After No the same input moves him one cell, to (3,2).
			Session.Run("click QuitScript OnClickNo\njoy Joy1 0 1 40");
			Assert.Equal(PlatformerGame.GameMode.Playing, PlatformerGame._gameMode);
			Assert.False(panel.activeSelf);
			Assert.Equal(new Vector2(3, 2), Session.Tile());

			Session.Run("click QuitScript OnApplicationPause False");
			Assert.Equal(PlatformerGame.GameMode.Playing, PlatformerGame._gameMode);
			// Losing focus pauses the game and shows the quit panel; regaining it changes nothing.
			Session.Run("click QuitScript OnApplicationPause True");
			Assert.Equal(PlatformerGame.GameMode.Paused, PlatformerGame._gameMode);
			Assert.True(panel.activeSelf);

			// Yes with a score of 0 goes to the menu and saves no row.
			Session.Run("click QuitScript OnClickYes\nwait 2");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.False(PlayerPrefs.HasKey("0HScore"));
		}

		[Fact]
		public void NoAfterTheHubsExitZeroPutsThePlayerBackAtHisStart()
		{
			Session.Start();
			Session.Enter(0);
			// Reaching cell (11,15) in the hub pauses with the quit panel shown.
			Session.Place(11, 15);
			Session.Run("wait 1");
			Assert.Equal(PlatformerGame.GameMode.Paused, PlatformerGame._gameMode);
			Assert.True(PlatformerGame.QuitPanel.activeSelf);

			// No puts the player back, active, on tile (2,13), from where he can still move north
			// to (2,12).
			Session.Run("click QuitScript OnClickNo");
			Assert.True(MapLoad.gMapState._wizard._go.activeSelf);
			Assert.Equal(new Vector2(2, 13), Session.Tile());
			Session.Run("joy Joy1 0 1 40");
			Assert.Equal(new Vector2(2, 12), Session.Tile());
		}

		// The table full (A 1000 down to J 100), then a run that ends by the quit panel's Yes
		// with this score.
		private static void EndRunOnFullTable(int score)
		{
			Session.Start();
			// Filled after Start, so the rows go into this session's prefs file, and before Enter,
			// so they exist when the run ends.
			FillTable();
			Session.Enter(1);
			MapLoad.gMapState._score = score;
			Session.Run("click QuitScript OpenQuitPanel\nclick QuitScript OnClickYes\nwait 2");
			Assert.Equal("NewHighScore", SceneManager.GetActiveScene().name);
			Assert.Equal(PlatformerGame.GameMode.NewHighScore, PlatformerGame._gameMode);
		}

		private static void FillTable()
		{
			// Row i gets score (10 - i) * 100 and letter 'A' + i: row 0 is A 1000, row 9 is J 100.
			for (int i = 0; i < 10; i++)
			{
				PlayerPrefs.SetInt(i + "HScore", (10 - i) * 100);
				PlayerPrefs.SetInt(i + "HScoreDifficulty", 0);
				PlayerPrefs.SetString(i + "HScoreName", ((char)('A' + i)).ToString());
			}
		}
	}
}
