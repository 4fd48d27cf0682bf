/*
 * Level button whose GameObject name is its 1-based level number, as set by LevelManger. Start
 * fills it from LevelManger's arrays: an unlocked level loses its lock and becomes clickable, the
 * current level gets a marker, and other levels show their earned stars. Play records the chosen
 * level and loads the "Loading" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Levels : MonoBehaviour
{
    public bool Unlock;
    public Button btn;
    public Text LevelNo;
    public GameObject[] Stars;
    public GameObject CurrentLevel;
    public GameObject LockIcon;

    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 1;

        if (LevelManger.ins.zigzag)
        {
            InitializeLevel();
        }

        if (LevelManger.ins.icons)
        {
            InitializeIcons();
        }
    }

    public void InitializeIcons()
    {
        LevelNo.text = "" + name;
        // The name must parse as an integer, and icon[i-1], Stars[i-1] and Levels[i-1] need
        // entries for it.
        int i = int.Parse(name);
        btn.image.sprite = LevelManger.ins.icon[i - 1];

        int starCount = LevelManger.ins.Stars[i - 1];
        Unlock = LevelManger.ins.Levels[i - 1];

        if (Unlock)
        {
            LockIcon.SetActive(false);
            btn.interactable = true;
            LevelNo.gameObject.SetActive(true);
        }

        if (LevelManger.ins.currentLevel == i)
        {
            CurrentLevel.SetActive(true);
        }

        // The current level shows its marker instead of stars. The star count must fit the Stars
        // objects; for example, 3 stars needs Stars[0] to Stars[2].
        if (LevelManger.ins.currentLevel != i)
        {
            for (int j = 0; j < starCount; j++)
            {
                Stars[j].SetActive(true);
            }
        }
    }

    public void Play()
    {
        int i = int.Parse(name);
        // Both keys get the same number. LevelManager reads "CurrentLevel" to choose the level,
        // and LevelManger.LevelCompleted reads "Complete" to unlock the next one.
        PlayerPrefs.SetInt("CurrentLevel", i);
        PlayerPrefs.SetInt("Complete", i);
        SceneManager.LoadScene("Loading");

        if (ConsoliAds.Instance.IsInterstitialAvailable(4) && !SIS.DBManager.isPurchased("no_ads"))
        {
            ConsoliAds.Instance.ShowInterstitial(4);
        }
    }

    /// <summary>
    /// Same as InitializeIcons, but the button keeps its own sprite.
    /// </summary>
    public void InitializeLevel()
    {
        LevelNo.text = "" + name;
        int i = int.Parse(name);

        int starCount = LevelManger.ins.Stars[i - 1];

        Unlock = LevelManger.ins.Levels[i - 1];


        if (Unlock)
        {
            LockIcon.SetActive(false);
            btn.interactable = true;
            LevelNo.gameObject.SetActive(true);
        }

        if (LevelManger.ins.currentLevel == i)
        { 
            CurrentLevel.SetActive(true);
        }

        if (LevelManger.ins.currentLevel != i)
        {
            for (int j = 0; j < starCount; j++)
            {
                Stars[j].SetActive(true);
            }
        }

    }
}
