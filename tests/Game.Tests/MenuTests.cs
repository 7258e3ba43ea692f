/*
 * Drives the menu scenes through Session's host commands: level buttons that follow the saved
 * MaxLevel and Stars prefs, panel paging by buttons and swipes, settings written to PlayerPrefs
 * and applied on the next start, rating prompts on Escape and Exit, and moves between the Credits,
 * Settings and Menu scenes. Each test starts a fresh session with integer prefs, leaves the title
 * with Space and waits two frames before acting. The helpers at the end read scene names, button
 * labels and panel state, and feed touches to Engine frame by frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Platformer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		[Fact]
		public void LevelSelectShowsProgressAndStartsTheChosenHub()
		{
			// MaxLevel 23 falls in group 23 / 10 + 1 = 3, and the loop below expects exactly the
			// first three buttons open.
			Session.Start(Prefs("MaxLevel", 23));
			// Written after Start, whose dictionary holds only integers, so this string goes into
			// the session's new prefs file before the menu is shown.
			PlayerPrefs.SetString("Stars", " 33333333333333333332991");
			Session.Run("press Space\nwait 2");

			List<Button> buttons = GameObject.Find("MainSetup").GetComponent<MainSetup>().levelButton;
			string[] labels = new string[] { "1i", "2i", "3c" };
			string[] icons = new string[] { "Score3", "Score2", "Score1" };
			for (int i = 0; i < buttons.Count; i++)
			{
				// A button from index 3 on is locked: not interactable, its label hidden, its star
				// shown with the Locked sprite and its icon Score0.
				bool open = i < labels.Length;
				Text label = buttons[i].transform.Find("Text").GetComponent<Text>();
				Image star = buttons[i].transform.Find("Star").GetComponent<Image>();
				Assert.Equal(open, buttons[i].interactable);
				Assert.Equal(open, label.enabled);
				Assert.Equal(!open, star.enabled);
				Assert.Equal(open ? icons[i] : "Score0", buttons[i].transform.Find("Icon").GetComponent<Image>().sprite.name);
				if (open)
				{
					Assert.Equal(labels[i], label.text);
				}
				else
				{
					Assert.Equal("Locked", star.sprite.name);
				}
			}

			// The highest open group starts highlighted in blue; choosing group 2 moves the
			// highlight and turns group 3 black.
			Assert.Equal(Color.blue, Label("ButtonLevel3").color);
			Session.Run("click MenuScript OnClickLevel 2");
			Assert.Equal(Color.blue, Label("ButtonLevel2").color);
			Assert.Equal(Color.black, Label("ButtonLevel3").color);
			// Group 2 starts its hub, level (2 - 1) * 10 = 10.
			Session.Run("click MenuScript OnClickStart\nwait 10");
			Assert.Equal(PlatformerGame.GameMode.Playing, PlatformerGame._gameMode);
			Assert.Equal(10, PlatformerGame.levelIndex);
		}

		[Fact]
		public void PanelsMoveByButtonsAndLongSwipes()
		{
			Session.Start();
			Session.Run("press Space\nwait 2");
			MenuScript menu = GameObject.Find("MenuScript").GetComponent<MenuScript>();
			AssertPanel(menu, 0);

			// The waits let the last panel fade in fully, which the alpha check needs.
			Session.Run("click MenuScript OnClickNext\nclick MenuScript OnClickNext\nclick MenuScript OnClickNext\nwait 30");
			AssertPanel(menu, 3);
			Assert.Equal(1f, menu.levelpanels[3].GetComponent<CanvasGroup>().alpha);

			// A rightward swipe on the last panel and an 80-pixel swipe both leave panel 3 shown;
			// only the long leftward swipe goes back one panel.
			Swipe(100, 400);
			AssertPanel(menu, 3);
			Swipe(400, 320);
			AssertPanel(menu, 3);
			Swipe(400, 100);
			AssertPanel(menu, 2);

			Session.Run("click MenuScript OnClickPrev\nclick MenuScript OnClickPrev");
			AssertPanel(menu, 0);
			// On panel 0 a leftward swipe does nothing, while a rightward one moves forward to
			// panel 1.
			Swipe(400, 100);
			AssertPanel(menu, 0);
			Swipe(100, 400);
			AssertPanel(menu, 1);
		}

		[Fact]
		public void SettingsAreSavedAndAppliedOnTheNextRun()
		{
			Session.Start();
			Session.Run("press Space\nwait 2\nclick MenuScript OnClickSettings\nwait 1");
			Assert.Equal("Settings", SceneManager.GetActiveScene().name);
			// Zoom 2.7 is saved as the integer 2, as the expected line shows.
			Session.Run("click MenuScript OnClickGfx 1\nclick MenuScript OnZoom 2.7\nclick MenuScript OnMusic False\n"
				+ "click MenuScript OnSfx False\nclick MenuScript OnClickSaveSettings\nwait 1");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Dictionary<string, int> saved = new Dictionary<string, int>();
			string values = "";
			foreach (string key in new string[] { "GfxNew", "Zoom", "MusicOn", "Soundfx", "VJDual", "VJRight" })
			{
				saved[key] = PlayerPrefs.GetInt(key, -1);
				values += key + "=" + saved[key] + " ";
			}
			// The joystick keys are saved with these values although the test never touches them.
			Assert.Equal("GfxNew=1 Zoom=2 MusicOn=0 Soundfx=0 VJDual=1 VJRight=0 ", values);

			// The saved values are reused as the next run's prefs, with the joystick layout
			// flipped to the right-hand stick.
			saved["VJDual"] = 0;
			saved["VJRight"] = 1;
			Session.Start(saved);
			Session.Run("wait 1");
			// Quality and zoom already hold the saved values one frame after start, before the
			// title is left.
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.Equal(2, Settings.Zoom);
			Session.Run("press Space\nwait 2");
			// Music saved off leaves the sound object inactive.
			Assert.False(XNATest.soundGo.activeSelf);
			Session.Run("click MenuScript OnClickStart\nwait 10");
			Assert.Equal(PlatformerGame.GameMode.Playing, PlatformerGame._gameMode);
			Assert.False(GameObject.Find("Wizard").GetComponent<FirstPersonController>().sfx);
			// With VJRight 1 and VJDual 0 only the right joystick object exists in play.
			Assert.NotNull(GameObject.Find("RightJ"));
			Assert.Null(GameObject.Find("DualJ"));
			Assert.Null(GameObject.Find("LeftJ"));
		}

		[Fact]
		public void SavingSettingsKeepsTheShownValuesAndAppliesThemAtOnce()
		{
			// Zoom 2 and GfxNew 3 are saved beforehand; the settings screen then changes only
			// graphics and sound effects.
			Dictionary<string, int> prefs = Prefs("GfxNew", 3);
			prefs["Zoom"] = 2;
			Session.Start(prefs);
			Session.Run("press Space\nwait 2\nclick MenuScript OnClickSettings\nwait 1");
			Session.Run("click MenuScript OnClickGfx 1\nclick MenuScript OnSfx False\nclick MenuScript OnClickSaveSettings\nwait 1");

			// Zoom and music keep the values the screen showed, while the changed settings take
			// effect at once without a restart.
			Assert.Equal(1, PlayerPrefs.GetInt("GfxNew"));
			Assert.Equal(2, PlayerPrefs.GetInt("Zoom"));
			Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
			Assert.Equal(0, PlayerPrefs.GetInt("Soundfx"));
			Assert.Equal(1, Settings.Gfx);
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.False(Settings.Soundfx);
			Assert.True(XNATest.soundGo.activeSelf);
			Assert.True(VirtualJoystickRegion.VJDual);
			Assert.False(VirtualJoystickRegion.VJEnabled);
		}

		[Fact]
		public void EscapeQuitsTheMenuOrFirstAsksForARating()
		{
			// Below ten plays Escape quits at once and the play count rises from 9 to 10.
			Session.Start(Prefs("Played", 9));
			Session.Run("press Space\nwait 2\npress Escape");
			Assert.True(Engine.QuitRequested);
			Assert.Equal(10, PlayerPrefs.GetInt("Played"));

			// At ten plays the rating panel is absent on opening, appears on Escape instead of
			// quitting, and a further Escape then quits.
			Session.Start(Prefs("Played", 10));
			Session.Run("press Space\nwait 2");
			Assert.Null(GameObject.Find("RatingPanel"));
			Session.Run("press Escape 3");
			Assert.NotNull(GameObject.Find("RatingPanel"));
			Assert.False(Engine.QuitRequested);
			Session.Run("press Escape");
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void ExitAsksForARatingAfterTenPlaysUntilRated()
		{
			// Rate closes the panel and sets Rated, so the next Exit quits directly; Not now quits
			// without setting Rated, and the quit no-thanks button quits and sets it.
			Session.Start(Prefs("Played", 10));
			Session.Run("press Space\nwait 2\nclick MenuScript OnClickExit");
			Assert.NotNull(GameObject.Find("RatingPanel"));
			Assert.False(Engine.QuitRequested);
			Session.Run("click RateScript OnClickRate");
			Assert.Null(GameObject.Find("RatingPanel"));
			Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
			Session.Run("click MenuScript OnClickExit");
			Assert.True(Engine.QuitRequested);

			Session.Start(Prefs("Played", 10));
			Session.Run("press Space\nwait 2\nclick MenuScript OnClickExit\nclick RateScript OnClickNotNow");
			Assert.True(Engine.QuitRequested);
			Assert.False(PlayerPrefs.HasKey("Rated"));

			Session.Start(Prefs("Played", 10));
			Session.Run("press Space\nwait 2\nclick MenuScript OnClickExit\nclick RateScript OpenQuitNoThanks");
			Assert.True(Engine.QuitRequested);
			Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
		}

		[Fact]
		public void CreditsAndSettingsLeadBackToTheMenuAndTheLinkOpens()
		{
			Session.Start();
			Session.Run("press Space\nwait 2");
			// Console.Error is swapped for a StringWriter to capture the open-URL line, and
			// restored in finally so that a failing click cannot leave later output going into it.
			TextWriter log = Console.Error;
			StringWriter opened = new StringWriter();
			Console.SetError(opened);
			try
			{
				Session.Run("click MenuScript OnClickHtml");
			}
			finally
			{
				Console.SetError(log);
			}
			Assert.Contains("OpenURL http://author-site.example/", opened.ToString());

			Assert.Equal("Credits", Scene("click MenuScript OnClickCredits\nwait 1"));
			Assert.Equal("Menu", Scene("click MenuScript OnClickMainMenu\nwait 1"));
			Assert.Equal("Settings", Scene("click MenuScript OnClickSettings\nwait 1"));
			Assert.Equal("Menu", Scene("press Escape\nwait 1"));
			Assert.False(Engine.QuitRequested);
			Scene("click MenuScript OnClickCredits\nwait 1");
			// A BackButton object carrying LevelGUIScript is made so that the host's click command
			// can reach ExitOnClick by the object's name.
			new GameObject("BackButton").AddComponent<LevelGUIScript>();
			Assert.Equal("Menu", Scene("click BackButton ExitOnClick\nwait 1"));
		}

		/// <summary>
		/// Wraps one integer pref in the dictionary that Session.Start takes.
		/// </summary>
		private static Dictionary<string, int> Prefs(string key, int value)
		{
			Dictionary<string, int> prefs = new Dictionary<string, int>();
			prefs[key] = value;
			return prefs;
		}

		private static string Scene(string commands)
		{
			Session.Run(commands);
			return SceneManager.GetActiveScene().name;
		}

		private static Text Label(string button)
		{
			return GameObject.Find(button).GetComponentInChildren<Text>();
		}

		/// <summary>
		/// Exactly the shown panel must be active; Prev is enabled on every panel but 0 and Next on
		/// every panel but 3.
		/// </summary>
		private static void AssertPanel(MenuScript menu, int shown)
		{
			for (int i = 0; i < menu.levelpanels.Count; i++)
			{
				Assert.Equal(i == shown, menu.levelpanels[i].activeSelf);
			}
			Assert.Equal(shown > 0, menu.prevButton.interactable);
			Assert.Equal(shown < 3, menu.nextButton.interactable);
		}

		/// <summary>
		/// Three frames at y 300: the touch begins at from, ends at to, and then the touches are
		/// cleared so later frames see none.
		/// </summary>
		private static void Swipe(float from, float to)
		{
			Touch touch = new Touch();
			touch.position = new Vector2(from, 300);
			touch.phase = TouchPhase.Began;
			Input.SetTouches(new Touch[] { touch });
			Engine.Frame();
			touch.position = new Vector2(to, 300);
			touch.phase = TouchPhase.Ended;
			Input.SetTouches(new Touch[] { touch });
			Engine.Frame();
			Input.SetTouches(null);
			Engine.Frame();
		}
	}
}
