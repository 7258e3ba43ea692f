/*
 * The HighScore scene's script: shows the ten saved "name score" rows of the high-score table,
 * best first, and resets the table to ten "UNK 0" rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighScoreScript : MonoBehaviour {

    public List<Text> Rows;

    private Platformer.HighScore _highScore;

	// Use this for initialization
	void Start () {
        _highScore = new Platformer.HighScore();
        ShowScores();
	}

    public void OnClickReset()
    {
        _highScore.ResetHighScore();
        ShowScores();
    }

    private void ShowScores()
    {
        for (int i = 0; i < Rows.Count; i++)
        {
            Rows[i].text = _highScore.Scores[i];
        }
    }
}
