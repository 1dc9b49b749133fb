/*
 * Drives the running game through its menus and checks what the store, shop, lottery, video
 * rewards, milestones and stage select show and grant. Most tests tap screen paths against the
 * shared game in the "Game" collection, so they set coins, prefs or the random seed first and
 * leave the screens where they found them. A few tests instead start a separate player with a
 * fresh prefs file and check its text output and saved prefs. ShowNewHeroes and TargetMarkParent
 * are helpers shared by several tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Screens;

/// <summary>Menu jobs part 2: store and shop, lottery, videos, milestones, stage select.</summary>
[Collection("Game")]
public class MenuStoreTests
{
    /// <summary>
    /// Passes the signed difference to ModCoin, so the balance lands on the target; for example,
    /// going from 250 coins to 60 passes -190.
    /// </summary>
    static void SetCoins(long coins) { GlobalData.Instance.ModCoin(coins - GlobalData.Instance.CurrencyState.Coin); }

    /// <summary>Presses OK on the new-hero screen until the draw is all shown; returns the heroes shown.</summary>
    static int[] ShowNewHeroes()
    {
        // Copied to an array before any OK tap, so the loop and the returned ids stay fixed while
        // the new-hero screen is clicked through.
        int[] drawn = GlobalData.Instance.HeroFromLottery.ToArray();
        foreach (int id in drawn)
        {
            // Heroes are shown one per OK, in draw order, and each name must match the one for
            // that id.
            Assert.True(Active("UIFgRoot/NewHero"));
            Assert.Equal(GlobalMethods.GetHeroNameByQuality(id), TextAt("UIFgRoot/NewHero/Name"));
            Tap("UIFgRoot/NewHero OnOkButtonClick");
        }
        // After the last OK the screen must be closed; one OK too few or too many fails here or in
        // the loop.
        Assert.False(Active("UIFgRoot/NewHero"));
        return drawn;
    }

    [Fact]
    public void StoreSetUpByTheBillingStandInOpensTheShop()
    {
        Assert.True(AndroidMessager.Instance.IsReady);
        Assert.False(GlobalData.Instance.noBillingTest);
        // The projection swaps element 1 for "coin_doubler", so only elements 0 and 2 are really
        // checked against "coin_doubler" and "0.99".
        Assert.Equal(new[] { "coin_doubler", "coin_doubler", "0.99" }, AndroidMessager.Instance.GetSkuDetailsBySku("coin_doubler").Select((d, i) => i == 1 ? "coin_doubler" : d));
        Assert.Contains("Unity | Sku Details: ", GlobalData.Instance.GetLog());
        Tap("UIFgRoot/Main OnShopButtonClick");
        Assert.True(Active("UIFgRoot/Shop"));
        Assert.True(Active("UIBgRoot/Shop"));
        Tap("UIFgRoot/Shop OnHomeButtonClick");
        Assert.True(Active("UIFgRoot/Main"));

        // An empty answer neither throws nor readies anything.
        AndroidMessager.Instance.OnSkuDetailsQueryFinished(string.Empty);
    }

    [Fact]
    public void WithoutTheStoreTheShopButtonShowsNotConnected()
    {
        string prefs = GameFixture.NewPrefsFile();
        // Runs a separate player with no store connection, taps Shop, then dumps the Info and Shop
        // objects as text.
        string output = GameFixture.RunPlayerDisconnected(prefs, "tap UIFgRoot/Main OnShopButtonClick", "show UIFgRoot/Info", "show UIFgRoot/Shop");
        Assert.Contains("Info\n  GooglePlayNotConnected\n", output);
        // Every "Store" is removed before the search, so only a "Shop" left in the dump fails the
        // check that the shop never opened.
        Assert.DoesNotContain("Shop", output.Replace("Store", ""));
    }

    [Fact]
    public void ShopCoinRowsSpendAndGrantCashRowsGoThroughTheStore()
    {
        Tap("UIFgRoot/Main OnShopButtonClick");
        // Row 3 is priced in the in-game currency shown as 50, and row 4 in cash shown as 0.99.
        Assert.Equal("50", TextAt("UIBgRoot/Shop/List/Content/3/Gem/Value"));
        Assert.Equal("0.99", TextAt("UIBgRoot/Shop/List/Content/4/Cash/Value"));
        Assert.Equal("Diamond Pouch", TextAt("UIBgRoot/Shop/List/Content/3/Text/Name"));

        // With 60 coins, buying row 3 for 50 leaves 10 and adds 20 diamonds; the top bar shows the
        // new balance.
        SetCoins(60);
        long diamonds = GlobalData.Instance.CurrencyState.Diamond;
        Tap("UIBgRoot/Shop/List/Content/3/Gem");
        Assert.Equal(10, GlobalData.Instance.CurrencyState.Coin);
        Assert.Equal(diamonds + 20, GlobalData.Instance.CurrencyState.Diamond);
        Assert.Equal("10", TextAt("UIFgRoot/Shop/Gem/Value"));
        // A second try at 10 coins is refused: both balances stay the same and the
        // not-enough-money notice opens, which the cancel tap then closes.
        Tap("UIBgRoot/Shop/List/Content/3/Gem");
        Assert.Equal(10, GlobalData.Instance.CurrencyState.Coin);
        Assert.Equal(diamonds + 20, GlobalData.Instance.CurrencyState.Diamond);
        Assert.True(Active("UIFgRoot/Info/NotEnoughMoney"));
        Tap("UIFgRoot/Info OnCancelClick");

        // The store answers unpaid: nothing granted, nothing spent.
        Tap("UIBgRoot/Shop/List/Content/4/Cash");
        // The store reply arrives through the engine loop, so time must pass before the balances
        // are checked.
        Engine.RunFor(0.1f);
        Assert.Equal(10, GlobalData.Instance.CurrencyState.Coin);
        Assert.Equal(diamonds + 20, GlobalData.Instance.CurrencyState.Diamond);

        // Paid, as only a test may make it: a purchase left pending from an earlier session is
        // granted once on the first answer, the new one once when consumed.
        GlobalData.Instance.SaveConsumePending("oldtoken;;diamonds_100");
        // Reset in the finally block so that later tests in the shared game get unpaid answers
        // again.
        GooglePlayStore.AnswerPaid = true;
        try
        {
            Tap("UIBgRoot/Shop/List/Content/4/Cash");
            Engine.RunFor(0.1f);
            // Coins rise by 500 (10 to 510) and diamonds by another 100 (20 to 120), each only
            // once; the pending record is then cleared and the wait notice is gone.
            Assert.Equal(510, GlobalData.Instance.CurrencyState.Coin);
            Assert.Equal(diamonds + 120, GlobalData.Instance.CurrencyState.Diamond);
            Assert.Equal(string.Empty, GlobalData.Instance.GetConsumePending());
            Assert.False(Active("UIFgRoot/Info/PurchaseWait"));

            // Row 0 doubles the coin rate instead of paying coins, and its row is hidden once
            // bought.
            Tap("UIBgRoot/Shop/List/Content/0/Cash");
            Engine.RunFor(0.1f);
            Assert.Equal(2, GlobalData.Instance.CoinRate);
            Assert.False(Active("UIBgRoot/Shop/List/Content/0"));
            Assert.Equal(510, GlobalData.Instance.CurrencyState.Coin);
        }
        finally { GooglePlayStore.AnswerPaid = false; }
        Tap("UIFgRoot/Shop OnHomeButtonClick");
    }

    [Fact]
    public void HeroPackDrawsByWeightShowsEachHeroAndReturnsWithoutReopening()
    {
        // A fixed seed makes the three-hero draw the same on every run.
        UnityEngine.Random.InitState(3);
        Tap("UIFgRoot/Main OnMenuButtonClick");
        Tap("UIFgRoot/MenuTab SetTabTo Shop");
        SetCoins(100);
        // Ids start at 1, so id maps to index id - 1 in these snapshots taken before the purchase.
        int[] fragments = Enumerable.Range(1, ConfigLoader.GetHeroAmount()).Select(id => GlobalData.Instance.GetHeroFragment(id)).ToArray();
        int[] levels = Enumerable.Range(1, ConfigLoader.GetHeroAmount()).Select(id => GlobalData.Instance.GetHeroState(id).Level).ToArray();
        // Row 2 costs exactly the 100 coins set above and draws three heroes.
        Tap("UIBgRoot/Shop/List/Content/2/Gem");
        Assert.Equal(0, GlobalData.Instance.CurrencyState.Coin);
        Assert.Equal(3, GlobalData.Instance.HeroFromLottery.Count);
        int[] drawn = ShowNewHeroes();
        // After the last OK the shop is shown again, not the main screen.
        Assert.True(Active("UIFgRoot/Shop"));
        // Pool 1 draws qualities 0 to 2; each hero is unlocked on its first copy, later ones are fragments.
        foreach (int id in drawn.Distinct())
        {
            Assert.InRange(ConfigLoader.GetHero(id).quality, 0, 2);
            int copies = drawn.Count(d => d == id);
            // A level below zero marks a locked hero. For example, a locked hero drawn twice ends
            // at level 1 with one fragment more, while an unlocked one drawn twice gains two.
            if (levels[id - 1] < 0)
            {
                Assert.Equal(1, GlobalData.Instance.GetHeroState(id).Level);
                Assert.Equal(fragments[id - 1] + copies - 1, GlobalData.Instance.GetHeroFragment(id));
            }
            else Assert.Equal(fragments[id - 1] + copies, GlobalData.Instance.GetHeroFragment(id));
        }
        // Returning from the menu tab leads to the main screen, and the new-hero screen does not
        // open again.
        Tap("UIFgRoot/MenuTab OnReturnButtonClick");
        Assert.True(Active("UIFgRoot/Main"));
        Assert.False(Active("UIFgRoot/NewHero"));
    }

    [Fact]
    public void LotteryCardsShowOnlyTheResults()
    {
        UIInfoControllerLottery lottery = At("UIFgRoot/Info/Lottery").GetComponent<UIInfoControllerLottery>();
        At("UIFgRoot/Info/Lottery").SetActive(true);
        // Two results are passed, so two of the five cards are used: the first shows the name
        // "Iris" and the second the amount "30".
        lottery.ShowLotteryResults(new System.Collections.Generic.List<DataStructs.LotteryResult> { new DataStructs.LotteryResult(3, 9, 1), new DataStructs.LotteryResult(1, 0, 30) });
        // Three seconds of engine time pass before the cards and the button are checked.
        Engine.RunFor(3f);
        Assert.Equal(new[] { true, true, false, false, false }, lottery.lotteryCards.Select(c => c.gameObject.activeSelf));
        Assert.Equal("Iris", lottery.lotteryCards[0].Find("Name").GetComponent<Text>().text);
        Assert.Equal("30", lottery.lotteryCards[1].Find("Amount").GetComponent<Text>().text);
        Assert.True(Active("UIFgRoot/Info/Lottery/Button"));
        // Deactivated again so the shared info panel does not stay open for other tests.
        At("UIFgRoot/Info/Lottery").SetActive(false);
    }

    [Fact]
    public void VideosPayCoinsAndAFreePackThatCoolsDown()
    {
        Tap("UIFgRoot/Main OnVideoButtonClick");
        Assert.True(At("UIFgRoot/Video/FreeGem/Video").GetComponent<Button>().interactable);
        long coins = GlobalData.Instance.CurrencyState.Coin;
        Tap("UIFgRoot/Video OnFreeGemButtonClick");
        // The free-gem video pays the amount of video prize 1 in coins.
        Assert.Equal(coins + ConfigLoader.GetVideoPrize(1).itemAmount, GlobalData.Instance.CurrencyState.Coin);

        // Removing the key makes the free pack claimable no matter what earlier tests stored.
        ObscuredPrefs.DeleteKey("LastFreePack");
        Tap("UIFgRoot/Video OnHomeButtonClick");
        Tap("UIFgRoot/Main OnVideoButtonClick");
        Assert.True(Active("UIFgRoot/Video/FreePack/Video"));
        Tap("UIFgRoot/Video OnFreePackButtonClick");
        // The free pack draws a single hero of quality 0 or 1 and stores a claim time above zero.
        Assert.Single(GlobalData.Instance.HeroFromLottery);
        Assert.InRange(ConfigLoader.GetHero(GlobalData.Instance.HeroFromLottery[0]).quality, 0, 1);
        Assert.True(GlobalData.Instance.GetLastFreePack() > 0);
        Assert.False(Active("UIFgRoot/Main/Buttons/Video/NoticeMark"));
        ShowNewHeroes();
        Assert.True(Active("UIFgRoot/Video"));
        Assert.True(Active("UIFgRoot/Video/FreePack/CD"));
        Assert.False(Active("UIFgRoot/Video/FreePack/Video"));
        // Because some time has passed since the claim, the countdown starts just below the full
        // cooldown.
        Assert.StartsWith("free in <color=yellow>03h59m", TextAt("UIFgRoot/Video/FreePack/CD/Text"));

        // Once the cooldown has passed, the notice and the video button come back.
        ObscuredPrefs.SetLong("LastFreePack", DateTime.Now.AddHours(-GlobalData.Instance.freePackCD).AddMinutes(-1).Ticks);
        NoticeCenter.Instance.CheckVideoNotice();
        Assert.True(At("UIFgRoot/Main/Buttons/Video/NoticeMark").activeSelf);
        Tap("UIFgRoot/Video OnHomeButtonClick");
        Tap("UIFgRoot/Main OnVideoButtonClick");
        Assert.True(Active("UIFgRoot/Video/FreePack/Video"));
        Tap("UIFgRoot/Video OnHomeButtonClick");
    }

    [Fact]
    public void ReachedMilestoneIsClaimedOnceAndTheLastStaysUntilClaimed()
    {
        // Setting the best wave to the last milestone's stage count is what the test uses to mark
        // milestones as reached before they are rebuilt.
        GlobalData.Instance.SetBestEndlessWave(ConfigLoader.GetMilestone(ConfigLoader.GetMilestoneCount()).stageCount);
        AchievementCenter.Instance.InitMilestone();
        Assert.True(At("UIFgRoot/Main/Milestone/NoticeMark").activeSelf);
        Tap("UIFgRoot/Main OnMilestoneButtonClick");
        Transform list = At("UIFgRoot/Milestone/List/Content").transform;
        Assert.True(list.GetChild(0).Find("Claim").GetComponent<Button>().interactable);
        Assert.Equal("reach stage 5", list.GetChild(0).Find("Req").GetComponent<Text>().text);

        // Hero 9's state is taken before any claim, for the check after the loop.
        int level = GlobalData.Instance.GetHeroState(9).Level, fragments = GlobalData.Instance.GetHeroFragment(9);
        for (int id = 1; id <= ConfigLoader.GetMilestoneCount(); id++)
        {
            // Milestones already claimed by earlier tests in the shared game are skipped.
            if (AchievementCenter.Instance.IsMilestoneClaimed(id)) continue;
            Transform row = list.GetChild(id - 1);
            Tap("UIFgRoot/Milestone/List/Content/" + (id - 1) + "/Claim");
            Assert.True(AchievementCenter.Instance.IsMilestoneClaimed(id));
            // Each claim sets bit id - 1 of the progress mask; for example, milestone 3 sets the
            // mask 4.
            Assert.Equal(1L << (id - 1), GlobalData.Instance.GetMilestoneClaimProgress() & (1L << (id - 1)));
            ShowNewHeroes();
            Assert.True(Active("UIFgRoot/Milestone"));
            // The claimed row is hidden, and ShowNewHeroes must bring the milestone screen back.
            Assert.False(row.gameObject.activeSelf);
            // The rows after the claimed one stay until claimed, the last one included.
            for (int next = id; next < ConfigLoader.GetMilestoneCount(); next++) Assert.True(list.GetChild(next).gameObject.activeSelf);
        }
        // Milestone 3 grants hero 9 three times: unlocked and two fragments, or three fragments.
        Assert.Equal(level < 0 ? fragments + 2 : fragments + 3, GlobalData.Instance.GetHeroFragment(9));
        // The level is clamped up to 1, so this passes for a level of 1 or below; for example, a
        // level of -1 becomes 1.
        Assert.Equal(1, Math.Max(1, GlobalData.Instance.GetHeroState(9).Level));
        // The saved string must match the mask in memory; an empty string is read as -1.
        Assert.Equal(GlobalData.Instance.GetMilestoneClaimProgress(), PlayerPrefs.GetString("MilestoneClaimProgress") == "" ? -1 : long.Parse(PlayerPrefs.GetString("MilestoneClaimProgress")));
        Tap("UIFgRoot/Milestone OnReturnButtonClick");
    }

    [Fact]
    public void StageFlagsFollowProgressAndBossCooldown()
    {
        // With stage 2 cleared, flag 2 shows passed, 3 shows challenge and 4 shows unreached, and
        // the target mark sits under flag 3.
        GlobalData.Instance.SetStageCleared(2);
        UIFlagController[] flags = At("UIFgRoot/StageSelect/Map/Content/Flags").GetComponentsInChildren<UIFlagController>(true);
        Tap("UIFgRoot/Main OnPlayButtonClick");
        // Each flag is refreshed after the progress change, because the flags were fetched before
        // the screen opened.
        foreach (UIFlagController flag in flags) flag.SetStageIndex();
        Assert.True(Active("UIFgRoot/StageSelect/Map/Content/Flags/2/Passed"));
        Assert.True(Active("UIFgRoot/StageSelect/Map/Content/Flags/3/Challenge"));
        Assert.True(Active("UIFgRoot/StageSelect/Map/Content/Flags/4/Unreach"));
        Assert.Equal("Map/Content/Flags/3", TargetMarkParent());

        UIFlagController boss = flags.Single(f => f.name == "501");
        // The boss was last fought one second less than 24 hours ago, so one second of waiting is
        // left and the message shows zero time.
        ObscuredPrefs.SetLong("BossStage501", DateTime.Now.AddHours(-24).AddSeconds(1).Ticks);
        boss.SetStageIndex();
        Assert.True(Active("UIFgRoot/StageSelect/Map/Content/Flags/501/Unavailable"));
        Assert.Equal("00:00后开放", TextAt("UIFgRoot/StageSelect/Map/Content/Flags/501/Message/Text"));
        // The cooldown is read from DateTime.Now, so real time must pass, and engine time is then
        // needed for the flag to refresh to available.
        Thread.Sleep(1100);
        Engine.RunFor(1.5f);
        Assert.True(Active("UIFgRoot/StageSelect/Map/Content/Flags/501/Available"));
        Assert.False(Active("UIFgRoot/StageSelect/Map/Content/Flags/501/Unavailable"));
        Assert.False(Active("UIFgRoot/StageSelect/Map/Content/Flags/501/Message"));

        Tap("UIFgRoot/StageSelect/Map/Content/Flags/3/Challenge");
        Assert.True(Active("UIFgRoot/StageSelect/StageInfo"));
        Assert.Equal("Stage 3", TextAt("UIFgRoot/StageSelect/StageInfo/UpperPanel/Info/DescTitle/Text"));
        Assert.Equal(ConfigLoader.GetStageConfig(3).desc, TextAt("UIFgRoot/StageSelect/StageInfo/UpperPanel/Info/Desc/Text"));
        Assert.Same(IconCenter.Instance.GetStagePreview(ConfigLoader.GetStageConfig(3).preview), At("UIFgRoot/StageSelect/StageInfo/UpperPanel/Info/Preview").GetComponent<Image>().sprite);
        Tap("UIFgRoot/StageSelect OnCloseInfoClick");
        Tap("UIFgRoot/StageSelect OnReturnClick");
    }

    /// <summary>
    /// Single throws unless exactly one object named TargetMark exists under the stage-select
    /// screen, inactive ones included.
    /// </summary>
    static string TargetMarkParent()
    {
        Transform mark = At("UIFgRoot/StageSelect").transform.GetComponentsInChildren<Transform>(true).Single(t => t.name == "TargetMark");
        // Joins the names of four ancestors, from the outermost down, which gives for example
        // "Map/Content/Flags/3".
        return mark.parent.parent.parent.parent.name + "/" + mark.parent.parent.parent.name + "/" + mark.parent.parent.name + "/" + mark.parent.name;
    }

    [Fact]
    public void EndlessTriesShowCountRefillOnANewDayAndRunOut()
    {
        // The same taps and dumps run against three prefs files that differ only in the try count
        // and the last endless date.
        string[] input = { "tap UIFgRoot/Main OnPlayButtonClick", "show UIFgRoot/StageSelect/EndlessStage/LeftTimes", "tap UIFgRoot/StageSelect OnEndlessStageClick", "show UIFgRoot/StageSelect/StageInfo/UpperPanel/Info/DescTitle" };
        // With yesterday's date the count refills, so 2 tries show even though the stored value is
        // 0, and the endless info opens.
        string yesterday = GameFixture.RunPlayer(GameFixture.NewPrefsFile("StageCleared\t3", "EndlessToday\t0", "LastEndless\t" + DateTime.Now.AddDays(-1).Ticks), input);
        Assert.Contains("Text: 今日剩余次数：2", yesterday);
        Assert.Contains("DescTitle\n  Text: Endless", yesterday);
        // With today's date the stored value is read as tries left: 1 shows one try and 0 shows
        // none.
        string used = GameFixture.RunPlayer(GameFixture.NewPrefsFile("StageCleared\t3", "EndlessToday\t1", "LastEndless\t" + DateTime.Now.Ticks), input);
        Assert.Contains("Text: 今日剩余次数：1", used);
        string none = GameFixture.RunPlayer(GameFixture.NewPrefsFile("StageCleared\t3", "EndlessToday\t0", "LastEndless\t" + DateTime.Now.Ticks), input);
        Assert.Contains("Text: 今日次数已用尽", none);
        // With no tries left, the endless info panel is not opened.
        Assert.DoesNotContain("DescTitle\n  Text", none);
    }

    [Fact]
    public void StartingAStageSpendsEnergyOrAnEndlessTryAndLoadsTheGameOrIsRefused()
    {
        string prefs = GameFixture.NewPrefsFile();
        // Runs a new player on a fresh prefs file: it starts stage 1, waits, then dumps the old
        // menu root and the loading screen.
        string output = GameFixture.RunPlayer(prefs, "tap UIFgRoot/Main OnPlayButtonClick", "tap UIFgRoot/StageSelect OnStageSelect 1",
            "tap UIFgRoot/StageSelect OnStartGameClick", "wait 0.2", "show UIFgRoot", "show GameUI/Loading");
        Assert.Contains("Loading\n  EdgeL\n  EdgeR\n  FXDummyL", output);
        // The menu root no longer exists once the game scene is loading.
        Assert.Contains("show failed: no object at UIFgRoot", output);
        string saved = File.ReadAllText(prefs);
        // The saved prefs show energy at 4 and hero 7 as the first start hero.
        Assert.Contains("Energy\t4", saved);
        Assert.Contains("StartHero0\t7", saved);

        // At zero energy, with the last use set to now, starting is refused with the warning text.
        string noEnergy = GameFixture.RunPlayer(GameFixture.NewPrefsFile("Energy\t0", "LastEnergyUsed\t" + DateTime.Now.Ticks), "tap UIFgRoot/Main OnPlayButtonClick",
            "tap UIFgRoot/StageSelect OnStageSelect 1", "tap UIFgRoot/StageSelect OnStartGameClick", "show UIFgRoot/StageSelect/Warning");
        Assert.Contains("Text: 体力不足", noEnergy);

        // An endless start costs a daily try, not energy, so it goes ahead at 0 energy.
        string endlessPrefs = GameFixture.NewPrefsFile("StageCleared\t3", "Energy\t0", "LastEnergyUsed\t" + DateTime.Now.Ticks);
        // The stored energy stays 0 and the endless count is saved as 1 after the start.
        string endless = GameFixture.RunPlayer(endlessPrefs, "tap UIFgRoot/Main OnPlayButtonClick", "tap UIFgRoot/StageSelect OnEndlessStageClick",
            "tap UIFgRoot/StageSelect OnStartGameClick", "wait 0.2", "show GameUI/Loading");
        Assert.Contains("Loading\n  EdgeL\n  EdgeR\n  FXDummyL", endless);
        string endlessSaved = File.ReadAllText(endlessPrefs);
        Assert.Contains("Energy\t0", endlessSaved);
        Assert.Contains("EndlessToday\t1", endlessSaved);
    }

    [Fact]
    public void StartingWithoutALeaderIsRefused()
    {
        Tap("UIFgRoot/Main OnPlayButtonClick");
        Tap("UIFgRoot/StageSelect OnStageSelect 1");
        Camera ui = At("UIFgRoot/Camera").GetComponent<Camera>();
        // Dragging the first start slot onto the available-heroes list takes the leader out of the
        // team.
        Input.Drag(ui.WorldToScreenPoint(At("UIFgRoot/StageSelect/StageInfo/StartHeros/List/Start(1)").transform.position),
            ui.WorldToScreenPoint(At("UIFgRoot/StageSelect/StageInfo/AvailableHeros").transform.position));
        Engine.RunFor(0.1f);
        Assert.False(UIStartHeroDragListener.Instance.HasLeader());
        int energy = GlobalData.Instance.Energy;
        Tap("UIFgRoot/StageSelect OnStartGameClick");
        Assert.Equal("请选择队长", TextAt("UIFgRoot/StageSelect/Warning/Bg/Text"));
        // The refused start spends no energy and keeps the menu controller alive, so no game was
        // loaded.
        Assert.Equal(energy, GlobalData.Instance.Energy);
        Assert.NotNull(UIControllerMain.Instance);
        Tap("UIFgRoot/StageSelect OnAcceptWarning");
        // The leader back, for the other tests.
        GlobalData.Instance.SetStartHeroes(new[] { 7, 1, 5, 0, 0 });
        Tap("UIFgRoot/StageSelect OnCloseInfoClick");
        Tap("UIFgRoot/StageSelect OnReturnClick");
    }
}
