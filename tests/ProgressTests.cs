using UnityEngine;
using Xunit;

public class ProgressTests : Play
{
    [Fact]
    public void FirstStartSavesLevelOneOpenAndALaterStartReadsTheSave()
    {
        Run("click Play");
        Assert.Contains("\"Levels\":[true,false,false,false,false,false]", Saved);
        Assert.Equal(1, LevelManger.ins.currentLevel);
        Save("[true,true,true,false,false,false]");
        Restart();
        Run("click Play");
        Assert.Equal(3, LevelManger.ins.currentLevel);
    }
}
