/*
 * Drives the menu, settings and level-select scenes. Start sets the music from Settings, picks a
 * starting level and panel from the saved MaxLevel, and shows only that panel. Update turns
 * horizontal swipes into the same next and previous panel moves as the buttons, and handles the
 * Escape key. Click handlers write the chosen level into MapLoad.gMapState and PlatformerGame
 * before loading the game, or they switch scenes. Settings handlers only change fields here until
 * SaveSettings writes them to PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using Platformer;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuScript : MonoBehaviour {
	private Vector2 startPos;
	
	//swipe variables
	public float minSwipeDistY = 100;
	public float minSwipeDistX = 100;
	
	/// <summary>
	/// Always holds "Level" followed by a number. OnClickStart strips the first five characters to
	/// get the level index, so the prefix must stay exactly this.
	/// </summary>
	private string _selectedLevel = "Level0";

    public static int _score;
    public static int _firef;
    public static int _lv;

    /// <summary>
    /// These settings live only in this instance until SaveSettings copies them to PlayerPrefs, so
    /// leaving the scene any other way drops the changes.
    /// </summary>
    private int Gfx = 0;
    private int Zoom = 0;
    private bool MusicOn = false;
    private bool Soundfx = false;

    /// <summary>
    /// Index into levelpanels of the one panel shown. SetNextPrev keeps the buttons in range so
    /// that OnClickNext and OnClickPrev never index past 0..3.
    /// </summary>
    int selectedPanel = 0;
    public GameObject quitPanel;  // set this in inspector to the previously disabled UI element

    public List<GameObject> levelpanels;
    public Button prevButton;
    public Button nextButton;

    private int _selectedLevelIndex;
    /// <summary>
    /// Set while Escape is held, so holding the key acts only once per press.
    /// </summary>
    private bool _escapePressed;

	// Use this for initialization
	void Start () {
		
        Gfx = Settings.Gfx;
        Zoom = Settings.Zoom;
        MusicOn = Settings.MusicOn;
        Soundfx = Settings.Soundfx;

        if (Settings.MusicOn)
        {
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(MediaPlayer.LoadSong("Sounds/Music"));
        }
        else
        {
            MediaPlayer.IsRepeating = false;
            MediaPlayer.Stop();
        }

        resetButtons();

        int maxLevel = GetMaxLevel();
        int testlevel = 0;
        if (maxLevel < 10) { MapLoad.gMapState._currentlevel = 0; testlevel = 1; }
        else if (maxLevel < 20) { MapLoad.gMapState._currentlevel = 10; testlevel = 2; }
        else if (maxLevel < 30) { MapLoad.gMapState._currentlevel = 20; testlevel = 3; }
        else if (maxLevel < 40) { MapLoad.gMapState._currentlevel = 30; testlevel = 4; }
        else if (maxLevel < 50) { MapLoad.gMapState._currentlevel = 40; testlevel = 5; }
        else if (maxLevel < 60) { MapLoad.gMapState._currentlevel = 50; testlevel = 6; }
        
        MapLoad.gMapState._currentlevel = testlevel;
        SetLevel (testlevel);
        // Five level buttons per panel. For example, testlevel 3 gives (3-1)/5 = 0, the first
        // panel, and testlevel 6 gives panel 1. C# division truncates toward zero, so testlevel 0
        // also gives panel 0.
        selectedPanel = (testlevel-1) / 5;

        SetNextPrev();

        for (int i = 0; i < levelpanels.Count; i++)
        {
            if (selectedPanel != i) levelpanels[i].SetActive(false);
            else levelpanels[i].SetActive(true);
        }
	}

    private void SetNextPrev()
    {
        // Navigation is capped at panels 0 to 3 whatever levelpanels.Count is. The swipe code
        // checks these same interactable flags before it moves.
        if (selectedPanel < 1) prevButton.interactable = false; else prevButton.interactable = true;
        if (selectedPanel >= 3) nextButton.interactable = false; else nextButton.interactable = true;
    }

    /// <summary>
    /// Activates the object, then raises its CanvasGroup alpha by speed per second, clamped at 1.
    /// At speed 2 this takes about half a second.
    /// </summary>
    IEnumerator fadeIn(GameObject obj, float speed)
    {
        obj.SetActive(true);

        CanvasGroup cv;
        cv = obj.GetComponent<CanvasGroup>();

        while (cv.alpha < 1)
        {
            float increment = speed * Time.deltaTime;

            if (cv.alpha + increment > 1) cv.alpha = 1;
            else cv.alpha += speed * Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Mirrors fadeIn but lowers alpha to 0, and only then deactivates the object so that it stays
    /// visible while it fades.
    /// </summary>
    IEnumerator fadeOut(GameObject obj, float speed)
    {
        CanvasGroup cv;
        cv = obj.GetComponent<CanvasGroup>();

        while (cv.alpha > 0)
        {
            float increment = speed * Time.deltaTime;

            if (cv.alpha - increment < 0) cv.alpha = 0;
            else cv.alpha -= speed * Time.deltaTime;
            yield return null;
        }

        obj.SetActive(false);
        
    }

    public void AlphaOn(GameObject obj) 
    {
        CanvasGroup cv;
        
        cv = obj.GetComponent<CanvasGroup>();
        cv.alpha = 1;
    }
    public void AlphaOff(GameObject obj) 
    {
        CanvasGroup cv;
        cv = obj.GetComponent<CanvasGroup>();
        cv.alpha = 0;
    }

    public void OnClickNext()
    {
        levelpanels[selectedPanel].SetActive(true);
        CanvasGroup c = levelpanels[selectedPanel].GetComponent<CanvasGroup>();
        c.alpha = 1;

        levelpanels[selectedPanel + 1].SetActive(false);
        c = levelpanels[selectedPanel + 1].GetComponent<CanvasGroup>();
        c.alpha = 0;

        // The second SetAsLastSibling wins, so the incoming panel ends up drawn above the outgoing
        // one.
        levelpanels[selectedPanel].transform.SetAsLastSibling();
        levelpanels[selectedPanel + 1].transform.SetAsLastSibling();

        StartCoroutine(fadeIn(levelpanels[selectedPanel+1], 2f));
        selectedPanel++;

        StartCoroutine(fadeOut(levelpanels[selectedPanel - 1], 2f));
        levelpanels[selectedPanel-1].SetActive(false);
        c = levelpanels[selectedPanel - 1].GetComponent<CanvasGroup>();
        c.alpha = 0;

        SetNextPrev();
    }

    public void OnClickPrev()
    {
        levelpanels[selectedPanel].SetActive(true);
        CanvasGroup c = levelpanels[selectedPanel].GetComponent<CanvasGroup>();
        c.alpha = 1;

        levelpanels[selectedPanel - 1].SetActive(false);
        c = levelpanels[selectedPanel - 1].GetComponent<CanvasGroup>();
        c.alpha = 0;

        levelpanels[selectedPanel].transform.SetAsLastSibling();
        levelpanels[selectedPanel - 1].transform.SetAsLastSibling();

        StartCoroutine(fadeIn(levelpanels[selectedPanel - 1], 2f));
        selectedPanel--;

        StartCoroutine(fadeOut(levelpanels[selectedPanel + 1], 2f));
        levelpanels[selectedPanel + 1].SetActive(false);
        c = levelpanels[selectedPanel+1].GetComponent<CanvasGroup>();
        c.alpha = 0;

        SetNextPrev();
    }

    /// <summary>
    /// Reads the highest unlocked level from PlayerPrefs. It defaults to 1 when the key is missing
    /// and clamps the value to 1..Map.MaxLevel.
    /// </summary>
    public int GetMaxLevel()
    {
        int maxLevel = 1;

        if (PlayerPrefs.HasKey("MaxLevel"))
        {
            maxLevel = PlayerPrefs.GetInt("MaxLevel");
        }

        if (maxLevel < 0) maxLevel = 1;

        if (maxLevel < 1) maxLevel = 1;
        else if (maxLevel > Map.MaxLevel) maxLevel = Map.MaxLevel;

        return maxLevel;
    }

    void Awake()
    {
    }

	// Update is called once per frame
	void Update () {
		if (Input.touchCount > 0) {
			// Only the first touch is tracked. Its start position is stored on Began and compared
			// on Ended.
			Touch touch = Input.touches[0];
			switch (touch.phase) {
			case TouchPhase.Began:
				startPos = touch.position;
				break;
			case TouchPhase.Ended:
				// Only horizontal travel counts. For example, a start at x 100 and an end at x 250
				// gives 150, which beats the default minimum of 100 and is a right swipe.
				float swipeDistHorizontal = (new Vector3(touch.position.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;
				if (swipeDistHorizontal > minSwipeDistX) {
					float swipeValue = Mathf.Sign(touch.position.x - startPos.x);
					
					if (swipeValue > 0)
                    {//right swipe
                        if (nextButton.IsInteractable()) OnClickNext();
                    }
					else if (swipeValue < 0 && prevButton.IsInteractable())//left swipe
                        OnClickPrev();
				}
					
				break;
			}
		}

        if (Input.GetKey(KeyCode.Escape))
        {
            if (!_escapePressed)
            {
                _escapePressed = true;
                // In the Menu scene, when a rating prompt is due, the first press opens quitPanel
                // and a second press while it is open quits. Elsewhere, Escape returns to the Menu
                // scene.
                if (Application.loadedLevelName == "Menu")
                {
                    // ShowRating also increments the stored play counter while it is below 10, so
                    // each Escape press here counts toward the prompt.
                    if (ShowRating()) {
                        if (quitPanel != null) {
                            if (quitPanel.activeSelf) {
                                Application.Quit();
                            } else {
                                quitPanel.SetActive(true);
                            }
                        }
                        else
                        {
                            Application.Quit();
                        }

                        }
                    else
                        Application.Quit();
                }
                else
                    Application.LoadLevel("Menu");
            }


        } else
        {
            _escapePressed = false;
        }
	}

	public void OnClickStart(){
        if (MapLoad.gMapState != null)
        {
            MapLoad.gMapState._lv = 50;
            MapLoad.gMapState._score = 0;

            // For example, "Level20" gives 20. If parsing fails, TryParse writes 0 into
            // _currentlevel.
            int.TryParse(_selectedLevel.Substring(5), out MapLoad.gMapState._currentlevel);
            PlatformerGame.levelIndex = MapLoad.gMapState._currentlevel;

            MapLoad.gMapState._firef = 1;
        }
        
		// The scene loads even when gMapState is null; in that case no level state has been set.
		XNATest.game.LoadLevel ("Inside");
    }

    public void OnClickStartTutorial() {
        if (MapLoad.gMapState != null)
        {
            MapLoad.gMapState._lv = 50;
            MapLoad.gMapState._score = 0;

            // The tutorial uses the fixed level index 99 in place of a level from _selectedLevel.
            MapLoad.gMapState._currentlevel = 99;
            PlatformerGame.levelIndex = MapLoad.gMapState._currentlevel;

            MapLoad.gMapState._firef = 1;
        }

        XNATest.game.LoadLevel ("Inside");
    }

    public void OnClickSettings()
    {
        Application.LoadLevel("Settings");
    }

    public void OnClickSaveSettings()
    {
        SaveSettings();
        Application.LoadLevel("Menu");
    }

    public void OnClickMainMenu()
    {
        Application.LoadLevel("Menu");
    }

    public void OnClickLevel(int level)
    {
        SetLevel(level);
    }

    /// <summary>
    /// Maps a button number to a level index in steps of ten. Button 1 gives "Level0" and button 3
    /// gives "Level20". It then recolours every button black and only this one blue.
    /// </summary>
    private void SetLevel(int level)
    {
        _selectedLevel = "Level" + ((level - 1) * 10).ToString();
        resetButtons();
        SetButton("ButtonLevel" + level, Color.blue);
        _selectedLevelIndex = level;
    }

    private void SetButton(string name, Color col)
    {
        // GameObject.Find returns only active objects, so buttons on hidden panels are skipped
        // without any error.
        GameObject b = GameObject.Find(name);

        if (b != null)
        {
            Text t = b.GetComponentInChildren<Text>();
            t.color = col;
        }
    }

    private void resetButtons()
    {
        for (int i = 1; i <= Map.MaxLevel; i++)
        {
            SetButton("ButtonLevel" + i, Color.black);
        }
    }

    public void OnClickHtml()
    {
        Application.OpenURL("http://author-site.example/");
    }

    /// <summary>
    /// Settings are saved first, so the current toggles persist before the scene changes.
    /// </summary>
    public void OnClickHighScore()
    {
        SaveSettings();
        Application.LoadLevel("HighScore");
    }

    public void OnClickCredits()
    {
        Application.LoadLevel("Credits");
    }

    public void OnClickGfx(int selected)
    {
        Gfx = selected;
    }

    public void OnZoom(float Value)
    {
        // The cast truncates the slider value, so 2.7 gives 2.
        Zoom = (int)Value;
    }

    public void OnJoy(int Value)
    {
    }
    public void OnMusic(bool Value)
    {
        if (MusicOn == Value)
            return;
        MusicOn = Value;
    }

    public void OnSfx(bool Value)
    {
        Soundfx = Value;
    }

    public void OnClickExit()
    {
        if (ShowRating())
        {
            if (quitPanel != null)
            {
                quitPanel.SetActive(true);  // causes quit panel to appear
            }
        }
        else
            Application.Quit();
    }

    public void SaveSettings()
    {
        // Booleans are stored as 0 or 1. Convert.ToInt16 throws an OverflowException if Zoom or
        // Gfx is outside the short range.
        PlayerPrefs.SetInt("JoyEnabled", Convert.ToInt16(VirtualJoystickRegion.VJEnabled));
        PlayerPrefs.SetInt("VJRight", Convert.ToInt16(VirtualJoystickRegion.VJRight));
        PlayerPrefs.SetInt("VJFollow", Convert.ToInt16(VirtualJoystickRegion.VJFollow));
        PlayerPrefs.SetInt("VJDual", Convert.ToInt16(VirtualJoystickRegion.VJDual));
        PlayerPrefs.SetInt("MusicOn", Convert.ToInt16(MusicOn));
        PlayerPrefs.SetInt("Soundfx", Convert.ToInt16(Soundfx));
        PlayerPrefs.SetInt("Zoom", Convert.ToInt16(Zoom));
        PlayerPrefs.SetInt("GfxNew", Convert.ToInt16(Gfx));
        // A new Settings loads the saved values back and applies them.
        new Settings();
    }

    /// <summary>
    /// The first ten calls only increment "Played" and return false. After that, each call returns
    /// true unless "Rated" is 1, and the counter stops changing.
    /// </summary>
    private bool ShowRating()
    {
        int rated = 0, played = 0;

        if (PlayerPrefs.HasKey("Played"))
        {
            played = PlayerPrefs.GetInt("Played");
        }

        if (played < 10)
        {
            //play a bit till you rate
            played++;
            PlayerPrefs.SetInt("Played", played);
            return false;
        }
        else
        {
            if (PlayerPrefs.HasKey("Rated"))
            {
                rated = PlayerPrefs.GetInt("Rated");
            }

            return rated != 1;
        }
    }
}
