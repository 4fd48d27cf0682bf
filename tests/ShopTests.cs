/*
 * Tests for the horse shop in the main menu and the scenes it leads to. Change commands step
 * through skins, saddles, manes and armour and wrap at both ends; unowned items show a price and a
 * buy button. Coins come from GlobalValue.TotalCoins or a rewarded video. Owned items are stored
 * as prefs, and Play saves the selection and goes to the level select for the current Mode.
 */
using UnityEngine;
using Xunit;

public class ShopTests : Play
{
    [Fact]
    public void BrowsingWrapsBothWaysAndShowsAnUnownedItemsPrice()
    {
        // From all zeros, a step back wraps skin to 3, the last one, and a step forward moves
        // saddle and mane to 1.
        Run("Shop ChangeSkin false", "Shop ChangeSaddle true", "Shop ChangeMane true");
        Assert.Equal(new[] { 3, 1, 1, 0 }, Wears);
        Assert.Equal("900", Text("SkinPrice"));
        Assert.Equal("200", Text("SaddlePrice"));
        Assert.NotNull(Find("BuyMane"));
        // Skin 3 then wraps forward to 0, which is owned, so no buy button shows.
        Run("Shop ChangeSkin true");
        Assert.Equal(0, Wears[0]);
        Assert.Null(Find("BuySkin"));
    }

    [Fact]
    public void ArmourIndexZeroHidesTheMeshAndAnotherShowsItsMaterial()
    {
        // Two steps take the armour to 2, the case that shows the mesh.
        Run("Shop ChangeArmor true", "Shop ChangeArmor true");
        Assert.NotNull(Find("Armour"));
        Assert.Equal(1, Wears[3]);
        Run("Shop ChangeArmor false", "Shop ChangeArmor false");
        Assert.Null(Find("Armour"));
    }

    [Fact]
    public void BuyingTakesThePriceWhenTheCoinsReachIt()
    {
        GlobalValue.TotalCoins = 300;
        // Skin 2 costs more than 300 coins, so the purchase opens NotEnough and stores nothing.
        Run("Shop ChangeSkin true", "Shop ChangeSkin true", "click BuySkin");
        Assert.NotNull(Find("NotEnough"));
        Assert.Equal(0, PlayerPrefs.GetInt("skin2"));
        // Skin 1 costs exactly 300, so buying it leaves 0 coins and stores skin1 as 1.
        Run("Shop ChangeSkin false", "click BuySkin");
        Assert.Equal(0, GlobalValue.TotalCoins);
        Assert.Equal(1, PlayerPrefs.GetInt("skin1"));
        Assert.Null(Find("BuySkin"));
    }

    [Fact]
    public void RewardedVideoAddsTheBonusAndClosesTheNotEnoughWindow()
    {
        // With no coins, BuySkin opens NotEnough; watching the video adds 500 coins and closes
        // that window.
        Run("Shop ChangeSkin true", "Shop BuySkin", "click Watch");
        Assert.Equal("500", Text("Coins"));
        Assert.Null(Find("NotEnough"));
    }

    [Fact]
    public void PlaySavesTheOwnedSelectionShowsAnAdAndOpensLevelSelect()
    {
        GlobalValue.TotalCoins = 300;
        // After skin 1 is bought, the shop moves on to unowned skin 2, yet Play saves skin 1.
        Run("Shop ChangeSkin true", "Shop BuySkin", "Shop ChangeSkin true", "click Play");
        Assert.Equal(1, GlobalValue.SkinId);
        Assert.Contains("Ad shown: interstitial 0", Output);
        Assert.Equal("LevelSelect1", Scene);
    }

    [Fact]
    public void NoAdsOnceNoAdsIsBought()
    {
        // Any purchased no_ads entry stops every "Ad shown" line, both here and in the shop's
        // Play.
        SIS.DBManager.purchased.Add("no_ads");
        Run("click Play", "1 Play");
        Assert.Equal("Loading", Scene);
        Assert.DoesNotContain("Ad shown", Output);
    }

    [Fact]
    public void ModeOneLeadsToLevelSelect2WithIconsAndToOffRoad()
    {
        // Mode 1 changes both the level select scene and the scene a picked level loads.
        PlayerPrefs.SetInt("Mode", 1);
        Run("click Play");
        Assert.Equal("LevelSelect2", Scene);
        Assert.Equal("icon1", Find("1").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Run("1 Play", "wait 1");
        Assert.Equal("OffRoad", Scene);
    }

    [Fact]
    public void HomeButtonOpensSceneZeroAndLoadSceneTheNamedOne()
    {
        // The unowned skin 1 shown before HomeButton is not kept, so the horse in MainMenu wears
        // skin 0.
        Run("Shop ChangeSkin true", "Shop HomeButton");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(0, Wears[0]);
        Run("Shop loadScene Loading");
        Assert.Equal("Loading", Scene);
    }
}
