/*
 * Play-mode tests for the City level, each started from the shop's loadScene command. They cover
 * the saved horse look, the layout chosen by the stored level, the countdown timer, the road
 * check, the tutorial steps and horse registration. Setup goes through GlobalValue fields or the
 * CurrentLevel pref before the scene loads, because the level reads them on start.
 */
using MalbersAnimations.HAP;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    [Theory]
    [InlineData(0, false)]
    [InlineData(2, true)]
    public void TheHorseWearsTheSavedLook(int armor, bool armourShown)
    {
        // Skin, saddle, mane and armour ids are set before loading City, in the order that Wears
        // reports them.
        GlobalValue.SkinId = 1;
        GlobalValue.SaddleId = 2;
        GlobalValue.ManeId = 1;
        GlobalValue.ArmorId = armor;
        Run("Shop loadScene City");
        // The fourth entry is the armour's material index: armour id 0 expects 0 and no Armour
        // object, and id 2 expects 1 with the mesh shown.
        Assert.Equal(new[] { 1, 2, 1, armourShown ? 1 : 0 }, Wears);
        Assert.Equal(armourShown, Find("Armour") != null);
    }

    [Theory]
    [InlineData(1, 0f)]
    [InlineData(2, 150f)]
    [InlineData(3, 200f)]
    public void LevelStartShowsTheChosenLevelAndMovesTheCameraAndCart(int level, float cartZ)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        Run("Shop loadScene City");
        Assert.NotNull(Find("Level" + level));
        // Only level 1 has neither Level2 nor Level3 present.
        Assert.Equal(level == 1, Find("Level2") == null && Find("Level3") == null);
        // The timer starts at level times 30 plus 29: level 1 gives "59", level 3 gives "119".
        Assert.Equal((level * 30 + 29).ToString(), Text("Timer"));
        Assert.Equal(level > 1, Find("Rider").GetComponent<Rider3rdPerson>().StartMounted);
        // The camera sits 100 units further along z per level: level 2 puts it at 100.
        Assert.Equal(level * 100 - 100, Find("Camera").transform.position.z);
        Assert.Equal(cartZ, Find("Cart").transform.position.z);
        Assert.True(MusicManger.ins.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheTimerCountsDownAndFailsTheLevelWhenItRunsOut()
    {
        // Level 1 starts at 59, so 30 seconds leave "29" and 30 more reach "0", which shows Fail
        // and sets timeScale to 0.
        Run("Shop loadScene City", "wait 30");
        Assert.Equal("29", Text("Timer"));
        Assert.Null(Find("Fail"));
        Run("wait 30");
        Assert.Equal("0", Text("Timer"));
        Assert.NotNull(Find("Fail"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void LeavingTheRoadForTerrainFailsTheLevel()
    {
        // x 25 takes the cart off the road onto terrain.
        Run("Shop loadScene City", "move Cart 25 1 0");
        Assert.NotNull(Find("Fail"));
    }

    [Fact]
    public void TheRoadCheckFiresOnlyAfterTheRoadAndOnlyOnce()
    {
        // This drives the scene by hand with one Engine.Frame, so the cart can be placed off the
        // road before it has ever touched the road.
        PlayerPrefs.SetInt("CurrentLevel", 2);
        Find("Shop").SendMessage("loadScene", "City");
        Engine.Frame();
        Find("Cart").transform.position = new Vector3(25, 1, 150);
        Run("wait 0.1");
        // Terrain contact before any road contact does not fail the level.
        Assert.Null(Find("Fail"));
        Run("move Cart 0 1 150", "move Cart 25 1 150", "move Cart 0 1 150", "move Cart 25 1 150");
        Assert.NotNull(Find("Fail"));
        // Two off-road moves still print "Fail" only once.
        Assert.Single(Output.Split('\n'), line => line == "Fail");
    }

    [Fact]
    public void TutorialNextHidesTheStepAfterHalfASecondAndClosesAfterTheLast()
    {
        // After Next 0, Step1 stays up until half a second passes, then Step2 and Hint2 appear.
        Run("Shop loadScene City", "Tutorial Next 0");
        Assert.NotNull(Find("Step1"));
        Run("wait 0.5");
        Assert.Null(Find("Step1"));
        Assert.NotNull(Find("Step2"));
        Assert.NotNull(Find("Hint2"));
        Run("Tutorial Next 1", "wait 0.5");
        Assert.Null(Find("TutorialPanel"));
        // Once the panel has closed, another Next leaves guide[1].item inactive.
        Run("Tutorial Next 0", "wait 0.5");
        Assert.False(Tutorial.instance.guide[1].item.activeSelf);
    }

    [Fact]
    public void TutorialLastClosesItAtOnce()
    {
        // Unlike Next, Last needs no wait to close the panel.
        Run("Shop loadScene City", "Tutorial Last 0");
        Assert.Null(Find("TutorialPanel"));
    }

    [Fact]
    public void TheFirstHorseRegisters()
    {
        Run("Shop loadScene City");
        Assert.Same(Find("Horse").GetComponent<HorseComponents>(), HorseComponents.ins);
    }
}
