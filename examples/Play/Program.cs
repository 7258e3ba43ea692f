/*
 * The start of the program: what the Unity player does for the game. It builds the scenes (see
 * Scenes.cs), then reads commands, one a line, feeds their input to the engine stand-in, steps its
 * frames and prints one status line after each command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Platformer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
	public static class Program
	{
		// Usage: Play [--prefs <file>]  (or PLAY_PREFS=<file>); commands on standard input.
		public static void Main(string[] args)
		{
			string prefs = Environment.GetEnvironmentVariable("PLAY_PREFS");
			if (args.Length > 1 && args[0] == "--prefs") prefs = args[1];
			if (!string.IsNullOrEmpty(prefs)) PlayerPrefs.FilePath = prefs;
			Scenes.Register();
			Scenes.Boot();
			Host.Run(Console.In, Console.Out);
		}
	}

	public static class Host
	{
		public const string Usage = "commands: press <Key>[+<Key>...] [frames] | wait <frames> | joy <name> <x> <y> [frames]"
			+ " | button <name> [frames] | drag <x> <y> [frames] | click <object> <method> [arg] | type <object> <text> | screen | quit";

		/// <summary>
		/// Runs every command line of input until its end, "quit" or the game's Application.Quit,
		/// writing one status line after each (after any lines the command writes itself). Blank
		/// lines are skipped.
		/// </summary>
		public static void Run(TextReader input, TextWriter output)
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				try
				{
					if (!Command(words, line.Trim(), output)) output.WriteLine(Usage);
				}
				catch (Exception e)
				{
					output.WriteLine("error: " + e);
				}
				output.WriteLine(Status());
				// "quit", or the game quit (Application.Quit), as the player would close.
				if (words[0] == "quit" || Engine.QuitRequested) return;
			}
		}

		static bool Command(string[] words, string line, TextWriter output)
		{
			int count = words.Length;
			int frames;
			switch (words[0])
			{
				case "press":
					// Held for the frames, then released for one more frame so GetKeyUp fires.
					if (count < 2 || !Frames(words, 2, out frames)) return false;
					List<KeyCode> keys = new List<KeyCode>();
					foreach (string name in words[1].Split('+'))
					{
						KeyCode key;
						if (!Enum.TryParse(name, true, out key))
						{
							output.WriteLine("unknown key " + name);
							return true;
						}
						keys.Add(key);
					}
					SetKeys(keys, true);
					Frames(frames);
					SetKeys(keys, false);
					Engine.Frame();
					return true;
				case "wait":
					if (count != 2 || !Frames(words, 1, out frames)) return false;
					Frames(frames);
					return true;
				case "joy":
					// The stick held at (x, y) for the frames, then back to the centre.
					float x, y;
					if (count < 4 || !Frames(words, 4, out frames)) return false;
					if (!float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return false;
					if (!float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return false;
					UltimateJoystick stick = FindJoystick(words[1]);
					if (stick == null)
					{
						output.WriteLine("no active joystick " + words[1]);
						return true;
					}
					stick.position = new Vector2(x, y);
					Frames(frames);
					stick.position = Vector2.zero;
					return true;
				case "drag":
					// A finger put down in the joystick region, held (x, y) pixels from there for the
					// frames, then lifted.
					float dx, dy;
					if (count < 3 || !Frames(words, 3, out frames)) return false;
					if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)) return false;
					if (!float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy)) return false;
					VirtualJoystickRegion[] regions = UnityEngine.Object.FindObjectsOfType<VirtualJoystickRegion>();
					if (regions.Length == 0)
					{
						output.WriteLine("no active VirtualJoystickRegion");
						return true;
					}
					Rect area = regions[0].region;
					Vector2 centre = new Vector2(area.x + area.width / 2, area.y + area.height / 2);
					Touch touch = new Touch();
					touch.fingerId = 1;
					touch.position = centre;
					touch.phase = TouchPhase.Began;
					Input.SetTouches(new Touch[] { touch });
					Engine.Frame();
					touch.position = centre + new Vector2(dx, dy);
					touch.phase = TouchPhase.Moved;
					Input.SetTouches(new Touch[] { touch });
					Frames(frames);
					touch.phase = TouchPhase.Ended;
					Input.SetTouches(new Touch[] { touch });
					Engine.Frame();
					Input.SetTouches(new Touch[0]);
					return true;
				case "button":
					// Pressed for the frames, then released for one more frame so GetButtonUp fires.
					if (count < 2 || !Frames(words, 2, out frames)) return false;
					UltimateButton button = FindButton(words[1]);
					if (button == null)
					{
						output.WriteLine("no active button " + words[1]);
						return true;
					}
					button.pressed = true;
					Frames(frames);
					button.pressed = false;
					Engine.Frame();
					return true;
				case "click":
					// A UI button's persistent call: the method on every script of the object.
					if (count < 3) return false;
					GameObject target = Find(words[1], output);
					if (target != null) target.SendMessage(words[2], count > 3 ? Rest(line, 3) : null);
					return true;
				case "type":
					// A text field's text.
					if (count < 2) return false;
					GameObject field = Find(words[1], output);
					if (field != null) field.GetComponentInChildren<Text>().text = count > 2 ? Rest(line, 2) : "";
					return true;
				case "screen":
					if (count != 1) return false;
					Screen(output);
					return true;
				case "quit":
					return count == 1;
			}
			return false;
		}

		// The optional frame count at words[at] (1 when absent): false unless it is the last word
		// and a number of at least 0.
		static bool Frames(string[] words, int at, out int frames)
		{
			frames = 1;
			if (words.Length > at + 1) return false;
			if (words.Length == at + 1) return int.TryParse(words[at], out frames) && frames >= 0;
			return true;
		}

		// The line from its word number `skip` on, spaces kept (a text or an argument).
		static string Rest(string line, int skip)
		{
			return line.Split(new char[] { ' ', '\t' }, skip + 1, StringSplitOptions.RemoveEmptyEntries)[skip];
		}

		/// <summary>
		/// Holds or releases the keys. As Unity's default input manager does, the arrow keys drive
		/// the "Horizontal" and "Vertical" axes, LeftControl the "Fire1" button and LeftAlt "Fire2".
		/// </summary>
		static void SetKeys(List<KeyCode> keys, bool down)
		{
			foreach (KeyCode key in keys)
			{
				Input.SetKey(key, down);
			}
			int sign = down ? 1 : 0;
			Input.SetAxis("Horizontal", sign * ((keys.Contains(KeyCode.RightArrow) ? 1 : 0) - (keys.Contains(KeyCode.LeftArrow) ? 1 : 0)));
			Input.SetAxis("Vertical", sign * ((keys.Contains(KeyCode.UpArrow) ? 1 : 0) - (keys.Contains(KeyCode.DownArrow) ? 1 : 0)));
			Input.SetButton("Fire1", down && keys.Contains(KeyCode.LeftControl));
			Input.SetButton("Fire2", down && keys.Contains(KeyCode.LeftAlt));
		}

		static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Engine.Frame();
			}
		}

		static UltimateJoystick FindJoystick(string name)
		{
			foreach (UltimateJoystick stick in UnityEngine.Object.FindObjectsOfType<UltimateJoystick>())
			{
				if (stick.joystickName == name) return stick;
			}
			return null;
		}

		static UltimateButton FindButton(string name)
		{
			foreach (UltimateButton button in UnityEngine.Object.FindObjectsOfType<UltimateButton>())
			{
				if (button.buttonName == name) return button;
			}
			return null;
		}

		static GameObject Find(string name, TextWriter output)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) output.WriteLine("no active object " + name);
			return go;
		}

		/// <summary>
		/// What the screen would show: every enabled Text, Slider, Image and Button on an active
		/// object, named by its path in the scene.
		/// </summary>
		static void Screen(TextWriter output)
		{
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				if (text.enabled) output.WriteLine("text " + PathOf(text.transform) + ": " + text.text);
			}
			foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
			{
				output.WriteLine("slider " + PathOf(slider.transform) + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
			}
			foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
			{
				if (image.enabled) output.WriteLine("image " + PathOf(image.transform) + ": " + (image.sprite == null ? "none" : image.sprite.name));
			}
			foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
			{
				output.WriteLine("button " + PathOf(button.transform) + ": " + (button.interactable ? "on" : "off"));
			}
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		/// <summary>
		/// One line: scene, game mode, level, health, score, fire power, key held, star progress
		/// and the player's map tile ("-" where there is none yet).
		/// </summary>
		public static string Status()
		{
			string status = "scene=" + SceneManager.GetActiveScene().name + " mode=" + PlatformerGame._gameMode
				+ " level=" + PlatformerGame.levelIndex;
			MapState state = MapLoad.gMapState;
			if (state == null) return status + " health=- score=- fire=- key=none stars=- tile=-";
			status += " health=" + state._lv + " score=" + state._score + " fire=" + state._firef;
			Wizard wizard = state._wizard;
			string key = "none";
			if (wizard != null && (wizard.ko == Map.tileType.Key1 || wizard.ko == Map.tileType.Key2 || wizard.ko == Map.tileType.Key3))
			{
				key = wizard.ko.ToString();
			}
			status += " key=" + key + " stars=" + state.starProgress + "/3 tile=";
			if (wizard == null || wizard._trans == null) return status + "-";
			// A map cell (x, y) spans world x 5x..5x+5 and z -5y..-5y+5.
			Vector3 p = wizard._trans.position;
			return status + (int)Math.Floor(p.x / 5) + "," + (int)Math.Floor((5 - p.z) / 5);
		}
	}
}
