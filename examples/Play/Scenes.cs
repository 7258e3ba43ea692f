/*
 * The scenes the scripts load, built by plain code as the Unity scenes would hold them: only the
 * objects, components and inspector values the scripts look up (names, fields and the reasons for
 * them are in the shared resources notes, sections 3 and 4).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

namespace Play
{
	public static class Scenes
	{
		/// <summary>
		/// Registers a builder for every scene name the scripts load.
		/// </summary>
		public static void Register()
		{
			Engine.Scenes["Title"] = Title;
			Engine.Scenes["Menu"] = Menu;
			Engine.Scenes["Settings"] = Settings;
			Engine.Scenes["HighScore"] = HighScore;
			Engine.Scenes["Credits"] = MenuOnly;
			Engine.Scenes["NewHighScore"] = NewHighScore;
			Engine.Scenes["Loading"] = Loading;
			Engine.Scenes["Inside"] = Inside;
		}

		/// <summary>
		/// The first scene's object: XNATest makes the game and keeps this object across scenes, so
		/// LoadNextLevelQuick rides along. The game loads "Title" itself on its first tick.
		/// </summary>
		public static void Boot()
		{
			GameObject boot = new GameObject("Game");
			boot.AddComponent<XNATest>();
			boot.AddComponent<LoadNextLevelQuick>();
		}

		// The title needs nothing: the game leaves it on Space or after 150 ticks.
		static void Title()
		{
		}

		/// <summary>
		/// Level select: four panels of five level buttons. Each button has its own Image, a star
		/// Image, an icon Image and a label Text, in the order MainSetup reads them. MainSetup is
		/// made first so its Start fills every button before MenuScript's Start hides three panels.
		/// </summary>
		static void Menu()
		{
			MainSetup setup = Make("MainSetup", null).AddComponent<MainSetup>();
			setup.levelButton = new List<Button>();
			List<GameObject> panels = new List<GameObject>();
			for (int p = 0; p < 4; p++)
			{
				GameObject panel = Make("LevelPanel" + (p + 1), null);
				panel.AddComponent<CanvasGroup>();
				panels.Add(panel);
				for (int b = 1; b <= 5; b++)
				{
					GameObject button = Make("ButtonLevel" + (p * 5 + b), panel);
					button.AddComponent<Image>();
					Make("Star", button).AddComponent<Image>();
					Make("Icon", button).AddComponent<Image>();
					Make("Text", button).AddComponent<Text>();
					setup.levelButton.Add(button.AddComponent<Button>());
				}
			}
			// The rating panel's buttons: RateScript's OnClickRate, OnClickNotNow and OpenQuitNoThanks.
			GameObject rating = Make("RatingPanel", null);
			Make("RateNow", rating).AddComponent<Button>();
			Make("NotNow", rating).AddComponent<Button>();
			Make("NoThanks", rating).AddComponent<Button>();
			MakeMenuScript(panels).quitPanel = rating;
			Make("RateScript", null).AddComponent<RateScript>().quitPanel = rating;
		}

		// Settings, HighScore and Credits: MenuScript's handlers, Escape and the way back to Menu.
		static void MenuOnly()
		{
			MakeMenuScript(new List<GameObject>());
		}

		// Settings also picks the custom level's file.
		static void Settings()
		{
			MenuOnly();
			Make("SettingsScript", null).AddComponent<SettingsScript>();
		}

		// The high-score table's ten rows, best first.
		static void HighScore()
		{
			MenuOnly();
			HighScoreScript table = Make("HighScoreScript", null).AddComponent<HighScoreScript>();
			table.Rows = new List<Text>();
			for (int i = 1; i <= 10; i++)
			{
				table.Rows.Add(Make("Row" + i, table.gameObject).AddComponent<Text>());
			}
		}

		static MenuScript MakeMenuScript(List<GameObject> panels)
		{
			MenuScript menu = Make("MenuScript", null).AddComponent<MenuScript>();
			menu.levelpanels = panels;
			menu.prevButton = Make("PrevButton", null).AddComponent<Button>();
			menu.nextButton = Make("NextButton", null).AddComponent<Button>();
			return menu;
		}

		static void NewHighScore()
		{
			NewHighScoreScript entry = Make("NewHighScoreScript", null).AddComponent<NewHighScoreScript>();
			entry.HighScore = Make("HighScore", null).AddComponent<Text>();
			entry.Name = Make("Name", null).AddComponent<Text>();
		}

		static void Loading()
		{
			Make("LoadLevel", null).AddComponent<LoadLevel>().level = "Inside";
		}

		/// <summary>
		/// The one scene every level is built in. Besides the Wizard's own camera, the main camera
		/// is a scene object tagged MainCamera, so Wizard.ResetValues finds one even while the
		/// Wizard is switched off between levels.
		/// </summary>
		static void Inside()
		{
			Make("World", null);

			GameObject wizard = Make("Wizard", null);
			Make("WizardCamera", wizard).AddComponent<Camera>().gameObject.tag = "MainCamera";
			wizard.AddComponent<CharacterController>();
			wizard.AddComponent<FirstPersonController>();
			wizard.AddComponent<WizardController>();

			// Health starts at 50 and bottles add 15.
			Make("UIHeartSlider", null).AddComponent<Slider>().maxValue = 100;
			Make("UIScore", null).AddComponent<Text>();
			Make("Inventory", null).AddComponent<Image>();
			Make("StarScore", null).AddComponent<Image>();

			// The quit panel's buttons: QuitScript's OnClickYes and OnClickNo.
			GameObject quit = Make("QuitPanel", null);
			Make("Yes", quit).AddComponent<Button>();
			Make("No", quit).AddComponent<Button>();
			Make("QuitScript", null).AddComponent<QuitScript>().quitPanel = quit;
			Make("ButtonHit", null).AddComponent<ButtonHit>();
			Make("VirtualJoystickRegion", null).AddComponent<VirtualJoystickRegion>();

			GameObject left = Make("LeftJ", null);
			Make("LJoy1", left).AddComponent<UltimateJoystick>().joystickName = "LJoy1";
			Make("LButton1", left).AddComponent<UltimateButton>().buttonName = "LButton1";
			GameObject right = Make("RightJ", null);
			Make("RJoy1", right).AddComponent<UltimateJoystick>().joystickName = "RJoy1";
			Make("RButton1", right).AddComponent<UltimateButton>().buttonName = "RButton1";
			GameObject dual = Make("DualJ", null);
			Make("Joy1", dual).AddComponent<UltimateJoystick>().joystickName = "Joy1";
			Make("Joy2", dual).AddComponent<UltimateJoystick>().joystickName = "Joy2";
			Make("Button1", dual).AddComponent<UltimateButton>().buttonName = "Button1";

			LoadMap load = Make("LoadMap", null).AddComponent<LoadMap>();
			load._mainCamera = Make("MainCamera", null).AddComponent<Camera>();
			load._mainCamera.gameObject.tag = "MainCamera";
			load._loading = Make("LoadingCamera", null).AddComponent<Camera>();
			load._deadCamera = Make("DeadCamera", null).AddComponent<Camera>();
			load.MainLight = Make("MainLight", null).AddComponent<Light>();
			load.WizardLight = Make("WizardLight", null).AddComponent<Light>();
			load.FPSCanvas = Make("FPSCanvas", null);
			load.LeftJ = left;
			load.RightJ = right;
			load.DualJ = dual;

			// One colour and one skybox for each group of ten levels (0-9, 10-19, 20-24).
			Color[] groupColours = new Color[] { Color.white, new Color(0.8f, 0.9f, 1f), new Color(1f, 0.9f, 0.8f) };
			load._skyboxes = new Material[3];
			for (int g = 0; g < 3; g++)
			{
				load._skyboxes[g] = new Material(Shader.Find("Skybox/Procedural"));
			}
			load.mapColours = new Color[25];
			load.mapSkyBox = new int[25];
			for (int i = 0; i < 25; i++)
			{
				load.mapColours[i] = groupColours[i / 10];
				load.mapSkyBox[i] = i / 10;
			}
			load.LevelType = LevelTypes();
		}

		/// <summary>
		/// Star rule and target of each sub-level, fitted to what the level holds (hubs and the
		/// tutorial count stars, "X3"). X: stars to collect for three. G: all the gold within the
		/// target seconds. N: gold, no limit. T: the exit within the target seconds (three stars in
		/// the first half). S: survive the target seconds (a key door opens each quarter). P: keep
		/// the stars for the target seconds. B: shoot the bosses within the target seconds.
		/// </summary>
		static string[] LevelTypes()
		{
			string[] types = new string[100];
			string[] shipped = new string[] {
				null, "X3", "P60", "T90", "X3", "T120", "S40", "G60", "X3", "B120",
				null, "N6", "X1", "T60", "X2", "S40", "X3", "P60", "X3", "B120",
				null, "G60", "N4", "T90", "B120" };
			shipped.CopyTo(types, 0);
			return types;
		}

		static GameObject Make(string name, GameObject parent)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform);
			}
			return go;
		}
	}
}
