/*
 * Loads ten saved high-score slots from PlayerPrefs into display strings, checks whether a score
 * would qualify, and resets the slots. The constructor and Refresh both rebuild the lists through
 * GetScore, and ResetHighScore writes zeroed slots and then calls Refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Platformer
{
	public class HighScore {

        /// <summary>
        /// One "name score" string per slot, in slot order 0 to 9. ScoreIndexes holds the matching
        /// slot numbers.
        /// </summary>
        public List<string> Scores;
        public List<int> ScoreIndexes;
        private int _blink;

        public int SelectedItem = 1;
        public int SelectedItemY = 1;
        public int SelectedLevel = 1;


        public HighScore()
        {
            ScoreIndexes = new List<int>();
            Scores = new List<string>();
            for (var i = 0; i < 10; i++)
            {
                var name = string.Empty;
                var score = 0;
                var difficulty = 0;
                GetScore(i, out name, out score, out difficulty);
                Scores.Add(name + " " + score);
                ScoreIndexes.Add(i);
            }
        }

        public void Draw()
        {
            
        }

        /// <summary>
        /// Keys start with the slot number, so slot 3 reads "3HScore", "3HScoreDifficulty" and
        /// "3HScoreName". Only the score key decides whether a slot exists, and a missing slot
        /// reads as "UNK" with zeros.
        /// </summary>
        private void GetScore(int index, out string name, out int score, out int difficulty)
        {
            score = 0;
            difficulty = 0;
            name = "UNK";
            if (PlayerPrefs.HasKey(index + "HScore"))
            {
                score = PlayerPrefs.GetInt(index + "HScore");
                difficulty = PlayerPrefs.GetInt(index + "HScoreDifficulty");
                name = PlayerPrefs.GetString(index + "HScoreName");
            }
        }

        /// <summary>
        /// A score qualifies if it beats any stored score or if any slot has no score key. For
        /// example, 500 against slots 900 and 400 returns true at slot 1.
        /// </summary>
        public bool IsNewHighScore(int score, int difficulty)
        {
            // A score of zero or less never qualifies, even when slots are empty.
            if (score <= 0)
                return false;
            for (var i = 0; i < 10; i++)
            {
                if (PlayerPrefs.HasKey(i + "HScore"))
                {
                    if (PlayerPrefs.GetInt(i + "HScore") < score)
                    {
                        
                            return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        
        public void ResetHighScore()
        {
            // Writing all three keys makes every slot exist with score 0, so afterwards any
            // positive score qualifies.
            for (var i = 0; i < 10; i++)
            {
                PlayerPrefs.SetString(i + "HScoreName", "UNK");
                PlayerPrefs.SetInt(i + "HScore", 0);
                PlayerPrefs.SetInt(i + "HScoreDifficulty", 0);
            }
            Refresh();
        }

        public void Refresh()
        {
            // New lists replace the old ones, so references taken earlier keep the stale entries.
            ScoreIndexes = new List<int>();
            Scores = new List<string>();
            for (var i = 0; i < 10; i++)
            {
                var name = string.Empty;
                var score = 0;
                var difficulty = 0;
                GetScore(i, out name, out score, out difficulty);
                Scores.Add(name + " " + score);
                ScoreIndexes.Add(i);
            }
        }
    }
}
