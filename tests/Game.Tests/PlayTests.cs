using System;
using System.Collections;
using System.Collections.Generic;
using Platformer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

namespace Game.Tests
{
	public class PlayTests
	{
		// Levels 1-9 hold the nine enemy kinds in this order; what one attack takes from the player
		// (by a shot for the skull, the king skull and the ball).
		static readonly int[] Damage = { 0, 10, 10, 5, 10, 10, 10, 10, 5, 10 };

		static IList Mobs(int level)
		{
			MapState s = MapLoad.gMapState;
			IList[] lists = { null, s._acid, s._spider, s._skull, s._spiderKing, s._knight, s._smallskull, s._KingSkull, s._Ball, s._Boss };
			return lists[level];
		}

		static void PlaceAt(Vector3 at, Vector3 look)
		{
			Transform player = MapLoad.gMapState._wizard._trans;
			player.position = new Vector3(at.x, player.position.y, at.z);
			player.localRotation = Quaternion.LookRotation(look, Vector3.up);
			MapLoad.gMapState._wizard._go.GetComponent<FirstPersonController>().UpdateLook();
			Engine.Frame();
		}

		// The player `distance` units ahead of the mob on its way (behind it when negative; west
		// of it when it stands), facing it.
		static void Meet(dynamic mob, float distance)
		{
			Vector2 way = mob.direction;
			Vector3 offset = way == Vector2.zero ? Vector3.left : new Vector3(way.x, 0, -way.y).normalized;
			PlaceAt(mob._trans.position + offset * distance, -offset * distance);
		}

		// One shot from five units behind the mob, which walks away from the ball or stands;
		// true when it was hit.
		static bool Shoot(dynamic mob)
		{
			int lv = mob.lv;
			Session.Frames(31);
			Meet(mob, -5);
			Session.Run("press Space");
			for (int f = 0; f < 30 && mob.lv == lv; f++)
			{
				Engine.Frame();
			}
			return mob.lv != lv;
		}

		static void Wake(dynamic mob)
		{
			for (int f = 0; f < 200 && mob.wobject_on != 1; f++)
			{
				Engine.Frame();
			}
			Assert.Equal(1, (int)mob.wobject_on);
		}

		[Fact]
		public void JoysticksOrArrowKeysMoveAndTurnThePlayer()
		{
			Session.Start();
			Session.Enter(1);
			Transform player = MapLoad.gMapState._wizard._trans;
			Assert.EndsWith("tile=3,2", Session.Status("joy Joy1 0 1 31"));
			// The arrow keys move him only in the keyboard layout.
			Assert.EndsWith("tile=3,2", Session.Status("press UpArrow 31"));
			float facing = player.eulerAngles.y;
			Session.Run("joy Joy2 1 0 10");
			Assert.NotEqual(facing, player.eulerAngles.y);

			Dictionary<string, int> keys = new Dictionary<string, int>();
			keys["VJDual"] = 0;
			keys["JoyEnabled"] = 0;
			Session.Start(keys);
			Session.Enter(1);
			player = MapLoad.gMapState._wizard._trans;
			Assert.Equal("no active joystick Joy1", Session.Run("joy Joy1 0 1 31")[0]);
			Assert.EndsWith("tile=3,2", Session.Status("press UpArrow 31"));
			facing = player.eulerAngles.y;
			Session.Run("press RightArrow 10");
			Assert.NotEqual(facing, player.eulerAngles.y);
		}

		[Fact]
		public void FireBallFliesAheadWithPowerOneToFour()
		{
			Session.Start();
			Session.Enter(1);
			int[] firef = { 0, 2, 3, 6 };
			for (int i = 0; i < firef.Length; i++)
			{
				MapLoad.gMapState._firef = firef[i];
				Session.Run("wait 31\npress Space");
				Fire ball = MapLoad.gMapState._fire[i];
				Transform shot = GameObject.Find("Fire0" + i).transform;
				float x = shot.position.x;
				// The player stands at x 12.5, facing east.
				Assert.True(x > 13.5f);
				Session.Run("wait 10");
				Assert.Equal(x + 5, shot.position.x, 1);
				Assert.Equal(Math.Max(1, Math.Min(4, firef[i])), ball.damage);
			}
		}

		[Fact]
		public void HudShowsHealthScoreKeyAndStars()
		{
			Session.Start();
			Session.Enter(3);
			Image key = GameObject.Find("Inventory").GetComponent<Image>();
			Assert.Equal(Color.clear, key.color);
			Session.Place(6, 3);
			Session.Place(5, 2);
			Session.Frames(1);
			Assert.Equal("2", GameObject.Find("UIScore").GetComponent<Text>().text);
			Assert.Equal(MapLoad.gMapState._lv, GameObject.Find("UIHeartSlider").GetComponent<Slider>().value);
			Assert.Equal("Key1", key.sprite.name);
			Assert.Equal("Score" + MapLoad.gMapState.starProgress, GameObject.Find("StarScore").GetComponent<Image>().sprite.name);
			// the icon's prefab copy is not left in the scene
			Assert.Null(GameObject.Find("Score" + MapLoad.gMapState.starProgress + "(Clone)"));
			Session.Place(5, 4);
			Session.Place(5, 5);
			Session.Frames(60);
			Assert.Equal(Color.clear, key.color);
		}

