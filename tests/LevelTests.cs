using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    [Theory]
    [InlineData(0, false)]
    [InlineData(2, true)]
    public void TheHorseWearsTheSavedLook(int armor, bool armourShown)
    {
        GlobalValue.SkinId = 1;
        GlobalValue.SaddleId = 2;
        GlobalValue.ManeId = 1;
        GlobalValue.ArmorId = armor;
        Run("Shop loadScene City");
        Assert.Equal(new[] { 1, 2, 1, armourShown ? 1 : 0 }, Wears);
        Assert.Equal(armourShown, Find("Armour") != null);
    }
}
