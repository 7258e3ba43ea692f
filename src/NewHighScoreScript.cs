/*
 * Reads the entered name and score from UI text fields, inserts them into a ten-entry high-score
 * table kept in PlayerPrefs, then returns to the Menu scene. The table is ordered highest first
 * and shifts lower entries down on insertion.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewHighScoreScript : MonoBehaviour {

    public Text HighScore;
    public Text Name;

	// Use this for initialization
	void Start () {
		HighScore.text = Platformer.MapLoad.gMapState._score.ToString();
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SaveHighScore()
    {
        int score = 0;
        string name;

        if (string.IsNullOrEmpty(Name.text))
            name = "UNK";
        else
        {
            name = Name.text;

            // This exact name also stores MaxLevel as Map.MaxLevel, which MenuScript.GetMaxLevel
            // then reads as the highest unlocked level.
            if (name == "Naw")
            {
                PlayerPrefs.SetInt("MaxLevel", Platformer.Map.MaxLevel);
            }
        }

        // Text that does not parse is scored as 0.
        int.TryParse(HighScore.text, out score);
        AddScore(name, score, 0);
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// Walks slots 0 to 9 carrying one entry. Where the stored score is lower, the two swap and the
    /// old entry is carried on, so the slot-9 entry that gets pushed out is lost. An empty slot
    /// takes the carried entry, and the carried entry becomes 0 with the name "UNK", which fills
    /// the remaining empty slots. For example, stored scores 500 and 300 plus a new 400 give 500,
    /// 400, 300, then zeros. Equal scores do not swap, so older entries stay ahead.
    /// </summary>
    private void AddScore(string name, int score, int difficulty)
    {
        {
            var current = score;
            var currentDifficulty = difficulty;
            var currentname = name;
            
            for (int i = 0; i < 10; i++)
            {
                if (PlayerPrefs.HasKey(i + "HScore"))
                {
                    if (PlayerPrefs.GetInt(i + "HScore") < current)
                    {
                        //swap
                        int tempscore = PlayerPrefs.GetInt(i + "HScore");
                        int tempdiff = PlayerPrefs.GetInt(i + "HScoreDifficulty");
                        string tempname = PlayerPrefs.GetString(i + "HScoreName");

                        PlayerPrefs.SetString(i + "HScoreName", currentname);
                        PlayerPrefs.SetInt(i + "HScoreDifficulty", currentDifficulty);
                        PlayerPrefs.SetInt(i + "HScore", current);

                        current = tempscore;
                        currentDifficulty = tempdiff;
                        currentname = tempname;
                    }
                }
                else
                {
                    PlayerPrefs.SetString(i + "HScoreName", currentname);
                    PlayerPrefs.SetInt(i + "HScore", current);
                    PlayerPrefs.SetInt(i + "HScoreDifficulty", currentDifficulty);
                    current = 0;
                    currentDifficulty = 0;
                    currentname = "UNK";
                }
            }
        }
    }
}
