/*
 * Drives the main menu through its panels by tapping named handlers and asserting the resulting
 * panel visibility, texts, sound playback, saved preferences and GlobalData state. Most tests run
 * in the shared in-process game, so each one returns to the Main panel and restores any lineup or
 * energy it changed before it ends. Tests that need a fresh or reloaded save instead write a prefs
 * file with GameFixture.NewPrefsFile and run a separate player through GameFixture.RunPlayer with
 * tap, wait and show commands, then search its printed output. Drag turns two transforms into a
 * mouse drag on the UI camera for the lineup test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Screens;

/// <summary>Menu jobs through the "UIMain" scene stand-in, each test starting from the Main panel.</summary>
[Collection("Game")]
public class MenuTests
{
    /// <summary>
    /// The music source is the UIBgm child of UISoundController, while sound effects play on the
    /// controller's own AudioSource; Sfx.played records each clip in order.
    /// </summary>
    static AudioSource Music { get { return GameObject.Find("UISoundController").transform.Find("UIBgm").GetComponent<AudioSource>(); } }
    static AudioSource Sfx { get { return GameObject.Find("UISoundController").GetComponent<AudioSource>(); } }

    [Fact]
    public void MainButtonsOpenTheirPanelsAndReturnThroughTheBackStack()
    {
        // Each Main button is tapped, its panel is checked to be shown with Main (or its Logo)
        // hidden, and the panel's return or home handler is checked to bring Main back.
        Tap("UIFgRoot/Main OnPlayButtonClick");
        Assert.True(Active("UIFgRoot/StageSelect"));
        Assert.False(Active("UIFgRoot/Main"));
        Tap("UIFgRoot/StageSelect OnReturnClick");
        Assert.True(Active("UIFgRoot/Main"));

        Tap("UIFgRoot/Main OnMenuButtonClick");
        Assert.True(Active("UIFgRoot/MenuTab"));
        Tap("UIFgRoot/MenuTab OnReturnButtonClick");
        Assert.True(Active("UIFgRoot/Main"));
        Assert.False(Active("UIFgRoot/MenuTab"));

        Tap("UIFgRoot/Main OnHeroButtonClick");
        Assert.True(Active("UIFgRoot/Hero"));
        Assert.False(Active("UIFgRoot/Main/Logo"));
        // Advances the engine 1.2 s after the Hero panel opens and before Home is tapped.
        Engine.RunFor(1.2f);
        Tap("UIFgRoot/Hero OnHomeButtonClick");
        Assert.False(Active("UIFgRoot/Hero"));
        Assert.True(Active("UIFgRoot/Main/Logo"));

        // The UIOpen clip is looked up by enum index so the test can check it is the last effect
        // played when the option panel opens.
        AudioClip open = At("UISoundController").GetComponent<UISoundController>().uiSfxs[(int)GlobalEnum.UISFX.UIOpen];
        Tap("UIFgRoot/Main OnOptionButtonClick");
        Assert.Equal("Open", At("UIFgRoot/Main/OptionPanel").GetComponent<Animator>().triggers.Last());
        Assert.Same(open, Sfx.played.Last());
        // The option button toggles: a second tap sends the Close trigger to the same animator.
        Tap("UIFgRoot/Main OnOptionButtonClick");
        Assert.Equal("Close", At("UIFgRoot/Main/OptionPanel").GetComponent<Animator>().triggers.Last());
    }

    [Fact]
    public void MuteStopsMusicShowsTheIconAndIsSaved()
    {
        // Music mute is a toggle: the first tap stops the music, swaps the On icon for Off and
        // saves 1; the second tap restarts it and saves 0.
        Tap("UIFgRoot/Main OnMusicButtonClick");
        Assert.True(GlobalData.Instance.IsMusicMute);
        Assert.False(Music.isPlaying);
        Assert.True(Active("UIFgRoot/Main/OptionPanel/Mask/Panel/Buttons/Music/Off"));
        Assert.False(Active("UIFgRoot/Main/OptionPanel/Mask/Panel/Buttons/Music/On"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsMusicMute"));
        Tap("UIFgRoot/Main OnMusicButtonClick");
        Assert.True(Music.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("IsMusicMute"));

        Tap("UIFgRoot/Main OnSfxButtonClick");
        // With effects muted, two option taps must add nothing to Sfx.played; after unmuting, the
        // same two taps add one clip each, giving played + 2.
        int played = Sfx.played.Count;
        Tap("UIFgRoot/Main OnOptionButtonClick");
        Tap("UIFgRoot/Main OnOptionButtonClick");
        Assert.Equal(played, Sfx.played.Count);
        Assert.Equal(1, PlayerPrefs.GetInt("IsSfxMute"));
        Tap("UIFgRoot/Main OnSfxButtonClick");
        Tap("UIFgRoot/Main OnOptionButtonClick");
        Tap("UIFgRoot/Main OnOptionButtonClick");
        Assert.Equal(played + 2, Sfx.played.Count);
    }

    [Fact]
    public void EnergyRefillSpendsDiamondsAndRefreshesTheTabOrIsRefused()
    {
        // Spends all but 2 energy, so the tab should read "2".
        GlobalData.Instance.UseEnergy(GlobalData.Instance.Energy - 2);
        Tap("UIFgRoot/Main OnMenuButtonClick");
        Assert.Equal("2", TextAt("UIFgRoot/MenuTab/Money/Energy/Value"));

        long diamonds = GlobalData.Instance.CurrencyState.Diamond;
        // The refill price reads 30 diamonds; with fewer diamonds held the confirm leaves energy
        // at 2 and diamonds unchanged and raises the NotEnoughMoney popup instead.
        Tap("UIFgRoot/MenuTab OnPlusMarkClick Energy");
        Assert.Equal("30", TextAt("UIFgRoot/MenuTab/AddEnergy/Buy/Value"));
        Tap("UIFgRoot/MenuTab OnAddEnergyConfirmClick");
        Assert.Equal(2, GlobalData.Instance.Energy);
        Assert.Equal(diamonds, GlobalData.Instance.CurrencyState.Diamond);
        Assert.True(Active("UIFgRoot/Info/NotEnoughMoney"));
        Tap("UIFgRoot/Info OnCancelClick");

        // Sets diamonds to exactly 40. The refill then costs 30, leaving 10, and raises energy
        // from 2 to 5, and the tab's texts are checked to be refreshed to those values.
        GlobalData.Instance.ModDiamond(40 - diamonds);
        Tap("UIFgRoot/MenuTab OnPlusMarkClick Energy");
        Tap("UIFgRoot/MenuTab OnAddEnergyConfirmClick");
        Assert.Equal(5, GlobalData.Instance.Energy);
        Assert.Equal(10, GlobalData.Instance.CurrencyState.Diamond);
        Assert.Equal("10", TextAt("UIFgRoot/MenuTab/Money/Diamond/Value"));
        Assert.Equal("5", TextAt("UIFgRoot/MenuTab/Money/Energy/Value"));

        // At 0 the countdown shows; 300 s later one energy is back.
        GlobalData.Instance.UseEnergy(5);
        // The tab is closed and reopened so it is redrawn at 0 energy, where the text starts with
        // the countdown prefix. Running 301 s passes the 300 s interval, so one energy returns.
        // FullRegenEnergy then refills energy for the tests that follow.
        Tap("UIFgRoot/MenuTab OnReturnButtonClick");
        Tap("UIFgRoot/Main OnMenuButtonClick");
        Assert.StartsWith("还有 0", TextAt("UIFgRoot/MenuTab/Money/Energy/Value"));
        Engine.RunFor(301f);
        Assert.Equal(1, GlobalData.Instance.Energy);
        Assert.Equal("1", TextAt("UIFgRoot/MenuTab/Money/Energy/Value"));
        GlobalData.Instance.FullRegenEnergy();
        Tap("UIFgRoot/MenuTab OnReturnButtonClick");
    }

    [Fact]
    public void EnergyRegainedOnLoadFromTheClockIsCountedOnce()
    {
        // The save holds 1 energy and a last use 700 s in the past; two full 300 s intervals have
        // passed, so a load should show 1 + 2 = 3.
        string prefs = GameFixture.NewPrefsFile("Energy\t1", "LastEnergyUsed\t" + DateTime.Now.AddSeconds(-700).Ticks);
        // Loads the same prefs file twice; both runs must still show 3, so energy regained from
        // the elapsed time on the first load is not added again on the second.
        for (int load = 0; load < 2; load++)
        {
            string output = GameFixture.RunPlayer(prefs, "tap UIFgRoot/Main OnMenuButtonClick", "show UIFgRoot/MenuTab/Money/Energy");
            Assert.Contains("Energy\n  Value: 3", output);
        }
    }

    /// <summary>A mouse drag on the UI camera's screen, from one object to another, as the player's finger would.</summary>
    static void Drag(Transform from, Transform to)
    {
        // Positions are projected through the UI camera because input is given in screen
        // coordinates; the 0.1 s run lets the drag be handled before the caller asserts.
        Camera ui = At("UIFgRoot/Camera").GetComponent<Camera>();
        Input.Drag(ui.WorldToScreenPoint(from.position), ui.WorldToScreenPoint(to.position));
        Engine.RunFor(0.1f);
    }

    [Fact]
    public void RosterDragSetsAndClearsLineupAndKeepsTheLeader()
    {
        // Unlocks hero 2 so Bram appears as a row in the Available list; Single fails if no row or
        // more than one has that name.
        GlobalData.Instance.UnlockHero(2);
        Tap("UIFgRoot/Main OnHeroButtonClick");
        Engine.RunFor(1.2f);
        Transform row = At("UIFgRoot/Hero/Available/List").transform.Cast<Transform>()
            .Single(r => r.Find("Info/Name").GetComponent<Text>().text.Contains("Bram"));
        Assert.True(row.gameObject.activeSelf);
        Transform slot4 = At("UIFgRoot/Hero/Start/Start(4)").transform;
        // Dropping Bram on Start(4) fills lineup index 3, turning {7,1,5,0,0} into {7,1,5,2,0},
        // and hides his row because he is now in the lineup.
        Drag(row, slot4);
        Assert.Equal(new[] { 7, 1, 5, 2, 0 }, GlobalData.Instance.GetStartHeroes());
        Assert.Contains("Bram", TextAt("UIFgRoot/Hero/Start/Start(4)/Info/Name"));
        Assert.False(row.gameObject.activeSelf);

        Transform bg = At("UIFgRoot/Hero/Available").transform;
        // Dragging the slot onto the Available background clears index 3 back to 0 and shows
        // Bram's row again.
        Drag(slot4, bg);
        Assert.Equal(0, GlobalData.Instance.GetStartHeroes()[3]);
        Assert.True(row.gameObject.activeSelf);
        // A press on the emptied slot that ends over nothing sets no model walking back to it.
        Animator model = UIModelController.Instance.GetHeroFromPool(1).GetChild(0).GetComponent<Animator>();
        int triggers = model.triggers.Count;
        Transform nowhere = new GameObject("Nowhere").transform;
        nowhere.position = new Vector3(0, 5);
        Drag(slot4, nowhere);
        UnityEngine.Object.Destroy(nowhere.gameObject);
        Assert.Equal(triggers, model.triggers.Count);

        Assert.False(Active("UIFgRoot/Hero/NoLeaderWarning"));
        // Dragging the leader slot Start(1) away keeps hero 7 at index 0 and shows NoLeaderWarning
        // instead.
        Drag(At("UIFgRoot/Hero/Start/Start(1)").transform, bg);
        Assert.Equal(7, GlobalData.Instance.GetStartHeroes()[0]);
        Assert.True(Active("UIFgRoot/Hero/NoLeaderWarning"));

        // Bram is dropped on Start(5), lineup index 4; Home saves that index as StartHero4 = 2.
        Drag(row, At("UIFgRoot/Hero/Start/Start(5)").transform);
        Tap("UIFgRoot/Hero OnHomeButtonClick");
        Assert.Equal(2, PlayerPrefs.GetInt("StartHero4"));
        Assert.True(Active("UIFgRoot/Main"));

        // Back to the default lineup for the other tests.
        Tap("UIFgRoot/Main OnHeroButtonClick");
        Engine.RunFor(1.2f);
        Drag(At("UIFgRoot/Hero/Start/Start(5)").transform, bg);
        Tap("UIFgRoot/Hero OnHomeButtonClick");
        Assert.Equal(0, PlayerPrefs.GetInt("StartHero4"));
    }

    [Fact]
    public void HeroInfoLevelsUpWithFragmentsAndStopsAtTheCap()
    {
        Tap("UIFgRoot/Main OnHeroButtonClick");
        Engine.RunFor(1.2f);
        // Start(2) holds hero 1. The level-up need comes from the config for level 1 at the hero's
        // quality; with 0 fragments the gauge reads "0 / need" and LevelUp is disabled.
        Tap("UIFgRoot/Hero/Start/Start(2)/Button");
        Assert.True(Active("UIFgRoot/HeroInfo"));
        int need = ConfigLoader.GetUpgradeReq(1, ConfigLoader.GetHero(1).quality);
        Assert.Equal("1", TextAt("UIFgRoot/HeroInfo/Gauge/Level"));
        Assert.Equal("0 / " + need, TextAt("UIFgRoot/HeroInfo/Gauge/Value"));
        Assert.False(At("UIFgRoot/HeroInfo/LevelUp").GetComponent<Button>().interactable);
        Assert.Equal("fighter", TextAt("UIFgRoot/HeroInfo/ClassIconUpper/Text"));
        Tap("UIFgRoot/HeroInfo OnReturnButtonClick");

        int power = GlobalData.Instance.GetHeroState(1).BattlePower;
        // With 100 fragments a level-up spends need and leaves 100 - need. It raises battle power,
        // updates the gauge and power texts and saves level 2 as Hero01.
        GlobalData.Instance.AddHeroFragment(1, 100);
        Tap("UIFgRoot/Hero/Start/Start(2)/Button");
        Tap("UIFgRoot/HeroInfo/LevelUp");
        Assert.Equal(2, GlobalData.Instance.GetHeroState(1).Level);
        Assert.Equal(100 - need, GlobalData.Instance.GetHeroFragment(1));
        Assert.Equal("2", TextAt("UIFgRoot/HeroInfo/Gauge/Level"));
        Assert.Equal((100 - need) + " / " + ConfigLoader.GetUpgradeReq(2, 0), TextAt("UIFgRoot/HeroInfo/Gauge/Value"));
        Assert.True(GlobalData.Instance.GetHeroState(1).BattlePower > power);
        Assert.Equal(GlobalData.Instance.GetHeroState(1).BattlePower.ToString(), TextAt("UIFgRoot/HeroInfo/PowerValue"));
        Assert.Equal(2, PlayerPrefs.GetInt("Hero01"));

        // The taps run from level 2 up to one below HERO_LEVEL_CAP, that is, cap - 2 level-ups
        // reaching the cap. At the cap LevelUp is disabled and one more tap leaves the level
        // unchanged.
        for (int level = 2; level < GlobalData.HERO_LEVEL_CAP; level++) Tap("UIFgRoot/HeroInfo/LevelUp");
        Assert.Equal(GlobalData.HERO_LEVEL_CAP, GlobalData.Instance.GetHeroState(1).Level);
        Assert.False(At("UIFgRoot/HeroInfo/LevelUp").GetComponent<Button>().interactable);
        Tap("UIFgRoot/HeroInfo/LevelUp");
        Assert.Equal(GlobalData.HERO_LEVEL_CAP, GlobalData.Instance.GetHeroState(1).Level);
        Tap("UIFgRoot/HeroInfo OnReturnButtonClick");
        Tap("UIFgRoot/Hero OnHomeButtonClick");
    }

    [Fact]
    public void LevelledHeroKeepsItsHeroBonusInItsPower()
    {
        // Gale (hero 7) is in the active set "Old friends"; levelled up, then loaded afresh.
        string prefs = GameFixture.NewPrefsFile("HeroFragment6\t13");
        // Both runs open the HeroInfo of Start(1), which is hero 7. The first levels it up, saving
        // Hero07 as 2; the second loads that save without levelling. The power text after
        // "PowerValue: " must match in both runs, so power computed at load equals power computed
        // right after the level-up.
        string[] open = { "tap UIFgRoot/Main OnHeroButtonClick", "wait 1.2", "tap UIFgRoot/Hero/Start/Start(1)/Button" };
        string levelled = GameFixture.RunPlayer(prefs, open.Concat(new[] { "tap UIFgRoot/HeroInfo/LevelUp", "show UIFgRoot/HeroInfo/PowerValue" }).ToArray());
        string loaded = GameFixture.RunPlayer(prefs, open.Concat(new[] { "show UIFgRoot/HeroInfo/PowerValue" }).ToArray());
        Assert.Contains("Hero07\t2", File.ReadAllText(prefs));
        Assert.Equal(loaded.Split("PowerValue: ")[1], levelled.Split("PowerValue: ")[1]);
    }

    [Fact]
    public void HeroBonusActiveWhenAllRequiredHeroesAreOwned()
    {
        Tap("UIFgRoot/Main OnHeroButtonClick");
        Tap("UIFgRoot/Hero OnHeroBonusClick");
        // Bonus 1 is active and bonus 2 is not, shown by a white and a grey row background.
        Assert.True(AchievementCenter.Instance.IsHeroBonusActive(1));
        Assert.False(AchievementCenter.Instance.IsHeroBonusActive(2));
        Assert.Equal(Color.white, At("UIFgRoot/HeroBonus/List/Content/0/Bg").GetComponent<Image>().color);
        Assert.Equal(Color.grey, At("UIFgRoot/HeroBonus/List/Content/1/Bg").GetComponent<Image>().color);
        Assert.Contains("atk +10%", TextAt("UIFgRoot/HeroBonus/List/Content/0/Bonus"));
        // Hero 7 is affected by bonus 1 (attack and hp +10%).
        CritterProperty seven = GlobalData.Instance.GetHeroState(7);
        // Hero 7's stored power must exceed the plain power for its level, because bonus 1 raises
        // it.
        Assert.True(seven.BattlePower > GlobalMethods.GetBattlePower(7, seven.Level));
        Tap("UIFgRoot/HeroBonus OnReturnButtonClick");
        Engine.RunFor(1.2f);
        Tap("UIFgRoot/Hero OnHomeButtonClick");
    }

    [Fact]
    public void EmblemUpgradeSpendsItsPriceUpToTheMaxOrIsRefused()
    {
        Tap("UIFgRoot/Main OnMenuButtonClick");
        Tap("UIFgRoot/MenuTab SetTabTo Emblem");
        // Emblem rows are in reverse id order: child GetEmblemAmount() - 2 is emblem 2, and the
        // last child is emblem 1.
        Transform emblem2 = At("UIFgRoot/Emblem/ScrollView/Content").transform.GetChild(ConfigLoader.GetEmblemAmount() - 2);
        Assert.Equal("Frost Charm", emblem2.Find("Desc/Name").GetComponent<Text>().text);
        Assert.True(emblem2.Find("Upgrade").gameObject.activeSelf);

        // Sets coins to exactly 25, so after the upgrade the balance must be 25 minus the price of
        // level + 1. The level is saved as Emblem02, and the tab's gold text is checked to be
        // refreshed.
        GlobalData.Instance.ModCoin(25 - GlobalData.Instance.CurrencyState.Coin);
        int level = GlobalData.Instance.GetEmblemLevel(2);
        Tap("UIFgRoot/Emblem/ScrollView/Content/" + (ConfigLoader.GetEmblemAmount() - 2) + "/Upgrade");
        Assert.Equal(ConfigLoader.GetEmblem(2).GetPriceValue(level + 1).ToString(), TextAt("UIFgRoot/Emblem/UpgradeConfirm/Costs/Gold/Value"));
        Tap("UIFgRoot/Emblem OnUpgradeConfirmClick");
        Assert.Equal(level + 1, GlobalData.Instance.GetEmblemLevel(2));
        Assert.Equal(25 - ConfigLoader.GetEmblem(2).GetPriceValue(level + 1), GlobalData.Instance.CurrencyState.Coin);
        Assert.Equal(level + 1, PlayerPrefs.GetInt("Emblem02"));
        Assert.Equal(GlobalData.Instance.CurrencyState.Coin.ToString(), TextAt("UIFgRoot/MenuTab/Money/Gold/Value"));
        // After 1.1 s the progress bar must show (level + 1) out of 5 levels, compared to 3
        // decimal places.
        Engine.RunFor(1.1f);
        Assert.Equal((level + 1) / 5f, emblem2.Find("ProgressBar/Fill").GetComponent<Image>().fillAmount, 3);

        // Emblem 3 is paid in diamonds, of which there are too few.
        GlobalData.Instance.ModDiamond(-GlobalData.Instance.CurrencyState.Diamond);
        Tap("UIFgRoot/Emblem OnUpgradeButtonClick 3");
        Tap("UIFgRoot/Emblem OnUpgradeConfirmClick");
        Assert.Equal(0, GlobalData.Instance.GetEmblemLevel(3));
        Assert.True(Active("UIFgRoot/Info/NotEnoughMoney"));
        Tap("UIFgRoot/Info OnCancelClick");

        // Emblem 1 has one level: bought, it shows the max mark.
        GlobalData.Instance.ModCoin(10);
        // Emblem 1 is bought only if still at level 0, since the shared game may already own it.
        // Either way its row must show MaxLevelMark and hide Upgrade.
        if (GlobalData.Instance.GetEmblemLevel(1) == 0)
        {
            Tap("UIFgRoot/Emblem OnUpgradeButtonClick 1");
            Tap("UIFgRoot/Emblem OnUpgradeConfirmClick");
            Engine.RunFor(1.1f);
        }
        Transform emblem1 = At("UIFgRoot/Emblem/ScrollView/Content").transform.GetChild(ConfigLoader.GetEmblemAmount() - 1);
        Assert.True(emblem1.Find("MaxLevelMark").gameObject.activeSelf);
        Assert.False(emblem1.Find("Upgrade").gameObject.activeSelf);
        Tap("UIFgRoot/MenuTab OnReturnButtonClick");
    }

    [Fact]
    public void CreditsOpenTheAddressesGiveThePresentOnceAndShowTheLog()
    {
        Tap("UIFgRoot/Main OnSettingsButtonClick");
        Tap("UIFgRoot/Settings OnCreditsButtonClick");
        Assert.True(Active("UIFgRoot/Credits"));
        StringWriter output = new StringWriter();
        // Console output is captured to read the OpenURL line for the Instagram button, which uses
        // address index 2. The finally block restores the console even if the tap throws.
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Tap("UIFgRoot/Credits OnFollowButtonClick Instagram"); } finally { Console.SetOut(console); }
        Assert.Contains("OpenURL " + GlobalData.Instance.snsAdress[2], output.ToString());

        long coins = GlobalData.Instance.CurrencyState.Coin;
        Assert.True(Active("UIFgRoot/Credits/Gift"));
        // The present is worth 50 coins; once claimed the Gift button hides, and a second claim
        // adds nothing.
        Tap("UIFgRoot/Credits OnPresentButtonClick");
        Assert.Equal("50", TextAt("UIFgRoot/Credits/GiftConfirm/Value"));
        Tap("UIFgRoot/Credits OnPresentClaimButtonClick");
        Assert.Equal(coins + 50, GlobalData.Instance.CurrencyState.Coin);
        Assert.False(Active("UIFgRoot/Credits/Gift"));
        Tap("UIFgRoot/Credits OnPresentClaimButtonClick");
        Assert.Equal(coins + 50, GlobalData.Instance.CurrencyState.Coin);
        Assert.Equal(GlobalData.Instance.GetLog(), TextAt("UIFgRoot/Credits/Log/Text"));

        Tap("UIFgRoot/Credits OnReturnButtonClick");
        Assert.True(Active("UIFgRoot/Settings"));
        Tap("UIFgRoot/Settings OnReturnButtonClick");
    }

    [Fact]
    public void FirstStartTutorialAdvancesAndIsNotShownOnceFinished()
    {
        // A fresh save shows the FirstGame tutorial at Step1, then Step2, then with no step child
        // after the second advance. A second run from the same save no longer shows FirstGame.
        string prefs = GameFixture.NewPrefsFile();
        string first = GameFixture.RunPlayer(prefs, "tap UIFgRoot/Main OnMenuButtonClick", "show UIFgRoot/Tutorial",
            "tap UIFgRoot/Tutorial OnGoToNextStep", "show UIFgRoot/Tutorial", "tap UIFgRoot/Tutorial OnGoToNextStep", "show UIFgRoot/Tutorial");
        Assert.EndsWith("Tutorial\n  FirstGame\n    Step1\nTutorial\n  FirstGame\n    Step2\nTutorial\n  FirstGame\n", first);
        string second = GameFixture.RunPlayer(prefs, "tap UIFgRoot/Main OnMenuButtonClick", "show UIFgRoot/Tutorial");
        Assert.DoesNotContain("FirstGame", second);
    }
}
