/*
 * Persistent singleton that owns level progress: per-level stars, unlock flags, the high score and
 * the furthest unlocked level. Awake loads the JSON save from persistentDataPath, or builds a
 * fresh one with only level 1 open. In zigzag mode it also spawns the level icons that Levels
 * components read. LevelCompleted and Completed unlock the next level, store stars and save, while
 * Reset wipes progress. Save copies the public fields into the LevelData before writing, so those
 * fields are what gets stored.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using System.Text;

public class LevelManger : MonoBehaviour
{
    public static LevelManger ins;
    /// <summary>
    /// Last loaded or newly built save object; it is null until Load succeeds or a fresh one is
    /// created.
    /// </summary>
    LevelData data;

    public int TotalLevels;
    public Transform parentFirst;
    public Transform parentSecond;
    public GameObject IconPrefab;

    [HideInInspector]
    public int[] Stars;
    [HideInInspector]
    public int highScore;
    [HideInInspector]
    public bool[] Levels;
    [HideInInspector]
    public bool IsGameStartedFirstTime;
    [HideInInspector]
    public int currentLevel;
    [HideInInspector]
    public int currentHighScore;
    private int _levelComplete;

    public bool zigzag;
    public bool icons;
    public Sprite[] icon;

    public string fileName;
    public Vector3 iconSize;

    private void Awake()
    {
        MakeSingleton();

        if(zigzag)
        {
            InitializeLevel();
        }
        
        InitializVariables();
    }

    private void MakeSingleton()
    {
        // A second instance destroys its own GameObject, so the first instance and its progress
        // persist across scene loads.
        if (ins != null)
            Destroy(gameObject);
        else
        {
            ins = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
    }

    public void InitializeLevel()
    {
        // Odd numbers go under parentFirst and even numbers under parentSecond, so levels 1, 3 and
        // 5 form one row and 2 and 4 the other. Each icon is named by its 1-based number, which
        // Levels parses.
        for (int i = 1; i <=TotalLevels;i++)
        {
            if(i%2==0)
            {
                GameObject levelIcon = Instantiate(IconPrefab) as GameObject;
                levelIcon.transform.SetParent(parentSecond);
                levelIcon.transform.localScale = iconSize;
                levelIcon.name = "" + i;
            }
            else
            {
                GameObject levelIcon = Instantiate(IconPrefab) as GameObject;
                levelIcon.transform.SetParent(parentFirst);
                levelIcon.transform.localScale = iconSize;
                levelIcon.name = "" + i;
            }
        }
    }


    /// <summary>
    /// Places every icon under parentFirst at unit scale, named by number as in InitializeLevel.
    /// </summary>
    public void InitializeIcon()
    {
        for (int i = 1; i <= TotalLevels; i++)
        {
                GameObject levelIcon = Instantiate(IconPrefab) as GameObject;
                levelIcon.transform.SetParent(parentFirst);
                levelIcon.transform.localScale = new Vector3(1f, 1f, 1f);
                levelIcon.name = "" + i;
        }
    }

    public void InitializVariables()
    {
        // When the file is missing or unreadable, Load leaves data as it was, null on a first run,
        // and that case is treated as a first run.
        Load();
        if(data!= null)
        {
            IsGameStartedFirstTime = data.getIsGameStartedFirstTime();
        }
        else
        {
            IsGameStartedFirstTime = true;
        }

        if (IsGameStartedFirstTime)
        {
            Stars = new int[TotalLevels];

            for (int j = 1; j < Levels.Length; j++)
            {
                Stars[j] = 0;
            }

            highScore = 0;

            IsGameStartedFirstTime = false;
            // Fresh progress has level 1 unlocked and every other level locked.
            Levels = new bool[TotalLevels];

            Levels[0] = true;

            for (int i = 1; i < Levels.Length; i++)
            {
                Levels[i] = false;
            }
            data = new LevelData();
            data.setStars(Stars);
            data.setHighScore(highScore);
            data.setLevels(Levels);
            data.setIsGameStartedFirstTime(IsGameStartedFirstTime);
            // Writes the new state and reads it back, so data then holds the deserialized copy.
            Save();
            Load();
        }
        else
        {
            // Later runs adopt the saved arrays, whose lengths come from the file rather than
            // TotalLevels.
            Stars = data.getStars();
            highScore = data.getHighScore();
            Levels = data.getLevels();
            IsGameStartedFirstTime = data.getIsGameStartedFirstTime();
        }

        // currentLevel ends as one plus the highest unlocked index. For example, Levels = {true,
        // true, false} gives 2.
        for (int i = 0; i < Levels.Length; i++)
        {
            if (Levels[i] == true)
            {
                currentLevel = i;
                currentLevel += 1;
            }
        }
    }

    public void Save()
    {
        FileStream file = null;
        try
        {
            // File.Create truncates any existing save. The path joins persistentDataPath and
            // fileName directly, so fileName supplies any separator.
            file = File.Create(Application.persistentDataPath + fileName);

            // When data is null, the file is still created but left empty.
            if (data != null)
            {
                data.setStars(Stars);
                data.setHighScore(highScore);
                data.setLevels(Levels);
                data.setIsGameStartedFirstTime(IsGameStartedFirstTime);
                // Copying the public fields first means the current Stars and Levels are what gets
                // written.
                byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));
                file.Write(bytes, 0, bytes.Length);
            }
        }
        catch (Exception ex)
        {

        }
        finally
        {
            if (file != null)
                file.Close();
        }
    }

    public void Load()
    {
        FileStream file = null;
        try
        {
            // A missing file throws here, and the empty catch leaves data untouched.
            file = File.Open(Application.persistentDataPath + fileName, FileMode.Open);

            StreamReader reader = new StreamReader(file);
            data = JsonUtility.FromJson<LevelData>(reader.ReadToEnd());
        }
        catch (Exception ex)
        {

        }
        finally
        {
            if (file != null)
                file.Close();
        }
    }


    public void MainMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Rebuilds the first-run state (level 1 open, no stars, zero high score), saves it and reloads
    /// the active scene. IsGameStartedFirstTime is saved as true, so the next InitializVariables
    /// run rebuilds the state once more.
    /// </summary>
    public void Reset()
    {
        Stars = new int[TotalLevels];

        for (int j = 0; j < TotalLevels; j++)
        {
            Stars[j] =0;
        }

        highScore = 0;
        IsGameStartedFirstTime = true;
        Levels = new bool[TotalLevels];

        Levels[0] = true;
        for (int i = 1; i < Levels.Length; i++)
        {
            Levels[i] = false;
        }

        data = new LevelData();
        data.setStars(Stars);
        data.setHighScore(highScore);
        data.setLevels(Levels);
        data.setIsGameStartedFirstTime(IsGameStartedFirstTime);

        for (int i = 0; i < Levels.Length; i++)
        {
            if (Levels[i] == true)
            {
                currentLevel = i;
                currentLevel += 1;
            }
        }

        Save();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// "Complete" holds the 1-based number of the level just played. Finishing level 3 sets
    /// Levels[3], unlocking level 4, and stores its stars in Stars[2]. Level 4 becomes currentLevel
    /// unless a further level was open already.
    /// </summary>
    public void LevelCompleted(int star)
    {
        int CompleteLevel = PlayerPrefs.GetInt("Complete");
        // A value equal to or above TotalLevels unlocks nothing, stores no stars and skips saving,
        // but the scene reloads either way.
        if (CompleteLevel < TotalLevels)
        {
            Levels[CompleteLevel] = true;
            currentLevel = Math.Max(currentLevel, CompleteLevel + 1);
            Stars[CompleteLevel - 1] = star;
            Save();
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Uses the furthest unlocked level instead of the one played. At 2, Levels[2] unlocks level 3
    /// and the stars go to Stars[1]; currentLevel then becomes 3.
    /// </summary>
    public void Completed(int star)
    {
        // At the last level nothing changes and nothing is saved.
        if (currentLevel < TotalLevels)
        {
            Levels[currentLevel] = true;
            Stars[currentLevel - 1] = star;
            currentLevel++;
            Save();
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
