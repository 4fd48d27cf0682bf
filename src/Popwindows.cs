using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's windows: the timer, the tutorial panel and the fail window.
/// </summary>
public class Popwindows : MonoBehaviour
{
    public static Popwindows instance;

    /// <summary>
    /// Seconds left in the level; LevelManager sets it when the level starts.
    /// </summary>
    public float myTimer;

    public Text txtTimer;
    public GameObject pnlTutorial;
    public GameObject pnlFail;

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down while time is left; running out opens the fail window and stops time.
        if (myTimer > 0)
        {
            myTimer -= Time.deltaTime;
            if (myTimer <= 0)
            {
                myTimer = 0;
                pnlFail.SetActive(true);
                Time.timeScale = 0;
            }
        }
        txtTimer.text = ((int)myTimer).ToString();
    }

    public void TutorialOff()
    {
        pnlTutorial.SetActive(false);
    }
}