		[Fact]
		public void QualityRisesOnFastFramesAndFogHidesFarCells()
		{
			Session.Start();
			Session.Enter(0);
			QualitySettings.SetQualityLevel(1);
			Session.Frames(25);
			Assert.Equal(2, QualitySettings.GetQualityLevel());
			Assert.Equal(2, Settings.Gfx);
			Map map = MapLoad.gMapState._map;
			Assert.False(map.GetTile(20, 8).door1obj.activeSelf);
			Assert.True(map.GetTile(2, 8).door1obj.activeSelf);
			Session.Place(18, 10);
			Session.Frames(5);
			Assert.True(map.GetTile(20, 8).door1obj.activeSelf);
			Assert.False(map.GetTile(2, 8).door1obj.activeSelf);

			Dictionary<string, int> manual = new Dictionary<string, int>();
			manual["GfxAuto"] = 0;
			Session.Start(manual);
			Session.Enter(0);
			QualitySettings.SetQualityLevel(1);
			Session.Frames(25);
			Assert.Equal(1, QualitySettings.GetQualityLevel());
		}

		[Fact]
		public void EnemiesWakeChaseAndHurtThePlayer()
		{
			for (int level = 1; level <= 9; level++)
			{
				Session.Start();
				Session.Enter(level);
				dynamic mob = Mobs(level)[0];
				Wake(mob);
				Assert.True(mob._go.activeSelf);
				if (level == 1 || level == 7)
				{
					PlaceAt(mob._trans.position - new Vector3(12, 0, 0), Vector3.right);
					Session.Frames(100);
					Assert.True(Vector3.Distance(mob._trans.position, MapLoad.gMapState._wizard._trans.position) < 11);
				}
				// A boss attacks once it has been shot.
				for (int i = 0; level == 9 && i < 5 && !Shoot(mob); i++)
				{
				}
				// The shooters aim along the row (skull, king skull) or the diagonals (ball); the
				// others must walk into the player.
				int health = MapLoad.gMapState._lv;
				for (int f = 0; f < 3000 && MapLoad.gMapState._lv == health; f++)
				{
					if (f % 50 == 0 && (level == 3 || level == 7))
					{
						PlaceAt(mob._trans.position + Vector3.left * 10, Vector3.right);
					}
					else if (f % 50 == 0 && level == 8)
					{
						PlaceAt(mob._trans.position + new Vector3(-7, 0, 7), Vector3.right);
					}
					else if (f % 50 == 0 && level != 9)
					{
						Meet(mob, 1.5f);
					}
					Engine.Frame();
				}
				Assert.True(health - MapLoad.gMapState._lv == Damage[level], "level " + level + ": " + (health - MapLoad.gMapState._lv));
			}
		}

		[Fact]
		public void EnemiesTakeFireDieAndRespawnWhenThePlayerIsNear()
		{
			for (int level = 1; level <= 9; level++)
			{
				Session.Start();
				Session.Enter(level);
				dynamic mob = Mobs(level)[0];
				Wake(mob);
				int full = mob.lv;
				MapLoad.gMapState._firef = 2;
				for (int i = 0; i < 5 && !Shoot(mob); i++)
				{
				}
				Assert.Equal(full - 2, (int)mob.lv);
				// Health cut so that the next shot kills.
				mob.lv = 2;
				int score = MapLoad.gMapState._score;
				for (int i = 0; i < 5 && !Shoot(mob); i++)
				{
				}
				Assert.True((int)mob.lv < 1 && MapLoad.gMapState._score > score, "level " + level);
				Session.Place(60, 2);
				for (int f = 0; f < 1100 && mob.wobject_on != 2; f++)
				{
					Engine.Frame();
				}
				Session.Frames(100);
				// Skulls and balls start at once, the others only within reach of the player.
				Assert.Equal(level == 3 || level == 8 ? 1 : 2, (int)mob.wobject_on);
				Session.Place(2, 2);
				Session.Frames(60);
				Assert.Equal(1, (int)mob.wobject_on);
				Assert.Equal(full, (int)mob.lv);
			}
		}

		[Fact]
		public void DeathShowsTheDeadCameraThenTheHighScoreEntryOrTheMenu()
		{
			string[] scenes = { "NewHighScore", "Menu" };
			for (int run = 0; run < 2; run++)
			{
				Session.Start();
				Session.Enter(6);
				// The gold's score is enough for the empty high-score table.
				if (run == 0)
				{
					Session.Place(8, 3);
				}
				// The small skulls swarm a player who stands still.
				Session.Place(9, 4);
				for (int f = 0; f < 3000 && PlatformerGame._gameMode == PlatformerGame.GameMode.Playing; f++)
				{
					Engine.Frame();
				}
				Assert.True(MapLoad.gMapState._lv <= 0);
				Assert.Equal(PlatformerGame.GameMode.Dead, PlatformerGame._gameMode);
				Assert.True(Session.Map()._deadCamera.enabled);
				Assert.False(Session.Map()._mainCamera.enabled);
				int score = MapLoad.gMapState._score;
				Session.Run("wait 155");
				Assert.Equal(scenes[run], SceneManager.GetActiveScene().name);
				if (run == 0)
				{
					// the entry, saved with the score reached, heads the high-score screen
					List<string> screen = Session.Run("type Name Ann\nclick NewHighScoreScript SaveHighScore\nwait 1\nclick MenuScript OnClickHighScore\nwait 2\nscreen");
					Assert.Contains("text HighScoreScript/Row1: Ann " + score, screen);
				}
			}
		}
	}
}
