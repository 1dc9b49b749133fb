/*
 * Checks startup: the splash and first-run defaults with a fresh save, what the shared in-process
 * game loads, progress saved by one player run and loaded by the next, and refusal of currency
 * overspending.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class StartTests
{
    [Fact]
    public void FirstStartShowsSplashThenOpensMainWithFirstRunDefaults()
    {
        // A fresh save shows the Logo splash first; after 1 s the Main Gem value reads its
        // first-run default of 10.
        string output = GameFixture.RunPlayer(GameFixture.NewPrefsFile(), "show Logo", "wait 1", "show Logo", "show UIFgRoot/Main/Gem");
        string[] parts = output.Split("Gem");
        Assert.Contains("Logo\n  Logo", output);
        Assert.Equal("\n  Value: 10\n", parts[1]);
        // The splash closes once the logo is done, and only the first show finds it.
        Assert.Single(output.Split('\n'), l => l == "Logo");
    }

    [Fact]
    public void InProcessStartLoadsGlobalDataAndPlaysMenuMusic()
    {
        // The default lineup is {7,1,5,0,0}. Owned hero 7 starts at level 1, and unowned hero 2
        // reports level -1.
        Assert.Equal(new[] { 7, 1, 5, 0, 0 }, GlobalData.Instance.GetStartHeroes());
        Assert.Equal(1, GlobalData.Instance.GetHeroState(7).Level);
        Assert.Equal(-1, GlobalData.Instance.GetHeroState(2).Level);
        Assert.True(Program.Path("UIFgRoot/Main").activeInHierarchy);
        Assert.False(LogoController.Instance.gameObject.activeSelf);
        Assert.True(GameObject.Find("UISoundController").transform.Find("UIBgm").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ProgressSavedByOneStartIsLoadedByTheNext()
    {
        string prefs = GameFixture.NewPrefsFile();
        // The first run mutes music and buys emblem 1. The second run, reading the same prefs
        // file, must show music off and a Gem value of 0, down from the first-run 10, so both
        // changes were saved and reloaded.
        GameFixture.RunPlayer(prefs, "tap UIFgRoot/Main OnMusicButtonClick", "tap UIFgRoot/Main OnMenuButtonClick",
            "tap UIFgRoot/MenuTab SetTabTo Emblem", "tap UIFgRoot/Emblem OnUpgradeButtonClick 1", "tap UIFgRoot/Emblem OnUpgradeConfirmClick");
        Assert.True(File.Exists(prefs));
        string output = GameFixture.RunPlayer(prefs, "tap UIFgRoot/Main OnSettingsButtonClick", "show UIFgRoot/Settings/MusicState", "show UIFgRoot/Main/Gem");
        Assert.Contains("MusicState: music off", output);
        Assert.Contains("Gem\n  Value: 0", output);
    }

    [Fact]
    public void OverspendIsRefusedWithTheNotEnoughMoneyPopup()
    {
        Transform popup = Program.Path("UIFgRoot/Info/NotEnoughMoney").transform;
        long coins = GlobalData.Instance.CurrencyState.Coin, diamonds = GlobalData.Instance.CurrencyState.Diamond;
        // Spending one more than is held fails, leaves the balance unchanged and opens the popup.
        // Cancel closes it between the coin and diamond checks, so the diamond refusal is seen to
        // open it again.
        Assert.False(GlobalData.Instance.ModCoin(-(coins + 1)));
        Assert.Equal(coins, GlobalData.Instance.CurrencyState.Coin);
        Assert.True(popup.gameObject.activeSelf);
        UIControllerInfo.Instance.OnCancelClick();
        Assert.False(GlobalData.Instance.ModDiamond(-(diamonds + 1)));
        Assert.Equal(diamonds, GlobalData.Instance.CurrencyState.Diamond);
        Assert.True(popup.gameObject.activeSelf);
        UIControllerInfo.Instance.OnCancelClick();
    }
}
