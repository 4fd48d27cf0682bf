/*
 * Serializable container that LevelManger converts to and from JSON with JsonUtility. It holds
 * per-level stars, a high score, per-level unlock flags and a first-run flag. The setters store
 * the array references they are given rather than copies.
 */
using UnityEngine;

[System.Serializable]
class LevelData
{
    /// <summary>
    /// SerializeField lets JsonUtility include these private fields.
    /// </summary>
    [SerializeField]
    int[] Stars;
    [SerializeField]
    int highScore;
    [SerializeField]
    bool[] Levels;
    [SerializeField]
    bool IsGameStartedFirstTime;

    public void setStars(int[] star)
    {
        Stars = star;
    }

    public int[] getStars()
    {
        return Stars;
    }

    public void setHighScore(int highscore)
    {
        highScore = highscore;
    }

    public int getHighScore()
    {
        return highScore;
    }

    public void setLevels(bool[] levels)
    {
        this.Levels = levels;
    }

    public bool[] getLevels()
    {
        return Levels;
    }

    public void setIsGameStartedFirstTime(bool isGameStartedFirstTime)
    {
        this.IsGameStartedFirstTime = isGameStartedFirstTime;
    }

    public bool getIsGameStartedFirstTime()
    {
        return IsGameStartedFirstTime;
    }
}
