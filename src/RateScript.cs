using UnityEngine;

public class RateScript : MonoBehaviour
{
    /* Quit Panel that contains a yes* button (close application) and a no* button
     * that closes the quit panel
     */
    public GameObject quitPanel;

    // Initializes the panel to be turned off upon entering the game scene
    void Start()
    {
        if(quitPanel != null)
        {
            quitPanel.SetActive(false);
        }
    }
    void Update()
    {
        
    }

    //Yes button that closes the application (No Thanks Button)
    public void OpenQuitNoThanks()
    {

        PlayerPrefs.SetInt("Rated", 1);
        Application.Quit();
    }

    //Ok button that hides the panel and remembers that the game was rated (Rate Now)
    public void OnClickRate()
    {
        quitPanel.SetActive(false);
        PlayerPrefs.SetInt("Rated", 1);
    }

    //Close the application when you press the Not Now button
    public void OnClickNotNow()
    {
        Application.Quit();
    }
}
