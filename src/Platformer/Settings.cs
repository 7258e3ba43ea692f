/*
 * Keeps the game's options in static fields, loads them from Unity PlayerPrefs with a default for
 * each missing key, and writes them back in SaveSettings. The constructor calls LoadSettings
 * first, so the statics and the VirtualJoystickRegion flags are current before the menu lists are
 * built. The two parallel lists hold a label and a value for each menu row. The first three rows
 * are then relabelled to match the loaded graphics, zoom and audio options. Because the options
 * are static, every instance shares them, and other classes such as SimpleBall read them directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Platformer
{
    public class Settings
    {
        /// <summary>
        /// Row labels for the menu. Index i here pairs with index i of SettingsValue, so both lists
        /// must be added to and edited together.
        /// </summary>
        public List<string> SettingsName;
        public List<int> SettingsValue;
        /// <summary>
        /// Static options are shared by every instance. LoadSettings overwrites Zoom, Gfx, GfxFPS,
        /// GfxAuto, MusicOn and Soundfx from PlayerPrefs, so the initializers only hold until the
        /// first load.
        /// </summary>
        public static int rightInfoSize;
        public static int Zoom;
        int _blink = 0;
        public static int ZoomEnabled;
        public static int Gfx;
        public static bool GfxFPS;
        public static bool MusicOn = true;
        public static bool Soundfx = true;
        public static bool GfxAuto = true;
        public int SelectedItem = 1;
        public int SelectedItemY = 1;
        public int SelectedLevel = 1;
        public int fontSize = 10;
        public Settings()
        {
            // Loading has to run before the lists are built, because the relabelling below reads
            // Gfx, Zoom, MusicOn and Soundfx.
            LoadSettings();
            SettingsValue = new List<int>();
            SettingsName = new List<string>();
            // Exactly seven rows are added. The lookups below use Count minus 5, 6 and 7, which
            // with Count 7 resolve to index 2 (audio), 1 (zoom) and 0 (graphics), so adding or
            // removing rows shifts those targets.
            SettingsName.Add("Gfx Low");
            SettingsValue.Add(1);
            SettingsName.Add("Zoom");
            SettingsValue.Add(0);
            SettingsName.Add("Music On");
            SettingsValue.Add(1);
            SettingsName.Add("Right Joystick");
            SettingsValue.Add(0);
            SettingsName.Add("High Score");
            SettingsValue.Add(11);
            SettingsName.Add("Thanks to Rowan for GFX");
            SettingsValue.Add(11);
            SettingsName.Add("http://gfx-artist.example/");
            SettingsValue.Add(11);
            // The audio row becomes value 1, 2 or 3 for on/on, off/on and off/off. Music on with
            // sound effects off matches no branch and keeps the "Music On" label with value 1.
            if (MusicOn && Soundfx)
            {
                SettingsValue[(SettingsName.Count - 5)] = 1;
                SettingsName[(SettingsName.Count - 5)] = "Tune On/Sfx On";
            }
            else if (!MusicOn && Soundfx)
            {
                SettingsValue[(SettingsName.Count - 5)] = 2;
                SettingsName[(SettingsName.Count - 5)] = "Tune Off/Sfx On";
            }
            else if (!MusicOn && !Soundfx)
            {
                SettingsValue[(SettingsName.Count - 5)] = 3;
                SettingsName[(SettingsName.Count - 5)] = "Tune Off/Sfx Off";
            }
            // Zoom 0 to 4 is copied straight into the row value with a matching label. Any other
            // stored zoom falls back to value 0 and "Zoom Auto".
            switch (Zoom)
            {
                case 0:
                    SettingsValue[(SettingsName.Count - 6)] = 0;
                    SettingsName[(SettingsName.Count - 6)] = "Zoom Auto";
                    break;
                case 1:
                    SettingsValue[(SettingsName.Count - 6)] = 1;
                    SettingsName[(SettingsName.Count - 6)] = "Zoom Tiny";
                    break;
                case 2:
                    SettingsValue[(SettingsName.Count - 6)] = 2;
                    SettingsName[(SettingsName.Count - 6)] = "Zoom Small";
                    break;
                case 3:
                    SettingsValue[(SettingsName.Count - 6)] = 3;
                    SettingsName[(SettingsName.Count - 6)] = "Zoom Medium";
                    break;
                case 4:
                    SettingsValue[(SettingsName.Count - 6)] = 4;
                    SettingsName[(SettingsName.Count - 6)] = "Zoom Large";
                    break;
                default:
                    SettingsValue[(SettingsName.Count - 6)] = 0;
                    SettingsName[(SettingsName.Count - 6)] = "Zoom Auto";
                    break;
            }

            // Gfx 0 gives Low with value 0. Gfx 1 and 2 both show High, and 3 or 4 show Ultra, all
            // with value 1. A Gfx outside 0 to 4 keeps the initial "Gfx Low" label with value 1.
            // For example, the missing-key default of 4 shows "Gfx Ultra".
            switch (Gfx)
            {
                case 0:
                    SettingsValue[(SettingsName.Count - 7)] = 0;
                    SettingsName[(SettingsName.Count - 7)] = "Gfx Low";
                    break;
                case 1:
                    SettingsValue[(SettingsName.Count - 7)] = 1;
                    SettingsName[(SettingsName.Count - 7)] = "Gfx High";
                    break;
                case 2:
                    SettingsValue[(SettingsName.Count - 7)] = 1;
                    SettingsName[(SettingsName.Count - 7)] = "Gfx High";
                    break;
                case 3:
                case 4:
                    SettingsValue[(SettingsName.Count - 7)] = 1;
                    SettingsName[(SettingsName.Count - 7)] = "Gfx Ultra";
                    break;
            }
        }
        /// <summary>
        /// Reads each option from PlayerPrefs, falling back to a fixed default when the key is
        /// absent. Booleans are stored as ints, and any nonzero value reads as true. The graphics
        /// level lives under "GfxNew" and is applied at the end as the Unity quality level index.
        /// </summary>
        public void LoadSettings()
        {
            if (PlayerPrefs.HasKey("GfxNew"))
            {
                Gfx = PlayerPrefs.GetInt("GfxNew");
            }
            else
            {
                Gfx = 4;
            }
            if (PlayerPrefs.HasKey("GfxAuto"))
            {
                GfxAuto = Convert.ToBoolean(PlayerPrefs.GetInt("GfxAuto"));
            }
            else
            {
                GfxAuto = true;
            }
            if (PlayerPrefs.HasKey("GfxFPS"))
            {
                GfxFPS = Convert.ToBoolean(PlayerPrefs.GetInt("GfxFPS"));
            }
            else
            {
                GfxFPS = false;
            }

            if (PlayerPrefs.HasKey("Zoom"))
            {
                Zoom = PlayerPrefs.GetInt("Zoom");
            }
            else
            {
                Zoom = 0;
            }

            if (PlayerPrefs.HasKey("Soundfx"))
            {
                Soundfx = Convert.ToBoolean(PlayerPrefs.GetInt("Soundfx"));
            }
            else
            {
                Soundfx = true;
            }
            if (PlayerPrefs.HasKey("MusicOn"))
            {
                MusicOn = Convert.ToBoolean(PlayerPrefs.GetInt("MusicOn"));
            }
            else
            {
                MusicOn = true;
            }
            if (PlayerPrefs.HasKey("VJFollow"))
            {
                VirtualJoystickRegion.VJFollow = Convert.ToBoolean(PlayerPrefs.GetInt("VJFollow"));
            }
            else
            {
                VirtualJoystickRegion.VJFollow = false;
            }
            if (PlayerPrefs.HasKey("VJRight"))
            {
                VirtualJoystickRegion.VJRight = Convert.ToBoolean(PlayerPrefs.GetInt("VJRight"));
            }
            else
            {
                VirtualJoystickRegion.VJRight = false;
            }
            if (PlayerPrefs.HasKey("JoyEnabled"))
            {
                VirtualJoystickRegion.VJEnabled = Convert.ToBoolean(PlayerPrefs.GetInt("JoyEnabled"));
            }
            else
            {
                VirtualJoystickRegion.VJEnabled = true;
            }
            // A stored VJDual of true turns VJEnabled off, overriding the JoyEnabled value read
            // just above, so this must stay after that read. When the key is missing, VJDual
            // defaults to true and VJEnabled is left as loaded.
            if (PlayerPrefs.HasKey("VJDual"))
            {
                VirtualJoystickRegion.VJDual = Convert.ToBoolean(PlayerPrefs.GetInt("VJDual"));
                if (VirtualJoystickRegion.VJDual)
                {
                    VirtualJoystickRegion.VJEnabled = false;
                }
            }
            else
            {
                VirtualJoystickRegion.VJDual = true;
            }
            QualitySettings.SetQualityLevel(Gfx);
        }
        /// <summary>
        /// Writes the same keys LoadSettings reads, with booleans as 0 or 1. Key names must match
        /// exactly, or the next load falls back to defaults. Zoom and Gfx pass through
        /// Convert.ToInt16, which throws OverflowException for values outside the Int16 range.
        /// </summary>
        public void SaveSettings()
        {
            PlayerPrefs.SetInt("JoyEnabled", Convert.ToInt16(VirtualJoystickRegion.VJEnabled));
            PlayerPrefs.SetInt("VJRight", Convert.ToInt16(VirtualJoystickRegion.VJRight));
            PlayerPrefs.SetInt("VJFollow", Convert.ToInt16(VirtualJoystickRegion.VJFollow));
            PlayerPrefs.SetInt("VJDual", Convert.ToInt16(VirtualJoystickRegion.VJDual));
            PlayerPrefs.SetInt("MusicOn", Convert.ToInt16(MusicOn));
            PlayerPrefs.SetInt("Soundfx", Convert.ToInt16(Soundfx));
            PlayerPrefs.SetInt("Zoom", Convert.ToInt16(Zoom));
            PlayerPrefs.SetInt("GfxNew", Convert.ToInt16(Gfx));
            PlayerPrefs.SetInt("GfxAuto", Convert.ToInt16(GfxAuto));
            PlayerPrefs.SetInt("GfxFPS", Convert.ToInt16(GfxFPS));
        }
    }
}
