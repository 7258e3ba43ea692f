/*
 * Links a quit and pause panel to PlatformerGame's game mode. Opening the panel sets Paused, "No"
 * resumes Playing, and "Yes" switches to DeadMenu. Update reopens the panel whenever the mode is
 * Paused, and backgrounding the app opens it as well.
 */
using UnityEngine;
using Platformer;

public class QuitScript : MonoBehaviour {

    public GameObject quitPanel;

	void Start() {

        if (quitPanel != null)
        {
            // Publishes the panel through PlatformerGame.QuitPanel and hides it until it is
            // needed.
            PlatformerGame.QuitPanel = quitPanel;
            quitPanel.SetActive(false);  // hides quit panel to begin
        }
    }

    void Update() {
        // Keeps the panel visible for as long as the mode stays Paused, even when something else
        // set that mode.
        if (PlatformerGame._gameMode == PlatformerGame.GameMode.Paused && !quitPanel.activeSelf) {
            quitPanel.SetActive(true);
        }
    }

    public void OpenQuitPanel()
    {
        quitPanel.SetActive(true);  // causes quit panel to appear
        PlatformerGame._gameMode = PlatformerGame.GameMode.Paused;
    }

    public void FireButtonPress() {
        VirtualJoystickRegion.Fire = true;
    }

    public void OnClickNo()
    {
        quitPanel.SetActive(false);
        PlatformerGame._gameMode = PlatformerGame.GameMode.Playing;
        // A hub's exit 0 switched the player off: he goes back to his start and on again.
        Wizard wizard = MapLoad.gMapState._wizard;
        if (!wizard._go.activeSelf)
        {
            wizard.mapPosition = wizard.StartMapPosition;
            wizard.Draw();
            wizard._go.SetActive(true);
        }
    }

    public void OnClickYes()
    {
        quitPanel.SetActive(false);
        // Sets _Counter and DeadMenu before calling HandleInput, so the game handles the exit in
        // that state.
        PlatformerGame._Counter = 200;
        PlatformerGame._gameMode = PlatformerGame.GameMode.DeadMenu;
        XNATest.game.HandleInput();
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background, which shows the panel and
    /// pauses the game.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            OpenQuitPanel();
        }
    }
}
