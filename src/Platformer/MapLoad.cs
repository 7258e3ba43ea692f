/*
 * Loads a level and tracks its per-level state: the entity lists, the map, the elapsed timer and
 * the star, gold, boss and key counters. BuildNew must run first. It clears the entity lists,
 * reads the colour and level data, pairs key tiles with their partners into a LevelKeys grid and
 * hands everything to Map.Load. During play, TimerUpdate advances the clock, the pick-up and shoot
 * methods bump counters, and UpdateStarProgress turns those counters into a 0–3 star rating.
 * UpdateStarProgress also ends the level once its goal or time limit is reached. An elapsed time
 * of 10000 acts as the "level over" mark that every timed action checks against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Platformer
{
    public class MapLoad : MonoBehaviour
    {
        public static MapLoad gLoad;
        public static MapState gMapState;

        public MapLoad()
        {
            // Each constructed instance overwrites the static reference, so the most recently
            // created loader is the one reachable through gLoad.
            gLoad = this;
        }
    }

    public class MapState
    {
        public int _score;
        public int _firef;
        public int _lv;
        public int starCount;
        public int starProgress;
        public int goldCount;
        public int bossCount;
        public int totalbossCount;
        public string currentleveltype;

        public GameScreen _gameScreen;
        public Map _map;
        public Wizard _wizard;
        private LevelLibrary.Level _level;
        private LevelLibrary.LevelColour _levelColour;
        private LevelLibrary.LevelKeys _levelKeys;

        private MapLoad _mapLoader;

        public int _currentlevel = -1;

        /// <summary>
        /// Seconds elapsed in the level, driven by TimerUpdate; 10000 is the cap and is also set
        /// directly to stop further timed actions.
        /// </summary>
        private int _timeValue;
        public float _startTime;

        /// <summary>
        /// Last stage index computed for "T" and "S" levels; comparing against it makes "S" key
        /// drops fire once per stage instead of every frame.
        /// </summary>
        private int _stage;

        public string starCollected = "                                                  ";
        public List<Acid> _acid = new List<Acid>();
        public List<Spider> _spider = new List<Spider>();
        public List<Fire> _fire = new List<Fire>();
        public List<Skull> _skull = new List<Skull>();
        public List<SmallSkull> _smallskull = new List<SmallSkull>();
        public List<SpiderKing> _spiderKing = new List<SpiderKing>();
        public List<Knight> _knight = new List<Knight>();
        public List<SimpleBall> _simpleBall = new List<SimpleBall>();
        public List<Ball> _Ball = new List<Ball>();
        public List<KingSkull> _KingSkull = new List<KingSkull>();
        public List<Boss> _Boss = new List<Boss>();

        public void TimerUpdate()
        {
            // Capping at 10000 keeps the timer on the same value the other methods write when a
            // level ends, so the "< 10000" checks stay false.
            _startTime += Time.deltaTime;

            if (_startTime > 10000)
                _startTime = 10000;
        }

        public void TimerUpdateStart(float timeValue)
        {
            _startTime = timeValue;
            // Resetting the stage makes the first "S" stage change after a restart drop its key
            // again.
            _stage = 0;
        }

        public void UpdateStarProgress(string type, int Target, ref bool booRed)
        {
            booRed = false;
            // Returning here avoids dividing by zero in 3f / Target and in the Target / 4 stage
            // sizes below.
            if (Target == 0) return;


            float a = 3f / Target;
            switch (type)
            {
                case "T":
                    int stage;
                    stage = (int)(_startTime / ((Target) / 4));
                    // The first half of the time limit keeps full stars; the second half is split
                    // into three equal steps. For example, with Target 60 and 40 seconds elapsed:
                    // (40 - 30) / (30 / 3) = 1, so starProgress is 2.
                    if ( _startTime  < (Target /2))
                    {
                        stage = 0;
                    }
                    else
                    {
                        stage = (int)((_startTime - (Target/2)) / ((Target / 2)/3f));
                    }
                    if (stage != _stage)
                    {
                        _stage = stage;
                    }
                    starProgress = 3 - (_stage);
                    break;
                case "X":
                    // Stars collected scaled so that Target stars give 3; for example, Target 6
                    // with 4 stars gives round(2.0) = 2.
                    starProgress = (int)System.Math.Round(starCount * a);
                    break;
                case "G":
                    // Gold ratio rounded to nearest; for example, 7 of 10 gold gives round(2.1) =
                    // 2.
                    float a1 = 3f / _map.totalGold;
                    starProgress = (int)System.Math.Round(goldCount * a1);
                    break;
                case "N":
                    float b1 = 3f / _map.totalGold;
                    starProgress = (int)System.Math.Round(goldCount * b1);
                    break;
                case "S":
                    // Integer division in steps of 17; for example, _lv 40 gives 3 - 10/17 = 3,
                    // and _lv 30 gives 3 - 20/17 = 2.
                    starProgress = 3 - ((50 - _lv) / 17);
                    break;
                case "P":
                    // Equals 3 when starCount is 0 and moves by 3 / totalStars per unit of
                    // starCount; for example, totalStars 10 and starCount -4 give 6 * 0.3 = 1.8,
                    // truncated to 1.
                    starProgress = (int)((_map.totalStars + starCount) * (3f/_map.totalStars));
                    break;
                case "B":
                    // Each boss is worth 200 damage; for example, two bosses and 250 damage give 3
                    // / 400 * 250 = 1.875, truncated to 1.
                    starProgress = (int)(3f / (200f * _map.totalBoss) * bossCount);
                    break;
                default:
                    starProgress = 0;
                    break;
            }

            // Reaching full boss damage ends the level early, and the 10000 mark stops this from
            // triggering again on later calls.
            if (type == "B" && bossCount >= (200 * _map.totalBoss) && _startTime < 10000)
            {
                _wizard.TeleportEnd(new Vector2(0, 16));
                _startTime = 10000;
            }
            if (type == "G" && _startTime < 10000)
            {
                if ((int)System.Math.Round(goldCount * (3f / _map.totalGold)) == 3)
                {
                    _wizard.TeleportEnd(new Vector2(0, 16));
                    _startTime = 10000;
                }
            }
            // Records whether the time-limit teleport happened in this call, so the "S" key drop
            // below is skipped on that frame.
            bool teleported = false;
            if (type == "P" || type == "S" || type == "G" || type == "B")
            {
                // For "G" and "B" this check is skipped when an earlier branch already set the
                // 10000 mark in the same call.
                if (_startTime > Target && _startTime < 10000)
                {
                    _wizard.TeleportEnd(new Vector2(0, 16));
                    _startTime = 10000;
                    teleported = true;
                }
            }


            if (type == "S")
            {
                if (!teleported)
                {
                    int stage;
                    // Splits the limit into quarters using integer division; for example, with
                    // Target 100 the stage becomes 1 at 25 seconds, dropping a key at x 0, and 2
                    // at 50 seconds, at x 16.
                    stage = (int)(_startTime / ((Target) / 4));
                    if (stage != _stage)
                    {
                        _stage = stage;
                        _wizard.PickUpKeyItem(new Vector2((_stage - 1) * 16, 48), Map.tileType.Key1);
                        _wizard.OpenDoor();
                    }
                }

            }
            else if (type == "T" && _startTime > Target && _startTime < 10000)
            {
                _startTime = 10000;
                // For "T" levels, running out of time damages the wizard instead of teleporting.
                _wizard.Hit(10000);
            }
            if (type == "P" || type == "S" || type == "G" || type == "B")
            {
                // Flags the last five seconds before the limit; for example, Target 60 is flagged
                // between 55 and 60 seconds, and no longer once the 10000 mark is set.
                if (_startTime > (Target - 5) && _startTime < 10000)
                {
                    booRed = true;
                }
            }
        }

        public void BuildNew(int levelIndex, Wizard wiz)
        {
            // The fire list is rebuilt as a fixed pool at the end, after Load has received it.
            _acid.Clear();
            _spider.Clear();
            _skull.Clear();
            _simpleBall.Clear();
            _spiderKing.Clear();
            _smallskull.Clear();
            _Ball.Clear();
            _knight.Clear();
            _KingSkull.Clear();
            _Boss.Clear();

            _wizard = wiz;
            _wizard.ResetValues();
            string fileName = String.Format(@"Content/Levels/LEVEL{0}.txt", levelIndex);
            
            _levelColour = new LevelLibrary.LevelColour();
            // Only indexes below 100 read a colour file; other indexes keep a fresh LevelColour
            // that is still converted to an array.
            if (levelIndex < 100)
            {
                string fileNameColour = String.Format(@"Content/Levels/LEVEL{0}C.txt", levelIndex);
                using (Stream fileStream = TitleContainer.OpenStream(fileNameColour))
                {
                    _levelColour.Load(fileStream);
                }
            }
            _levelColour.ConvertToArray();
            _map = new Map();
            _map.LoadContent("Tiles");

            _level = new LevelLibrary.Level();
            // Index 100 loads the custom map from settings instead of a level file.
            if (levelIndex == 100)
            {
                try
                {
                    _level.Load(SettingsScript.CustomMap, 1, _wizard, _gameScreen, _map, _acid, _spider, _fire, _skull, _spiderKing, _smallskull, _Ball, _knight, _KingSkull, _Boss);
                    for (int a = 0; a < (90); a++)
                    {
                        for (int b = 0; b < (90); b++)
                        {
                            // Because && binds tighter than ||, this colours cells whose converted
                            // value is 5 regardless of floor, as well as cells with floor above 1
                            // and converted value 2.
                            if ((_level.GetFloorValue(a, b) > 1) && (_level.GetConvertedValue(a, b) == 2) || _level.GetConvertedValue(a, b) == 5)
                            {
                                _levelColour.SetValue(a, b, Color.cyan);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A failing custom map is logged and building continues with whatever was
                    // loaded, whereas a failing level file below is rethrown.
                    Debug.LogException(exc);
                }
            }
            else
            {
                try
                {
                    using (Stream fileStream = TitleContainer.OpenStream(fileName))
                    {
                        _level.Load(fileStream, 1, _wizard, _gameScreen, _map, _acid, _spider, _fire, _skull, _spiderKing, _smallskull, _Ball, _knight, _KingSkull, _Boss);
                    }
                }
                catch (Exception exc)
                {
                    throw;
                }
            }

            _levelKeys = new LevelLibrary.LevelKeys();
            #region POPULATE KEYS
            int y1 = 0, u1 = 0, e1 = 0, j1 = 0, j2 = 0, j3 = 0, x1 = 0;
            int totalItems = 0;

            // Each key tile has its partner located by matching number; the key's coordinates are
            // written into the partner's cell in layers 0 and 1.
            foreach (var item in _level.listKey)
            {
                switch (item.tile)
                {
                    case "y":
                    case "Y":
                        // Searches from the cursor left by the previous match to the end, then
                        // wraps around from 0 up to the cursor.
                        if (!FindKeyPos("y", "Y", "o", "O", y1, _level.listKey.Count, ref y1, item))
                            FindKeyPos("y", "Y", "o", "O", 0, y1, ref y1, item); //try again, this time from 0
                        break;
                    case "u":
                    case "U":
                        if (!FindKeyPos("u", "U", "p", "P", u1, _level.listKey.Count, ref u1, item))
                            FindKeyPos("u", "U", "p", "P", 0, u1, ref u1, item);
                        break;
                    case "e":
                    case "E":
                        // The partner uses the same letters, so the search starts after the
                        // current item and wraps back to just before it, which keeps an item from
                        // matching itself.
                        if (!FindKeyPos("e", "E", "e", "E", totalItems + 1, _level.listKey.Count, ref e1, item))
                            FindKeyPos("e", "E", "e", "E", 0, totalItems, ref e1, item);
                        break;
                    case "!":
                        if (!FindKeyPos("!", "!", "!", "!", totalItems + 1, _level.listKey.Count, ref x1, item))
                            FindKeyPos("!", "!", "!", "!", 0, totalItems, ref x1, item);
                        break;
                    case "_":
                        FindKeyPos2("_", "_", "[", "{", "]", "}", j1, _level.listKey.Count, item);
                        break;
                    case "^":
                        FindKeyPos2("^", "^", "[", "{", "]", "}", 0, j2, item);
                        break;
                    case "c":
                    case "C":
                        FindKeyPos2("c", "C", @"\", @"\", "/", "/", 0, j3, item);
                        break;
                    case "v":
                    case "V":
                        FindKeyPos2("v", "V", "J", "J", "j", "j", 0, j1, item);
                        break;
                    case "X":
                        // These tiles store only their own number in layer 0 of their own cell.
                        _levelKeys.SetValue(item.x, item.y, 0, item.number);
                        break;
                    case "x":
                        _levelKeys.SetValue(item.x, item.y, 0, item.number);
                        break;
                    case ",":
                        _levelKeys.SetValue(item.x, item.y, 0, item.number);
                        break;
                    default:
                        break;
                }
                // Keeps totalItems equal to the index of the current item in listKey, which the
                // "e" and "!" searches rely on.
                totalItems++;
            }

            #endregion

            _levelKeys.ConvertToArray();
            // Keys must be fully paired and converted before the map reads them.
            _map.Load(_level, _levelKeys, _levelColour);


            _fire.Clear();

            // Pre-creates 21 inactive fire objects, each tagged with its slot index.
            for (int a = 0; a <= 20; a++) // creates 21 positions for fire to store..
            {
                Fire item = new Fire(_gameScreen, new Vector2(0, 0));
                item.wobject_on = 0;
                item.index = a;
                _fire.Add(item);
            }

            System.GC.Collect();
        }


        /// <summary>
        /// Scans indexes [start, end) for a val3/val4 tile with the same number. On a match it
        /// stores the key's position in that tile's cell, moves pos past the match and returns
        /// true; otherwise it returns false without changing pos.
        /// </summary>
        bool FindKeyPos(string val1, string val2, string val3, string val4, int start, int end, ref int pos, LevelLibrary.Level.KeyPos item)
        {
            for (int a = start; a < end; a++) //look for the corresponding part in remaining list
            {
                var item2 = _level.listKey[a];
                if (item2.tile == val3 || item2.tile == val4)
                {
                    //found the other number  
                    if (item2.number == item.number)
                    {
                        _levelKeys.SetValue(item2.x, item2.y, 0, item.x);
                        _levelKeys.SetValue(item2.x, item2.y, 1, item.y);
                        pos = a + 1; // continue searching after this item on the next iteration
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans the whole key list regardless of start and end, so every matching partner is
        /// updated, not just the first.
        /// </summary>
        void FindKeyPos2(string val1, string val2, string val3, string val4, string val5, string val6, int start, int end, LevelLibrary.Level.KeyPos item)
        {
            foreach (var item2 in _level.listKey) //look for the corresponding part in remaining list
            {
                if (item2.tile == val3 || item2.tile == val4 || item2.tile == val5 || item2.tile == val6)
                {
                    //found the other number  
                    if (item2.number == item.number)
                    {
                        var oldX = _levelKeys.GetValue(item2.x, item2.y, 0);
                        var oldY = _levelKeys.GetValue(item2.x, item2.y, 1);
                        _levelKeys.SetValue(item2.x, item2.y, 0, item.x);
                        _levelKeys.SetValue(item2.x, item2.y, 1, item.y);

                        //swap the coords for door and key
                        if (oldX > 0 && oldY > 0)
                        {
                            _levelKeys.SetValue(item.x, item.y, 0, oldX);
                            _levelKeys.SetValue(item.x, item.y, 1, oldY);
                        }
                    }

                }
            }
        }



        public bool OverLap2(object current, int height, Rect rect)
        {
            // Reports no overlap for any input; none of the arguments are read.
            return false;
        }

        public void WizardPickUpGold()
        {
            goldCount++;
        }

        public void WizardPickUpStar()
        {
            starCount++;
            if (currentleveltype == "T")
            {
                // On "T" levels each star takes 10 seconds off the elapsed time, floored at 0,
                // which delays the star-stage countdown.
                _startTime = _startTime - 10;
                if (_startTime < 0)
                    _startTime = 0;
            }
        }

        public void AddPlatform(Map.platformMove newPlat)
        {
            // An identical request for the same tile and height is ignored. Otherwise any pending
            // move for that tile is replaced, so each tile has at most one queued move.
            if (!_map.platformToMove.Any(x => (x.item.x == newPlat.item.x && x.item.y == newPlat.item.y && x.newHeight == newPlat.newHeight)))
            {
                _map.platformToMove.RemoveAll(x => (x.item.x == newPlat.item.x && x.item.y == newPlat.item.y));
                _map.platformToMove.Add(newPlat);
            }
        }
        public void WizardShootBoss(int fireDamage)
        {
            // Accumulated damage is what "B" levels measure against 200 per boss.
            bossCount = bossCount + fireDamage;
        }
        
    }
}
