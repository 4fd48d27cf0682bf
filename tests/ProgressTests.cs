/*
 * Tests for saved level progress and the level-select and loading scenes. Each one seeds or reads
 * levels.json through Play's Save and Saved helpers, drives the game with commands, and checks the
 * stored stars and open levels, the level picked as current, and the scene flow. Restart stands
 * for a new launch that keeps the saved file.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : Play
{
    [Fact]
    public void FirstStartSavesLevelOneOpenAndALaterStartReadsTheSave()
    {
        // With no save file, the first Play writes a file with only level 1 open and picks level
        // 1.
        Run("click Play");
        Assert.Contains("\"Levels\":[true,false,false,false,false,false]", Saved);
        Assert.Equal(1, LevelManger.ins.currentLevel);
        Save("[true,true,true,false,false,false]");
        Restart();
        Run("click Play");
        // With three levels open, the pick is level 3, the last open one.
        Assert.Equal(3, LevelManger.ins.currentLevel);
    }

    [Fact]
    public void CompletingOpensTheNextLevelStoresTheStarsSavesAndReloads()
    {
        Run("click Play", "1 Play", "wait 3", "LevelManger LevelCompleted 3");
        // After completion reloads the level, the timer is back at level 1's start value of 59.
        Assert.Equal("59", Text("Timer"));
        // Three stars go into slot 0 and level 2 opens.
        Assert.Contains("{\"Stars\":[3,0,0,0,0,0],\"highScore\":0,\"Levels\":[true,true,false,false,false,false]", Saved);
        Run("LevelManger MainMenu", "click Play");
        // Level 2 now carries the current marker and level 1 lights Stars[2].
        Assert.True(Find("2").GetComponent<Levels>().CurrentLevel.activeSelf && Find("1").GetComponent<Levels>().Stars[2].activeSelf);
        Restart();
        // Starting from level 2, the last open one, completing with 2 and then 1 star fills slots
        // 1 and 2 and opens levels 3 and 4.
        Run("click Play", "LevelManger Completed 2", "LevelManger Completed 1");
        Assert.Contains("{\"Stars\":[3,2,1,0,0,0],\"highScore\":0,\"Levels\":[true,true,true,true,false,false]", Saved);
    }

    [Fact]
    public void ReplayingALevelWithAllLevelsOpenStoresItsStars()
    {
        Save("[true,true,true,true,true,true]");
        Run("click Play", "1 Play", "LevelManger LevelCompleted 3");
        // With all six levels already open, replaying stores the stars and leaves Levels
        // unchanged.
        Assert.Contains("{\"Stars\":[3,0,0,0,0,0],\"highScore\":0,\"Levels\":[true,true,true,true,true,true]", Saved);
    }

    [Fact]
    public void ResetSavesTheFirstStartStateThatTheNextStartRebuilds()
    {
        Save("[true,true,true,false,false,false]", "[3,2,0,0,0,0]");
        // Reset is issued from the City scene and leaves the game there at level 1.
        Run("click Play", "1 Play", "wait 1", "LevelManger Reset");
        Assert.Equal("City", Scene);
        Assert.Equal(1, LevelManger.ins.currentLevel);
        Assert.Contains("{\"Stars\":[0,0,0,0,0,0],\"highScore\":0,\"Levels\":[true,false,false,false,false,false],\"IsGameStartedFirstTime\":true}", Saved);
        Restart();
        Run("click Play");
        // The next start's Play turns the first-start flag written by Reset back to false.
        Assert.Contains("\"IsGameStartedFirstTime\":false", Saved);
        Run("LevelManger MainMenu");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void LevelSelectShowsOddAndEvenRowsWithLocksStarsAndTheCurrentMarker()
    {
        Save("[true,true,false,false,false,false]", "[2,0,0,0,0,0]");
        Run("click Play");
        // Odd-numbered icons go in Row1 and even ones in Row2.
        Assert.Equal(new[] { "1", "3", "5" }, Row("Row1"));
        Assert.Equal(new[] { "2", "4", "6" }, Row("Row2"));
        Levels first = Find("1").GetComponent<Levels>(), second = Find("2").GetComponent<Levels>(), third = Find("3").GetComponent<Levels>();
        // Two stars light Stars[1] but not Stars[2].
        Assert.True(first.Stars[1].activeSelf && !first.Stars[2].activeSelf && !first.CurrentLevel.activeSelf);
        // Level 2, the last open level, shows the current marker, can be clicked and has no stars.
        Assert.True(second.CurrentLevel.activeSelf && second.btn.interactable && !second.Stars[0].activeSelf);
        Assert.True(third.LockIcon.activeSelf && !third.btn.interactable);
        Run("LevelManger InitializeIcon");
        // A second InitializeIcon call adds all six icons to Row1 after the three already there.
        Assert.Equal(new[] { "1", "3", "5", "1", "2", "3", "4", "5", "6" }, Row("Row1"));
    }

    /// <summary>
    /// Child names of the named object, in sibling order.
    /// </summary>
    static string[] Row(string name)
    {
        Transform row = Find(name).transform;
        var icons = new string[row.childCount];
        for (int i = 0; i < icons.Length; i++) icons[i] = row.GetChild(i).name;
        return icons;
    }

    [Fact]
    public void PickingALevelOpensLoadingWithAnAdThenCityAfterASecond()
    {
        Run("click Play", "1 Play");
        Assert.Equal("Loading", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        // Picking level 1 stores it as CurrentLevel and sets Complete to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Complete"));
        Assert.Contains("Ad shown: interstitial 4", Output);
        // City loads exactly one second after Loading: at 0.9 seconds the scene has not changed
        // yet.
        Run("wait 0.9");
        Assert.Equal("Loading", Scene);
        Run("wait 0.1");
        Assert.Equal("City", Scene);
    }

    [Fact]
    public void ContainerTakesItsChildsWidthAfterASecond()
    {
        Run("click Play");
        var rows = Find("Rows").GetComponent<RectTransform>();
        // The width starts at 600 and after a second becomes 1000 by 300.
        Assert.Equal(600, rows.sizeDelta.x);
        Run("wait 1");
        Assert.Equal(new Vector2(1000, 300), rows.sizeDelta);
    }
}
