/*
 * Drives the game from one per-frame Update call. While playing, it steps every enemy and
 * projectile list held in MapLoad.gMapState, then advances at most one queued platform move. After
 * that it handles input for the current mode and draws the frame. Changing levels works through
 * the static fields levelIndex and _gameMode and the shared MapLoad.gMapState. LoadLevel switches
 * to NextLevel and raises loadLevel and sceneToLoad for the scene change. After a map is built,
 * InitLevel places the player, opens doors and shows saved stars, and progress is written to
 * PlayerPrefs keys "MaxLevel" and "Stars".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Platformer;


namespace Platformer
{
    public class PlatformerGame
    {
        /// <summary>
        /// Settings, high-score table and new-entry helpers live for the whole game, so their
        /// SelectedItem values carry over between mode switches.
        /// </summary>
        private Settings _settings;
        private HighScore _highScore;
        private NewHighScore _newHighScore;
        private bool _NoKey = false;
        /// <summary>
        /// Panel shown when the level value -2 arrives during play; when it is null that case falls
        /// back to GameMode.Dead.
        /// </summary>
        public static GameObject QuitPanel;
        /// <summary>
        /// Scene name picked by LoadLevel, either "Loading" or "Loading2", read together with the
        /// loadLevel flag.
        /// </summary>
        public static string sceneToLoad;
        /// <summary>
        /// Frame counter for the title and dead screens: value 0 loads the "Title" scene once, and
        /// anything above 150 moves on to level select.
        /// </summary>
        public static int _Counter = 0;
        /// <summary>
        /// Frames since the last shot or since the last 500-frame sweep of fire slots; UpdateInput
        /// needs more than 30 before it fires again.
        /// </summary>
        int fc;
        /// <summary>
        /// Number of fire slots in use; the sweep in Update and the shot limit in UpdateInput both
        /// read it.
        /// </summary>
        int fireq;
        /// <summary>
        /// Counts of consecutive frames above maxFrameRate and below minFrameRate, used by
        /// UpdateQuality.
        /// </summary>
        private int upCounter = 0;
        private int downCounter = 0;
        public GameControl _control = new GameControl();
        /// <summary>
        /// Level type letter and star target filled in by GetLevelType from InitLevel and passed to
        /// UpdateStarProgress on every drawn frame.
        /// </summary>
        public string _levelType;
        public int _Target;
        /// <summary>
        /// Modes checked by Update, Draw and HandleInput; Nothing is set right after a menu scene
        /// loads so that the scene does not load again on the next frame.
        /// </summary>
        public enum GameMode
        {
            Title,
            LevelSelect,
            Settings,
            Playing,
            Dead,
            End,
            HighScore,
            NewHighScore,
            NextLevel,
            Paused,
            Nothing,
            DeadMenu,
        }
        /// <summary>
        /// Static, so every instance and every scene shares one current mode.
        /// </summary>
        public static GameMode _gameMode = GameMode.Title;
        /// <summary>
        /// Suffix table indexed by levelIndex and added to "Inside" when Settings.Gfx is not 0; it
        /// has to hold at least as many entries as the highest index that can reach that call.
        /// </summary>
        private string[] levelFileType;
        public PlatformerGame()
        {
            _settings = new Settings();
            _highScore = new HighScore();
            _newHighScore = new NewHighScore();
            // Nineteen fire slots, which matches the cap of 19 in UpdateInput.
            fireq = 19;
            levelFileType = new string[] {
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "2",
                "",
                "",
                "", "",
                "",
                "", "", "", "", "", "", "", "", "", "", "", "",
                "", "", "", "", "", "", "", "", "", "", "", "", "",
                "", "", "", "", "", ""};
        }
        /// <summary>
        /// Raised by LoadLevel and never cleared here, so whatever starts the load must reset it.
        /// </summary>
        public static bool loadLevel = false;
        /// <summary>
        /// Absolute level number shared across scenes; its tens digit is the group and the units
        /// digit the place within the group, with units 0 being the hub whose doors lead to the
        /// others.
        /// </summary>
        public static int levelIndex = -1;
        /// <summary>
        /// Level that was just left, saved before levelIndex is recomputed; SetStartPos reads it to
        /// choose which exit the player appears beside.
        /// </summary>
        private int prevIndex = -1;
        /// <summary>
        /// One character per level index holding a star digit or a space for none; it is padded to
        /// 100 so Substring(levelIndex, 1) stays in range for indexes below 100.
        /// </summary>
        private string collectedStars = "                                                                                                    ";
        /// <summary>
        /// Door number opened last by UnLockDoors, or -1 when none was found; AddExitHelper and
        /// SetStartPos both read it.
        /// </summary>
        private int unlockedLevelDoor = -1;


        /// <summary>
        /// Called once per frame; the world simulation runs only in Playing mode with a loaded map,
        /// while input and drawing run in every mode.
        /// </summary>
        public void Update()
        {

            if (_gameMode == GameMode.Playing && MapLoad.gMapState != null && MapLoad.gMapState._map != null)
            {
                // Map size is refreshed before any object moves so that distance and overlap
                // checks this frame use current bounds.
                MapLoad.gMapState._map.UpdateSize();
                MapLoad.gMapState.TimerUpdate();
                fc++;
                // A shot sets fc back to 0, so this sweep of fire slots runs only after 500 frames
                // without firing and frees projectiles that never ended by themselves.
                if (fc > 500)
                {
                    fc = 0;
                    for (int i = 0; i < fireq + 1; i++)
                    {
                        MapLoad.gMapState._fire[i].wobject_on = 0;
                    }
                }
                // Only active fire slots move; a slot with wobject_on 0 is free for UpdateInput to
                // reuse.
                foreach (Fire _item in MapLoad.gMapState._fire)
                {
                    if (_item.wobject_on != 0)
                    {
                        _item.Update();
                    }
                }
                // Enemy lists share one state code in wobject_on: 0 becomes 2 at once, 2 waits
                // until the player is close enough before starting, values above 3 count down one
                // per frame, 7 and 3 call Put and Creat on the way down, and 1 means alive and
                // updated.
                foreach (Acid _item in MapLoad.gMapState._acid)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        // Acid stays dormant while the player is too far away and is checked again
                        // on the next frame, because wobject_on stays 2 until StartAcid changes
                        // it.
                        if (GameScreen.OverDistanceFromWiz(_item.ordMapPosition))
                        {
                            _item.ActiveItem = false;
                        }
                        else
                        {
                            _item.StartAcid();
                            _item.ActiveItem = true;
                        }
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatAcid();
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.Putacid();
                    }
                    // Example countdown: a value of 7 calls Putacid, then drops through 6, 5 and 4
                    // to 3 over the following frames, and CreatAcid runs on the frame after it
                    // reaches 3, because the == 3 test comes before the decrement.
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                }

                // KingSkull follows the same start and countdown codes as Acid and can also fire.
                foreach (KingSkull _item in MapLoad.gMapState._KingSkull)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        if (GameScreen.OverDistanceFromWiz(_item.ordMapPosition))
                        {
                            _item.ActiveItem = false;
                        }
                        else
                        {
                            _item.StartAcid();
                            _item.ActiveItem = true;
                        }
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatAcid();
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.Putacid();
                    }
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.DoFire())
                    {
                        // The direction's y is negated before launch, unlike Skull and Ball shots;
                        // the ball gets a third of the global speed, range 30 and damage 10.
                        AddSimpleBall(_item.mapPosition, new Vector2(_item.direction.x, -_item.direction.y), _item.height, GameScreen.speed / 3f, 30, 10);
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                }
                foreach (SmallSkull _item in MapLoad.gMapState._smallskull)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        // Small skulls, spiders, knights, spider kings and bosses also wait while
                        // they would overlap something on the map at their height, so they do not
                        // start inside an occupied space.
                        if (GameScreen.OverDistanceFromWiz(_item.ordMapPosition) || MapLoad.gMapState.OverLap2(_item,_item.height,_item.Rect))
                        {
                            _item.ActiveItem = false;
                        }
                        else
                        {
                            _item.StartSkull();
                            _item.ActiveItem = true;
                        }
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatSkull();
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.PutSkull();
                    }
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                }
                foreach (Spider _item in MapLoad.gMapState._spider)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        if (GameScreen.OverDistanceFromWiz(_item.ordMapPosition) || MapLoad.gMapState.OverLap2(_item, _item.height, _item.Rect))
                        {
                            _item.ActiveItem = false;
                        }
                        else
                        {
                            _item.StartSpider();
                            _item.ActiveItem = true;
                        }
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.Putspider();
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatSpider();
                    }
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                }
                foreach (Knight _item in MapLoad.gMapState._knight)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        if (GameScreen.OverDistanceFromWiz(_item.ordMapPosition) || MapLoad.gMapState.OverLap2(_item, _item.height, _item.Rect))
                        {
                            _item.ActiveItem = false;
                        }
                        else
                        {
                            // Knight, SpiderKing and Boss use the same spider-named start, put and
                            // create calls.
                            _item.StartSpider();
                            _item.ActiveItem = true;
                        }
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.Putspider();
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatSpider();
                    }
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                }
                foreach (SpiderKing _item in MapLoad.gMapState._spiderKing)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        if (GameScreen.OverDistanceFromWiz(_item.ordMapPosition) || MapLoad.gMapState.OverLap2(_item, _item.height, _item.Rect))
                        {
                            _item.ActiveItem = false;
                        }
                        else
                        {
                            _item.StartSpider();
                            _item.ActiveItem = true;
                        }
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.Putspider();
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatSpider();
                    }
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                }
                foreach (Boss _item in MapLoad.gMapState._Boss)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        if (GameScreen.OverDistanceFromWiz(_item.ordMapPosition) || MapLoad.gMapState.OverLap2(_item, _item.height, _item.Rect))
                        {
                            _item.ActiveItem = false;
                        }
                        else
                        {
                            _item.StartSpider();
                            _item.ActiveItem = true;
                        }
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.Putspider();
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatSpider();
                    }
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                }

                // Skull and Ball start without a distance or overlap test: state 2 calls
                // StartSkull on every frame until that call changes wobject_on.
                foreach (Skull _item in MapLoad.gMapState._skull)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        _item.StartSkull();
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.PutSkull();
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatSkull();
                    }
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                    // DoFire is checked after Update, so a skull can fire on the same frame it
                    // moves.
                    if (_item.DoFire())
                    {
                        AddSimpleBall(_item.mapPosition, _item.direction, _item.height, GameScreen.speed / 3f, 30, 5);
                    }
                }
                foreach (Ball _item in MapLoad.gMapState._Ball)
                {
                    if (_item.wobject_on == 0)
                    {
                        _item.wobject_on = 2;
                    }
                    if (_item.wobject_on == 2)
                    {
                        _item.StartSkull();
                    }
                    if (_item.wobject_on == 7)
                    {
                        _item.PutSkull();
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.CreatSkull();
                    }
                    if (_item.wobject_on > 3)
                    {
                        _item.wobject_on--;
                    }
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                    if (_item.DoFire())
                    {
                        // Ball types above 1 launch shots with range 100, other types with range
                        // 50, and all deal damage 5.
                        if (_item._type > 1)
                        {
                            AddSimpleBall(_item.mapPosition, _item.direction, _item.height, GameScreen.speed / 3f, 100, 5);//ball2
                        }
                        else
                        {
                            AddSimpleBall(_item.mapPosition, _item.direction, _item.height, GameScreen.speed / 3f, 50, 5);
                        }

                    }
                }
                // Simple balls use a shorter cycle: 1 moves, 2 is force-killed, and 3 returns to 0
                // on the next pass, which makes the slot free for AddSimpleBall.
                foreach (SimpleBall _item in MapLoad.gMapState._simpleBall)
                {
                    if (_item.wobject_on == 1)
                    {
                        _item.Update();
                    }
                    if (_item.wobject_on == 2)
                    {
                        _item.ForceKill();
                    }
                    if (_item.wobject_on == 3)
                    {
                        _item.wobject_on = 0;
                    }
                }
                // Runs after all enemies have moved and only while playing; one queued platform
                // advances per frame.
                MovePlatforms();
            }
            // Input and drawing run in every mode so menus and the title screen keep working; both
            // return at once in NextLevel while a scene load is pending.
            HandleInput();
            Draw();
        }
        /// <summary>
        /// Frame-rate band for automatic quality: rates above 40 count toward raising quality and
        /// rates below 20 toward lowering it, once a count passes 20 frames.
        /// </summary>
        public double maxFrameRate = 40.00;
        public double minFrameRate = 20.00;
        public int switchThreshold = 20;
        /// <summary>
        /// Draws only during play with the screen and player present; enemies are drawn after the
        /// HUD call, in a fixed list order.
        /// </summary>
        private void Draw()
        {
            if (_gameMode == GameMode.NextLevel)
            {
                return;
            }

            if (_gameMode == GameMode.Playing && MapLoad.gMapState != null && MapLoad.gMapState._gameScreen != null && MapLoad.gMapState._wizard != null)
            {

                // UpdateStarProgress fills a flag through ref that Draw does not use; what matters
                // is the refreshed starProgress passed to the HUD.
                bool a = false;
                MapLoad.gMapState.UpdateStarProgress(this._levelType, this._Target, ref a);
                MapLoad.gMapState._gameScreen.Draw(MapLoad.gMapState._lv, MapLoad.gMapState._score, (int)MapLoad.gMapState._wizard.ko,MapLoad.gMapState.starProgress, MapLoad.gMapState._wizard.ko_colour);
                foreach (Acid _item in MapLoad.gMapState._acid)
                {
                    _item.Draw();
                }
                foreach (SmallSkull _item in MapLoad.gMapState._smallskull)
                {
                    _item.Draw();
                }
                foreach (Ball _item in MapLoad.gMapState._Ball)
                {
                    _item.Draw();
                }
                foreach (Knight _item in MapLoad.gMapState._knight)
                {
                    _item.Draw();
                }
                foreach (Skull _item in MapLoad.gMapState._skull)
                {
                    _item.Draw();
                }
                foreach (Spider _item in MapLoad.gMapState._spider)
                {
                    _item.Draw();
                }
                foreach (SpiderKing _item in MapLoad.gMapState._spiderKing)
                {
                    _item.Draw();
                }
                foreach (KingSkull _item in MapLoad.gMapState._KingSkull)
                {
                    _item.Draw();
                }
                foreach (Boss _item in MapLoad.gMapState._Boss)
                {
                    _item.Draw();
                }

            }
        }

        /// <summary>
        /// Runs the mode state machine: each branch reads controls, may load a scene and sets the
        /// next _gameMode, which takes effect on later frames.
        /// </summary>
        public void HandleInput()
        {
            if (_gameMode == GameMode.NextLevel)
            {
                return;
            }

            // The control reader gets true only while playing; every other mode reads with false.
            if (_gameMode == GameMode.Playing)
            {
                _control.GetState(true);
            }
            else
            {
                _control.GetState(false);
            }

            // Title, Dead and DeadMenu share one path: counters for stars, bosses and gold are
            // cleared, and a MapState is created when none exists yet so the fields below can be
            // written.
            if (_gameMode == GameMode.Title || _gameMode == GameMode.Dead||_gameMode==GameMode.DeadMenu)
            {
                if (MapLoad.gMapState == null)
                {
                    MapLoad.gMapState = new MapState();
                }
                MapLoad.gMapState.starCount = 0;
                MapLoad.gMapState.bossCount = 0;
                MapLoad.gMapState.totalbossCount = 0;
                MapLoad.gMapState.goldCount = 0;
                // On the first frame after _Counter was reset, the title scene loads and the
                // counter starts, so the scene loads once per visit.
                if (_Counter == 0)
                {
                    _Counter++;
                    Application.LoadLevel("Title");
                }
                _Counter++;
                // Leaves after a space key release, after about 150 frames, or at once from
                // DeadMenu.
                if (Input.GetKeyUp(KeyCode.Space) || (_Counter > 150)||_gameMode==GameMode.DeadMenu)
                {
                    _Counter = 0;
                    // Current level values 99 and 100 go straight to level select without the
                    // high-score check.
                    if (MapLoad.gMapState._currentlevel == 99||MapLoad.gMapState._currentlevel==100)
                    {
                        _gameMode = GameMode.LevelSelect;
                    }
                    else
                    {
                        if (_gameMode == GameMode.Dead || _gameMode==GameMode.DeadMenu)
                        {
                            if (Settings.MusicOn)
                            {
                            }
                            // A death with a score good enough for the table goes to entry of a
                            // new high score; otherwise levelIndex restarts at 0.
                            if (_highScore.IsNewHighScore(MapLoad.gMapState._score, 0))
                            {
                                _gameMode = GameMode.NewHighScore;
                                Application.LoadLevel("NewHighScore");
                                _newHighScore.SelectedItem = 1;
                                _newHighScore.needEndtry = true;
                            }
                            else
                            {
                                levelIndex = 0;
                                _gameMode = GameMode.LevelSelect;
                            }
                        }
                        else
                        {
                            levelIndex = 0;
                            _gameMode = GameMode.LevelSelect;
                        }
                    }
                }
            }
            else if (_gameMode == GameMode.LevelSelect)
            {
                // The Menu scene loads once and the mode becomes Nothing, so later frames do
                // nothing here until the menu scene sets a new mode.
                _gameMode = GameMode.Nothing;
                Application.LoadLevel("Menu");

                prevIndex = -1;
                // prevIndex -1 makes SetStartPos use the first-visit placement the next time a map
                // starts.
                MapLoad.gMapState.starCount = 0;
            }
            else if (_gameMode == GameMode.Settings)
            {
                // The Settings scene loads once and mode becomes Nothing; the selection checks
                // below act only on this same frame.
                _gameMode = GameMode.Nothing;
                Application.LoadLevel("Settings");

                // The item second from the end of SettingsName saves and opens the high-score
                // view; an index past the end saves and returns to level select.
                if (_settings.SelectedItem == (_settings.SettingsName.Count-2))
                {
                    _settings.SaveSettings();
                    _settings.SelectedItem = 1;
                    _gameMode = GameMode.HighScore;
                }
                else if (_settings.SelectedItem > _settings.SettingsName.Count)
                {
                    _settings.SaveSettings();
                    _settings.SelectedItem = 0;
                    _gameMode = GameMode.LevelSelect;
                }
                if (_control.Escape && _NoKey)
                {
                    _settings.SaveSettings();
                    _settings.SelectedItem = 0;
                    _gameMode = GameMode.LevelSelect;
                    _NoKey = false;
                }
                // Back is cleared here once handled, so a single press does not fire again in the
                // next mode.
                if (_control.Back)
                {
                    _control.Back = false;
                    _settings.SaveSettings();
                    _settings.SelectedItem = 0;
                    _gameMode = GameMode.LevelSelect;
                    _NoKey = false;
                }
            }
            else if (_gameMode == GameMode.HighScore)
            {
                if (_control.Escape && _NoKey)
                {
                    _settings.SelectedItem = 1;
                    _gameMode = GameMode.Settings;
                    _NoKey = false;
                }
                if (_control.Back)
                {
                    _control.Back = false;
                    _settings.SelectedItem = 1;
                    _gameMode = GameMode.Settings;
                    _NoKey = false;
                }
                // In the high-score view, a press with item 1 selected returns to settings.
                if (_control.Space || Input.GetMouseButtonDown(0))
                {
                    if (_highScore.SelectedItem == 1)
                    {
                        _settings.SelectedItem = 1;
                        _gameMode = GameMode.Settings;
                        _NoKey = false;
                    }
                }
            }
            else if (_gameMode == GameMode.NewHighScore)
            {
                // Back or Escape leave without saving the entry: the score is cleared and play
                // restarts at levelIndex 0.
                if (_control.Back)
                {
                    _control.Back = false;
                    levelIndex = 0;
                    MapLoad.gMapState._score = 0;
                    _gameMode = GameMode.LevelSelect;
                    _NoKey = false;
                    _newHighScore.SelectedItem = 1;
                }
                if (_control.Escape && _NoKey)
                {
                    levelIndex = 0;
                    MapLoad.gMapState._score = 0;
                    _gameMode = GameMode.LevelSelect;
                    _NoKey = false;
                    _newHighScore.SelectedItem = 1;
                }
                // Space, Return or SelectedItem 2 store the name and score and refresh the table
                // before returning to level select; the score is then cleared.
                if ((_control.Space && _NoKey) ||
                    (Input.GetKeyUp(KeyCode.Return)) ||
                     (_newHighScore.SelectedItem == 2))
                {
                    _newHighScore.AddScore(_newHighScore._name, MapLoad.gMapState._score, 0);
                    _highScore.Refresh();
                    levelIndex = 0;
                    MapLoad.gMapState._score = 0;
                    _gameMode = GameMode.LevelSelect;
                    _NoKey = false;
                    _newHighScore.SelectedItem = 1;
                }
                else
                {
                    // Any other confirm input only asks for the name entry again and resets the
                    // selection to 1.
                    if ((_control.Space || _control.Escape) && _NoKey ||
                        ((Input.GetKeyUp(KeyCode.Return)) || (Input.GetButtonUp("Fire1") && _newHighScore.SelectedItem == 1)))
                    {
                        _newHighScore.needEndtry = true;
                        _NoKey = false;
                        _newHighScore.SelectedItem = 1;
                    }
                }
            }
            else if (_gameMode == GameMode.Playing && MapLoad.gMapState._wizard != null)
            {
                // A current level of -1 means none has been set, so it takes levelIndex and no
                // change is seen on this frame.
                if (MapLoad.gMapState._currentlevel == -1)
                {
                    MapLoad.gMapState._currentlevel = levelIndex;
                }
                // Any change into or out of level values 99 or 100 goes to level select instead of
                // loading a map.
                if (levelIndex != MapLoad.gMapState._currentlevel&& (MapLoad.gMapState._currentlevel==99 || levelIndex == 99|| MapLoad.gMapState._currentlevel == 100 || levelIndex == 100))
                {
                    _gameMode = GameMode.LevelSelect;
                    return;
                }
                // A mismatch between levelIndex and _currentlevel is a level change, and
                // _currentlevel here holds the target's place within the current group of ten.
                if (levelIndex != MapLoad.gMapState._currentlevel)
                {
                    // Group base, for example levelIndex 13 gives 10.
                    int lowerLevel = (levelIndex / 10) * 10;
                    prevIndex = levelIndex;
                    // -3 becomes 10, so the new index is the next group's hub: from level 19 it
                    // becomes 10 + 10 = 20.
                    if (MapLoad.gMapState._currentlevel == -3)
                    {
                        MapLoad.gMapState._currentlevel = 10;
                    }
                    //loading another level
                    if (MapLoad.gMapState.starProgress > 0)
                    {
                        // The star rating for the level just left is kept only when it beats the
                        // saved digit; ratings above 3 are stored as 3, so level 13 with progress
                        // 5 over a saved 2 writes '3' at position 13.
                        int finalStarValue = 0;
                        if (string.IsNullOrEmpty(collectedStars))
                        {
                            collectedStars = "                                                                                                    ";
                        }
                        collectedStars = collectedStars.PadRight(100);
                        MapLoad.gMapState.starCollected = MapLoad.gMapState.starCollected.PadRight(100);
                        if (collectedStars.Substring(levelIndex, 1) != " ")
                        {
                            finalStarValue = Convert.ToInt32(collectedStars.Substring(levelIndex, 1));
                        }
                        if (MapLoad.gMapState.starProgress > finalStarValue)
                        {
                            if (MapLoad.gMapState.starProgress > 3)
                            {
                                MapLoad.gMapState.starProgress = 3;
                            }

                            collectedStars = collectedStars.Remove(levelIndex, 1);
                            collectedStars = collectedStars.Insert(levelIndex, MapLoad.gMapState.starProgress.ToString());
                        }
                    }
                    MapLoad.gMapState.starCount = 0;
                    MapLoad.gMapState.goldCount = 0;
                    MapLoad.gMapState.bossCount = 0;

                    // Progress unlocks the next level: leaving level 19 records 21, which skips
                    // the next hub, leaving 13 records 14, and leaving a hub records nothing,
                    // though the stars are still saved only by SetMaxLevel.
                    if (levelIndex % 10 == 9)
                    {
                        SetMaxLevel(levelIndex + 2, collectedStars);
                    }
                    else
                    {
                        if (levelIndex % 10 > 0)
                        {
                            SetMaxLevel(levelIndex + 1, collectedStars);
                        }
                    }
                    // Going past the last level ends the run as Dead, which leads to the
                    // high-score check.
                    if (levelIndex > Map.MaxLevel)
                    {
                        _gameMode = GameMode.Dead;

                    }
                    else if(MapLoad.gMapState._currentlevel == -2)
                    {
                        if (QuitPanel != null)
                        {
                            _gameMode = GameMode.Paused;
                            QuitPanel.SetActive(true);
                            MapLoad.gMapState._currentlevel = levelIndex;
                            prevIndex = MapLoad.gMapState._currentlevel;
                        }
                        else
                        {
                            _gameMode = GameMode.Dead;
                        }
                    }
                    else
                    {
                        // Example: leaving level 13 with _currentlevel 0 loads level 10, the hub
                        // of that group.
                        levelIndex = lowerLevel + MapLoad.gMapState._currentlevel;
                        MapLoad.gMapState._currentlevel = levelIndex;

                        // Gfx level 0 always loads the plain "Inside" map; other levels add the
                        // suffix stored for this index.
                        if (Settings.Gfx == 0)
                        {
                            LoadLevel("Inside");
                        }
                        else
                        {
                            LoadLevel("Inside" + levelFileType[levelIndex]);
                        }
                        
                    }
                }
                else
                {
                    // Normal play reaches movement and firing only on frames with no level change
                    // pending.
                    UpdateInput();
                }
            }
        }
        /// <summary>
        /// Starts a level load: the loading overlay is shown while the camera and on-screen
        /// joysticks are hidden, the mode becomes NextLevel so Update, Draw and HandleInput pause,
        /// and sceneToLoad plus loadLevel carry the request.
        /// </summary>
        public void LoadLevel(string name)
        {
            
            if (LoadMap.loading != null)
            {
                LoadMap.loading.enabled = true;
                LoadMap.loading.gameObject.SetActive(true);
                LoadMap.mainCamera.enabled = false;
                LoadMap._DualJ.SetActive(false);
                LoadMap._LeftJ.SetActive(false);
                LoadMap._RightJ.SetActive(false);


            }

            _gameMode = GameMode.NextLevel;
            
            // Only the exact name "Inside" uses the "Loading" scene; every name with a suffix uses
            // "Loading2".
            if (name == "Inside")
            {
                sceneToLoad = "Loading";
            }
            else
            {
                sceneToLoad = "Loading2";
            }
            loadLevel = true;
            
        }
        /// <summary>
        /// Turns off a scene object by name and does nothing when no object has that name.
        /// </summary>
        private void DisableObj(string name)
        {
            GameObject obj = GameObject.Find(name);
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
        /// <summary>
        /// Raises the stored "MaxLevel" only when Level is higher, always writes the star string,
        /// and returns the value stored before this call, or 1 when none is stored.
        /// </summary>
        public int SetMaxLevel(int Level, string Stars)
        {
            int currentLevel = 1;
            if (PlayerPrefs.HasKey("MaxLevel"))
            {
                currentLevel = PlayerPrefs.GetInt("MaxLevel");
            }
            // Negative levels are treated as 1 before the comparison.
            if (Level < 0)
            {
                Level = 1;
            }
            if (Level > currentLevel)
            {
                PlayerPrefs.SetInt("MaxLevel", Level);
            }
            PlayerPrefs.SetString("Stars", Stars);
            return currentLevel;
        }
        /// <summary>
        /// Per-frame work during play: the player's movement, the automatic quality check and map
        /// fog, all only while a map is loaded.
        /// </summary>
        public void UpdateFPS()
        {
            if (_gameMode == GameMode.Playing && MapLoad.gMapState != null && MapLoad.gMapState._map != null)
            {
                if (MapLoad.gMapState._wizard != null)
                {
                    MapLoad.gMapState._wizard.UpdateMove();
                }
                UpdateQuality();
                MapLoad.gMapState._map.ApplyFog();
            }
        }
        /// <summary>
        /// Adjusts quality by one step after more than switchThreshold frames in a row outside the
        /// band: at 0.02 s smoothed delta, 50 fps is above 40, and on the 21st such frame quality
        /// goes up.
        /// </summary>
        private void UpdateQuality()
        {
            if (!Settings.GfxAuto)
            {
                return;
            }
            if ((1.0f / Time.smoothDeltaTime) > maxFrameRate)
            {
                upCounter++;
                if (upCounter > switchThreshold)
                {
                    QualitySettings.IncreaseLevel();
                    Settings.Gfx = QualitySettings.GetQualityLevel();

                    // Resetting to -3 instead of 0 means 24 more frames in a row are needed before
                    // a second step in the same direction.
                    upCounter = -3;
                }
            }
            else
            {
                upCounter = 0;
            }
            if ((1.0f / Time.smoothDeltaTime) < minFrameRate)
            {
                downCounter++;
                if (downCounter > switchThreshold)
                {
                    QualitySettings.DecreaseLevel();
                    Settings.Gfx = QualitySettings.GetQualityLevel();
                    downCounter = -3;
                }
            }
            else
            {
                downCounter = 0;
            }
            // Automatic quality never leaves Settings.Gfx at 0, so the suffixed map path stays
            // chosen while auto mode is on.
            if (Settings.Gfx < 1)
            {
                Settings.Gfx = 1;
            }
        }
        /// <summary>
        /// Builds a move vector from the controls, fires when allowed, then passes the vector to
        /// the player.
        /// </summary>
        private void UpdateInput()
        {
            Vector3 move = new Vector3();
            // Down sets y to 1 and Up to -1; when both are held, Up wins because it is applied
            // last, and the same holds for Right and Left on x and StepRight and StepLeft on z.
            if (_control.Down)
            {
                SetMoveY(ref move, 1);
            }
            if (_control.Up)
            {
                SetMoveY(ref move, -1);
            }
            if (_control.Right)
            {
                SetMoveX(ref move, 1);
            }
            if (_control.Left)
            {
                SetMoveX(ref move, -1);
            }
            if (_control.StepRight)
            {
                SetMoveZ(ref move, 1);
            }
            if (_control.StepLeft)
            {
                SetMoveZ(ref move, -1);
            }
            // A shot needs more than 30 frames since the last one.
            if (_control.Space && fc > 30)
            {
                int i = 0;
                float mini = GameScreen.tileSize / 4;
                // i ends at the first free fire slot, or at the list length when every slot is
                // busy.
                foreach (Fire item in MapLoad.gMapState._fire)
                {
                    if (item.wobject_on == 0)
                    {
                        break;
                    }
                    i++;
                }
                // The slot index must stay below both 19 and fireq, so a full set of projectiles
                // blocks new shots.
                int max = 19;
                if (max > fireq)
                {
                    max = fireq;
                }
                if (i < max)
                {
                    MapLoad.gMapState._fire[i].index = i;
                    MapLoad.gMapState._fire[i].height = (MapLoad.gMapState._wizard.height) - 30;
                    // Integer arithmetic: a player wobject_num of 5 gives (8 / 4) + 36 = 38.
                    MapLoad.gMapState._fire[i].wobject_num = (((MapLoad.gMapState._wizard.wobject_num + 3) / 4) + 36);
                    MapLoad.gMapState._fire[i].direction = MapLoad.gMapState._wizard.direction;
                    MapLoad.gMapState._fire[i]._speed = GameScreen.speed * 2;
                    MapLoad.gMapState._fire[i].wobject_on = 1;
                    // The shot starts at the player's centre and moves two small steps of a
                    // quarter tile at once, so it begins ahead of the player.
                    MapLoad.gMapState._fire[i].SetMapPosition(MapLoad.gMapState._wizard.mapCenterPosition());
                    MapLoad.gMapState._fire[i].Update(mini);
                    MapLoad.gMapState._fire[i].Update(mini);
                    fc = 0;

                }
                // fc is 0 here only when a shot was just created, so a blocked shot plays no
                // sound.
                if (fc == 0)
                {
                    MapLoad.gMapState._wizard.FireSound();
                }
            }
            MapLoad.gMapState._wizard.Update(move);
        }
        /// <summary>
        /// Each axis helper overwrites its component, so the last input applied on an axis decides
        /// it.
        /// </summary>
        private void SetMoveX(ref Vector3 move, int X)
        {
            move.x = X;
        }
        private void SetMoveY(ref Vector3 move, int Y)
        {
            move.y = Y;
        }
        private void SetMoveZ(ref Vector3 move, int Z)
        {
            move.z = Z;
        }
        /// <summary>
        /// Rectangle overlap test that counts shared edges: a at x 0 with width 10 and b at x 10
        /// overlap, because neither strict comparison holds.
        /// </summary>
        public static bool Intersect(Rect a, Rect b)
        {
            return !(a.x > (b.x + b.width) ||
               (a.x + a.width) < b.x ||
               a.y > (b.y + b.height) ||
               (a.y + a.height) < b.y);
        }
        /// <summary>
        /// Platform height limits in height units; the same values mark the two resting states in
        /// SetPFFloorHeight.
        /// </summary>
        public const int platHigh = 50;
        public const int platLow = 5;
        /// <summary>
        /// Turns a platform's local y into height units: y -2.5 gives 25, and the cast cuts off any
        /// fraction, so -0.93 gives 9.
        /// </summary>
        private int GetPlatHeight(float y)
        {
            float height = y * -10;
            return (int)height;
        }
        /// <summary>
        /// Inverse of GetPlatHeight: 25 gives local y -2.5.
        /// </summary>
        private float GetPlatMapHeight(float y)
        {
            return -(y / 10);
        }
        /// <summary>
        /// Moves only the first queued platform by 4 units per frame, reading its height back from
        /// the transform each time, and removes it from the queue once it reaches its target.
        /// </summary>
        private void MovePlatforms()
        {
            if (MapLoad.gMapState._map.platformToMove != null && MapLoad.gMapState._map.platformToMove.Count() > 0)
            {
                Map.platformMove m = MapLoad.gMapState._map.platformToMove[0];
                // The platform sound plays once per queued move, on its first frame.
                if (!m.playSound)
                {
                    m.playSound = true;
                    MapLoad.gMapState._wizard.PlatformSound();
                }
                m.currentHeight = GetPlatHeight(m.item.goPlat.transform.localPosition.y);
                if (m.currentHeight > platHigh)
                {
                    m.currentHeight = platHigh;
                }
                if (m.currentHeight < platLow)
                {
                    m.currentHeight = platLow;
                }
                // Only an exact match finishes the move; at rest, the floor value is written and
                // the entry leaves the queue so the next one starts on the next frame.
                if (m.newHeight == m.currentHeight)
                {
                    SetPFFloorHeight(m.currentHeight, (int)m.item.x, (int)m.item.y);
                    MapLoad.gMapState._map.platformToMove.Remove(m);
                }
                else
                {
                    if (m.currentHeight < m.newHeight)
                    {
                        // Rising from 5 goes 9, 13 and so on to 49, then clamps to 50; falling
                        // from 50 reaches 6 and clamps to 5, so both limits are hit exactly.
                        m.currentHeight = m.currentHeight + 4;
                        if (m.currentHeight > platHigh)
                        {
                            m.currentHeight = platHigh;
                        }
                        SetPlatformHeight(m.currentHeight, m.item);
                    }
                    else
                    {
                        m.currentHeight = m.currentHeight - 4;
                        if (m.currentHeight < platLow)
                        {
                            m.currentHeight = platLow;
                        }
                        SetPlatformHeight(m.currentHeight, m.item);
                    }
                }
            }
        }
        /// <summary>
        /// Writes the resting floor value for a platform tile, 0 at platHigh and 1 at platLow,
        /// unless another move for the same tile is still queued.
        /// </summary>
        private void SetPFFloorHeight(int height, int x, int y)
        {
            if (IsPlatformInList(x, y))
            {
                return;
            }

            if (height == platHigh)
            {
                MapLoad.gMapState._map._level.SetValue(x, y, 42, 0);
            }
            if (height == platLow)
            {
                MapLoad.gMapState._map._level.SetValue(x, y, 42, 1);
            }
        }
        /// <summary>
        /// Skips the first queue entry, which is the move now running, and reports whether a later
        /// entry targets the same tile.
        /// </summary>
        private bool IsPlatformInList(float x, float y)
        {
            bool found = false;
            bool start=true;
            foreach (Map.platformMove m in MapLoad.gMapState._map.platformToMove)
            {
                if (m.item.x == x && m.item.y == y && !start)
                {
                    found = true;
                    break;
                }
                start = false;
            }
            return found;
        }
        /// <summary>
        /// Both the visible platform and its collider move together; while moving the tile's value
        /// is 2, and it is replaced by a resting value as soon as a limit is reached.
        /// </summary>
        private void SetPlatformHeight(float height, MapTile item)
        {
            item.goPlat.transform.localPosition = new Vector3(item.goPlat.transform.localPosition.x, GetPlatMapHeight(height), item.goPlat.transform.localPosition.z);
            item.goPlatColl.transform.localPosition = new Vector3(item.goPlatColl.transform.localPosition.x, GetPlatMapHeight(height), item.goPlatColl.transform.localPosition.z);
            MapLoad.gMapState._map._level.SetValue((int)item.x, (int)item.y, 42, 2);
            if (height == platHigh)
            {
                SetPFFloorHeight((int)height, (int)item.x, (int)item.y);
            }
            if (height == platLow)
            {
                SetPFFloorHeight((int)height, (int)item.x, (int)item.y);
            }
        }
        /// <summary>
        /// Reads the saved star string; with no key or an empty value it returns 200 spaces, so
        /// lookups by level index stay in range.
        /// </summary>
        public string GetStars()
        {
            string Stars = new string(' ', 200);
            if (PlayerPrefs.HasKey("Stars"))
            {
                Stars = PlayerPrefs.GetString("Stars");
            }
            if (Stars.Length == 0)
            {
                Stars = new string(' ', 200);
            }
            return Stars;
        }
        /// <summary>
        /// Prepares a newly built map; the order matters because UnLockDoors sets
        /// unlockedLevelDoor, which SetStartPos and AddExitHelper then read, and SetStars needs
        /// collectedStars loaded first.
        /// </summary>
        public void InitLevel()
        {
            GetLevelType(out this._levelType,out this._Target);
            MapLoad.gMapState.currentleveltype = this._levelType;
            collectedStars = GetStars();
            //Upside down settings
            SetUpDown();
            UnLockDoors();
            SetStartPos();
            AddExitHelper();
            SetStars();
            MapLoad.gMapState.TimerUpdateStart(0);
        }
        /// <summary>
        /// Reads the level type letter and target from the map string, defaulting to "X" and 3; a
        /// string such as "T5" gives type "T" and target 5.
        /// </summary>
        private void GetLevelType(out string type, out int target)
        {
            type = "X";
            target = 3;
            if (!string.IsNullOrEmpty(MapLoad.gMapState._map.levelType))
            {
                if (MapLoad.gMapState._map.levelType.Substring(0, 1) == "T" || MapLoad.gMapState._map.levelType.Substring(0, 1) == "S" || MapLoad.gMapState._map.levelType.Substring(0, 1) == "P" || MapLoad.gMapState._map.levelType.Substring(0, 1) == "X" || MapLoad.gMapState._map.levelType.Substring(0, 1) == "N" || MapLoad.gMapState._map.levelType.Substring(0, 1) == "G" || MapLoad.gMapState._map.levelType.Substring(0, 1) == "B")
                {
                    type = MapLoad.gMapState._map.levelType.Substring(0, 1);
                    // Called from InitLevel, target and _Target are the same field, so the parsed
                    // number replaces the default 3, and a failed parse leaves 0.
                    int.TryParse(MapLoad.gMapState._map.levelType.Substring(1), out _Target);
                }
            }
        }
        /// <summary>
        /// Walks the 90 by 90 grid in pixel steps of 16 and colours Up and Down tiles: an Up tile
        /// turns grey when its platform floor value is 2, a Down tile when it is 1, and white
        /// otherwise.
        /// </summary>
        public void SetUpDown()
        {
            int itemSize = 16;
            for (int x = 0; x < 90; x++)
            {
                for (int y = 0; y < 90; y++)
                {
                    Map.tileType floorType = MapLoad.gMapState._map.wgetworld(x * itemSize, y * itemSize);

                    if (floorType == Map.tileType.Up)
                    {
                        MapTile newtile = MapLoad.gMapState._map.GetTile(x, y);
                        int isGrey = 0;
                        if (MapLoad.gMapState._map.GetPlatformFloorValue(x, y) == 2)
                        {//Platform down
                            isGrey = 1;
                        }
                        else
                        {
                            isGrey = 0;
                        }
                        Color tileColor = Color.white;
                        if (isGrey == 1)
                        {
                            tileColor = Color.gray;
                        }
                        newtile.setItemColour(tileColor);

                    }
                    else
                    {
                        if (floorType == Map.tileType.Down)
                        {
                            MapTile newtile2 = MapLoad.gMapState._map.GetTile(x, y);
                            int isGrey = 0;
                            if (MapLoad.gMapState._map.GetPlatformFloorValue(x, y) == 1)
                            {
                                //Platform down
                                isGrey = 1;
                            }
                            else
                            {
                                isGrey = 0;
                            }
                            Color tileColor = Color.white;
                            if (isGrey == 1)
                            {
                                tileColor = Color.gray;
                            }
                            newtile2.setItemColour(tileColor);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reuses the first simple ball with wobject_on 0, or appends a new one whose index is its
        /// list position; the flag becomes true when a free slot was reused.
        /// </summary>
        private void AddSimpleBall(Vector2 mapPosition, Vector2 direction, int height, float speed,int dist,int damage)
        {
            bool found = false;
            foreach (SimpleBall item in MapLoad.gMapState._simpleBall)
            {
                if (item.wobject_on == 0)
                {
                    item.ordMapPosition = new Vector2(mapPosition.x, mapPosition.y);
                    item.StartBall(new Vector2(direction.x, direction.y), height, speed,dist,damage);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                SimpleBall simpleBall = new SimpleBall(new Vector2(mapPosition.x, mapPosition.y));
                simpleBall.index = MapLoad.gMapState._simpleBall.Count;
                simpleBall.StartBall(direction, height, speed, dist, damage);
                MapLoad.gMapState._simpleBall.Add(simpleBall);
            }
        }
        /// <summary>
        /// Number of doors to open in the current group: the unlocked maximum minus the group base,
        /// capped at 10 and raised from 0 to 1; max 14 in the hub at 10 gives 4, and max 25 in hub
        /// 0 gives 10.
        /// </summary>
        private int GetUnLockLevel()
        {
            int unlockLevel = 0;
            int max=GetMaxLevel();            
            if (max - levelIndex / 10 * 10 > 10)
            {
                unlockLevel = 10;
            }
            else
            {
                unlockLevel = max  - levelIndex / 10 * 10;
            }
            if (unlockLevel == 0)
            {
                unlockLevel = 1;
            }
            return unlockLevel;
        }
        /// <summary>
        /// Only hubs open doors; for each unlocked door i, key items are picked up at column i in
        /// rows 16 and 64, each followed by CloseDoor(true), and the player's key state is then
        /// cleared so no key is left held.
        /// </summary>
        private void UnLockDoors()
        {
            unlockedLevelDoor = -1;
            if (levelIndex % 10 != 0)
            {
                return;
            }
            int unlockLevel = GetUnLockLevel();
            for (int i = 0; i < unlockLevel; i++)
            {
                MapLoad.gMapState._wizard.PickUpKeyItem(new Vector2((i) * 16, 16), Map.tileType.Key1);
                // A key position recorded by the pickup marks door i + 1 as opened, so
                // unlockedLevelDoor ends as the highest such door.
                if (MapLoad.gMapState._wizard.kx > 0)
                {
                    unlockedLevelDoor = i+1;
                }
                //Open the doors, block is already empty as doesnt exists
                MapLoad.gMapState._wizard.CloseDoor(true);
                MapLoad.gMapState._wizard.PickUpKeyItem(new Vector2((i) * 16, 64), Map.tileType.Key2);
                //Again open the doors by closing
                MapLoad.gMapState._wizard.CloseDoor(true);
                MapLoad.gMapState._wizard.kx = 0;
                MapLoad.gMapState._wizard.ky = 0;
                MapLoad.gMapState._wizard.ko = Map.tileType.Floor1;
            }
        }
        /// <summary>
        /// Stored maximum level kept within 1 to Map.MaxLevel, with 1 when none is stored; a stored
        /// 0 is returned as 0.
        /// </summary>
        public int GetMaxLevel()
        {
            int currentLevel = 1;
            if (PlayerPrefs.HasKey("MaxLevel"))
            {
                currentLevel = PlayerPrefs.GetInt("MaxLevel");
            }
            if (currentLevel < 0)
            {
                currentLevel = 1;
            }
            if (currentLevel > Map.MaxLevel)
            {
                currentLevel = Map.MaxLevel;
            }
            return currentLevel;
        }
        /// <summary>
        /// Puts one magenta helper tile on the first exit whose number equals the last opened door;
        /// with no opened door it adds nothing.
        /// </summary>
        public void AddExitHelper()
        {
            int itemSize = 16;
            if (unlockedLevelDoor == -1)
            {
                return;
            }
            for (int x = 0; x < 90; x++)
            {
                for (int y = 0; y < 90; y++)
                {
                    Map.tileType floorType = MapLoad.gMapState._map.wgetworld(x * itemSize, y * itemSize);
                    if (floorType == Map.tileType.Exit)
                    {
                        int itemValue = MapLoad.gMapState._map.keyx(x, y);
                        if ((unlockedLevelDoor == itemValue))
                        {
                            GameScreen.CreateTile(x, y, Color.magenta, null, null,"ExitHelp" , 0.25f, "ExitHelp");
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Places and turns the player at the start of a map: on first entry or when returning from
        /// a hub, near the chosen exit; when coming back from a sub-level, beside the exit numbered
        /// with that level's units digit.
        /// </summary>
        public void SetStartPos()
        {

            int itemSize = 16;
            if (prevIndex % 10 == 0 || prevIndex == -1)
            {
                for (int x = 0; x < 90; x++)
                {
                    for (int y = 0; y < 90; y++)
                    {
                        Map.tileType floorType = MapLoad.gMapState._map.wgetworld(x * itemSize, y * itemSize);
                        if (floorType == Map.tileType.Exit)
                        {
                            int itemValue = MapLoad.gMapState._map.keyx(x, y);
                            // With no opened door any exit matches, so the first exit in scan
                            // order is used.
                            if ((unlockedLevelDoor == -1) || (unlockedLevelDoor == itemValue))
                            {
                                Color itemColor = MapLoad.gMapState._map._colour.GetValue(x, y);
                                int dif = 0;
                                if (itemColor == Color.green)
                                {
                                    dif = 2;
                                }
                                if (itemColor == Color.yellow)
                                {
                                    dif = -2;
                                }
                                // Green exits move the start two tiles forward on y and yellow two
                                // back; other colours, or doors numbered 0 or 1, keep the map's
                                // default start.
                                if (dif != 0 && itemValue > 1)
                                {
                                    Vector2 back = new Vector2(x * GameScreen.tileSize + 6.5f,
                                    (y + dif) * GameScreen.tileSize + 6.5f);
                                    MapLoad.gMapState._wizard.SetStart(back);
                                }
                                
                                MapTile newtile = MapLoad.gMapState._map.GetTile(x, y);
                                // The player is drawn first so its transform is at the start point
                                // before the facing is worked out.
                                MapLoad.gMapState._wizard.Draw();
                                // The direction uses the player's own height, so the rotation
                                // turns only around the vertical axis toward the exit.
                                Vector3 dirToExit = new Vector3(newtile.go.transform.position.x, MapLoad.gMapState._wizard._trans.position.y, newtile.go.transform.position.z) - MapLoad.gMapState._wizard._trans.position;
                                Quaternion rotation = Quaternion.LookRotation(dirToExit, Vector3.up);
                                MapLoad.gMapState._wizard._trans.localRotation = rotation;
                                UnityStandardAssets.Characters.FirstPerson.FirstPersonController control = MapLoad.gMapState._wizard._go.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();
                                control.UpdateLook();
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int x = 0; x < 90; x++)
                {
                    for (int y = 0; y < 90; y++)
                    {

                        Map.tileType floorType = MapLoad.gMapState._map.wgetworld(x * itemSize, y * itemSize);
                        if (floorType == Map.tileType.Exit)
                        {
                            MapTile newtile = MapLoad.gMapState._map.GetTile(x, y);
                            int itemValue = MapLoad.gMapState._map.keyx(x, y);
                            // Returning from level 13 selects exit 3; the start lies one tile off
                            // on y by default, or two for green and yellow exits, with the extra
                            // 6.5 placing it inside the tile.
                            if (itemValue == prevIndex % 10 && itemValue < 10)
                            {
                                Color itemColor = MapLoad.gMapState._map._colour.GetValue(x, y);
                                int dif = 1;
                                if (itemColor == Color.green)
                                {
                                    dif = 2;
                                }
                                if (itemColor == Color.yellow)
                                {
                                    dif = -2;
                                }
                                Vector2 back = new Vector2(x * GameScreen.tileSize + 6.5f,
                                (y + dif) * GameScreen.tileSize + 6.5f);
                                MapLoad.gMapState._wizard.SetStart(back);
                                MapLoad.gMapState._wizard.Draw();
                                Vector3 dirToExit = new Vector3(newtile.go.transform.position.x, MapLoad.gMapState._wizard._trans.position.y, newtile.go.transform.position.z) - MapLoad.gMapState._wizard._trans.position;
                                // The direction is negated so the player faces away from the exit
                                // just used.
                                Quaternion rotation = Quaternion.LookRotation(-dirToExit, Vector3.up);
                                MapLoad.gMapState._wizard._trans.localRotation = rotation;
                                UnityStandardAssets.Characters.FirstPerson.FirstPersonController control = MapLoad.gMapState._wizard._go.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();
                                control.UpdateLook();
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// On hubs, shows each exit's saved rating: the star index is the exit number plus the
        /// group base, so exit 3 in hub 20 reads position 23, and digits above 3 show three stars.
        /// </summary>
        private void SetStars()
        {
            if (levelIndex % 10 != 0)
            {
                return;
            }
            if (string.IsNullOrEmpty(collectedStars))
            {
                collectedStars = "                                                                                                    ";
            }
            int itemSize = 16;
            for (int x = 0; x < 90; x++)
            {
                for (int y = 0; y < 90; y++)
                {
                    Map.tileType floorType = MapLoad.gMapState._map.wgetworld(x * itemSize, y * itemSize);
                    if (floorType == Map.tileType.Exit)
                    {
                        int itemValue = MapLoad.gMapState._map.keyx(x, y) + ((levelIndex / 10) * 10);
                        string itemStars = collectedStars.Substring(itemValue, 1);
                        if (itemStars != " ")
                        {
                            int itemStarVal = 0;
                            // A character that is not a digit parses as 0 and falls to the default
                            // case, so no star tile is made.
                            int.TryParse(itemStars, out itemStarVal);
                            if (itemStarVal > 3)
                            {
                                itemStarVal = 3;
                            }
                            switch (itemStarVal)
                            {
                                case 1:
                                    GameScreen.CreateTile(x, y, Color.white, null, null, "Star1", -0.4f, "Star1");
                                    break;
                                case 2:
                                    GameScreen.CreateTile(x, y, Color.white, null, null, "Star2", -0.4f, "Star2");
                                    break;
                                case 3:
                                    GameScreen.CreateTile(x, y, Color.white, null, null, "Star3", -0.4f, "Star3");
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
}
