using UnityEngine;
using System.Collections.Generic;

namespace Platformer
{
    public class NewHighScore
    {
        public static int rightInfoSize = 0;

        public List <string> Scores;
        public List <int> ScoreIndexes;
      
        public int SelectedItem = 1;
        public int SelectedItemY = 1;
        public int SelectedLevel = 1;

        public string _name = "UNK";
        public bool needEndtry = true;
        public string kBoardString = string.Empty;
        private int _blink;
        private string tempString = string.Empty;
        private bool iskBoardOpen;
        private TouchScreenKeyboard keyboard;

        public NewHighScore()
        {
            ScoreIndexes = new List<int>();
            Scores = new List<string>();
            for (int i = 0; i < 10; i ++)
            {
                string name = string.Empty;
                int score = 0;
                int difficulty = 0;

                GetScore(i, out name, out score, out difficulty);
                Scores.Add(name + " " + score);
                ScoreIndexes.Add(i);
            }
        }
        public static int StartLocation = 0;
        public void Update()
        {
            #if UNITY_STANDALONE || (UNITY_WEBPLAYER && !UNITY_IPHONE && !UNITY_ANDROID && !UNITY_BLACKBERRY && !UNITY_WINRT && !UNITY_METRO)
            if (Input.GetMouseButtonDown(0))
            {
                int x, y;
                x = (int)Input.mousePosition.x;
                y = Screen.height - (int)Input.mousePosition.y;
                if (x > Screen.width/2) SelectedItem = 2;
                else SelectedItem = 1;
            }
            #endif
            if (needEndtry && !iskBoardOpen)
            {
                keyboard = TouchScreenKeyboard.Open(_name);
                iskBoardOpen = true;
            }
            if (keyboard.done)
            {
                _name = keyboard.text;
                tempString = string.Empty;
                iskBoardOpen = false;
                needEndtry = false;
            }
            else
            {
                _name = keyboard.text;
                needEndtry = false;
            }
            if (_name.Length < 3)
            {
                int start = (int)KeyCode.A, end = (int)KeyCode.Z;
                for (int i = start; i <= end; i++)
                {
                    if (Input.GetKeyUp((KeyCode)i))
                    {
                        _name = _name + ((KeyCode)i).ToString();
                    }
                }
            }
            if (Input.GetKeyUp(KeyCode.Backspace))
            {
                if (_name.Length > 0) _name = _name.Substring (0, _name.Length - 1);
                else _name = string.Empty;
            }
            keyboard.text = _name;
        }

        private void GetScore(int index, out string name, out int score, out int difficulty)
        {
            score = 0;
            difficulty = 0;
            name = "UNK";
            if (PlayerPrefs.HasKey(index.ToString() + "HScore"))
            {
                score = PlayerPrefs.GetInt(index.ToString() + "HScore");
                difficulty = PlayerPrefs.GetInt(index.ToString() + "HScoreDifficulty");
                name = PlayerPrefs.GetString(index.ToString() + "HScoreName");
            }
        }

        public void AddScore(string name, int score, int difficulty)
        {
            int tempScore = score;
            int tempDifficulty = difficulty;
            string tempName = name;

            int tempScoreFromDB;
            int tempDifficultyFromDB;
            string tempNameFromDB;
            for (int i = 0; i < 10; i ++)
            {
                //CheckScore
                if (PlayerPrefs.HasKey(i.ToString() + "HScore"))
                {
                    //if need write
                    if (PlayerPrefs.GetInt(i.ToString() + "HScore") < tempScore)
                    {
                        tempScoreFromDB = PlayerPrefs.GetInt(i.ToString() + "HScore");
                        tempDifficultyFromDB = PlayerPrefs.GetInt(i.ToString() + "HScoreDifficulty");
                        tempNameFromDB = PlayerPrefs.GetString(i.ToString() + "HScoreName");

                        //SetScore
                        PlayerPrefs.SetString(i.ToString() + "HScoreName", tempName);
                        PlayerPrefs.SetInt(i.ToString() + "HScoreDifficulty", tempDifficulty);
                        PlayerPrefs.SetInt(i.ToString() + "HScore", tempScore);

                        tempScore = tempScoreFromDB;
                        tempDifficulty = tempDifficultyFromDB;
                        tempName = tempNameFromDB;
                    }
                }
                else//Empty records in PlayerPrefs
                {
                    PlayerPrefs.SetString(i.ToString() + "HScoreName", tempName);
                    PlayerPrefs.SetInt(i.ToString() + "HScore", tempScore);
                    PlayerPrefs.SetInt(i.ToString() + "HScoreDifficulty", tempDifficulty);
                    tempScore = 0;
                    tempDifficulty = 0;
                    tempName = "UNK";
                }
            }
            Refresh();
        }

        public void Refresh()
        {
            ScoreIndexes = new List<int>();
            Scores = new List<string>();
            for (int i = 0; i < 10; i ++)
            {
                string name = string.Empty;
                int score = 0;
                int difficulty = 0;

                GetScore(i, out name, out score, out difficulty);
                Scores.Add(name + " " + score);
                ScoreIndexes.Add(i);
            }
        }
    }
}
