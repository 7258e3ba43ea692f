/*
 * Checks each touch control layout chosen by prefs: Play stores the four prefs, starts a session
 * and enters level 0, then each layout must show only its joystick root and must move, turn and
 * fire with its own controls. With VJFollow set, no root shows and screen drags move and turn the
 * player.
 */
using System.Collections.Generic;
using Platformer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TouchTests
	{
		private static readonly string[] Roots = { "DualJ", "RightJ", "LeftJ" };

		[Fact]
		public void EachLayoutShowsItsOwnControlsThatMoveTurnAndFire()
		{
			// prefs VJDual, VJRight, JoyEnabled; the joystick root shown, the sticks that move and turn, the fire button
			string[][] layouts = {
				new string[] { "1", "1", "1", "DualJ", "Joy1", "Joy2", "Button1" },
				new string[] { "0", "1", "1", "RightJ", "RJoy1", "RJoy1", "RButton1" },
				new string[] { "0", "0", "1", "LeftJ", "LJoy1", "LJoy1", "LButton1" } };
			foreach (string[] layout in layouts)
			{
				Play(int.Parse(layout[0]), int.Parse(layout[1]), int.Parse(layout[2]), 0);
				foreach (string root in Roots)
				{
					// Only the root named by the layout may exist in the scene.
					Assert.Equal(root == layout[3], GameObject.Find(root) != null);
				}
				Session.Run("drag 0 100 40");
				// A plain screen drag must leave the player on tile (2, 13).
				Assert.Equal(new Vector2(2, 13), Session.Tile());

				Session.Run("joy " + layout[4] + " 0 1 31");
				Assert.Equal(new Vector2(2, 12), Session.Tile());
				float yaw = Yaw();
				Session.Run("joy " + layout[5] + " 1 0 10");
				// The turn stick must turn 10 to 30 degrees right without moving; only the dual
				// layout has a separate turn stick.
				Assert.InRange(Turned(yaw), 10f, 30f);
				Assert.Equal(new Vector2(2, 12), Session.Tile());

				Assert.Equal(0, Shots());
				Session.Run("button " + layout[6]);
				Assert.Equal(1, Shots());
			}

			Play(0, 0, 1, 1);
			foreach (string root in Roots)
			{
				Assert.Null(GameObject.Find(root));
			}
			Session.Run("drag 0 100 40");
			// With VJFollow set, the same drag now moves one tile.
			Assert.Equal(new Vector2(2, 12), Session.Tile());
			float facing = Yaw();
			Session.Run("drag 100 0 10");
			Assert.InRange(Turned(facing), 10f, 30f);
			Session.Run("drag 0 50 40");
			Assert.Equal(new Vector2(2, 12), Session.Tile());

			Assert.Equal(0, Shots());
			// Fire comes from QuitScript's FireButtonPress handler.
			Session.Run("click QuitScript FireButtonPress\nwait 2");
			Assert.Equal(1, Shots());
		}

		private static void Play(int dual, int right, int joy, int follow)
		{
			Dictionary<string, int> prefs = new Dictionary<string, int>();
			prefs["VJDual"] = dual;
			prefs["VJRight"] = right;
			prefs["JoyEnabled"] = joy;
			prefs["VJFollow"] = follow;
			Session.Start(prefs);
			Session.Enter(0);
			Session.Run("wait 40");
		}

		private static float Yaw()
		{
			return MapLoad.gMapState._wizard._trans.eulerAngles.y;
		}

		// degrees turned right since the yaw, -180 to 180
		private static float Turned(float yaw)
		{
			// Adding 540 keeps the value positive before the modulo: turning from 350 to 10 gives
			// (10 - 350 + 540) % 360 - 180 = 20.
			return (Yaw() - yaw + 540f) % 360f - 180f;
		}

		private static int Shots()
		{
			int shots = 0;
			foreach (Fire fire in MapLoad.gMapState._fire)
			{
				// A fire object counts as a shot while wobject_on is 1.
				if (fire.wobject_on == 1)
				{
					shots++;
				}
			}
			return shots;
		}
	}
}
