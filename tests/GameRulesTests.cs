/*
 * Checks game-scene rules on the single game that the "Game" collection shares, driving its real
 * controllers through their singletons, Engine.Send for message methods and Engine.RunFor for
 * simulated time. Each GameRulesTests case gets its own additive load of the "Game" scene with
 * stage 1 selected. Dispose then stops play, destroys every root that load added plus any object
 * the test put into _scene, and clears the stage again. ProgressMaskTests reads and sets the
 * tutorial and milestone masks of the shared game, then plays a whole stage in a child player with
 * a PlayerPrefs file of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataStructs;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the game scene rests on, through its real classes: the "Game" scene stand-in is loaded
/// beside the menu for its singletons, and removed after each test.
/// </summary>
[Collection("Game")]
public class GameRulesTests : IDisposable
{
    /// <summary>
    /// Objects Dispose destroys: the roots the load added and any a test appends; objects a test
    /// makes and does not add here outlive it unless it destroys them.
    /// </summary>
    readonly List<GameObject> _scene;

    public GameRulesTests()
    {
        // The first game's tutorial is taken in the stage run below, so here play starts once the GUI is ready.
        TutorialCenter.Instance.FinishTutorial((int)GlobalEnum.Tutorial.BasicMove);
        // Selects stage 1 before the load; the loot test reads this stage's config, and Dispose
        // sets it back to -1.
        GlobalData.Instance.SetStageSelected(1);
        // Root count before the load, so the roots it adds can be told apart afterwards.
        int before = Engine.Roots().Count;
        AsyncOperation load = Application.LoadLevelAdditiveAsync("Game");
        while (!load.isDone) Engine.Step();
        // The pools' load, the hand-off to the lineup and the start after the backdrop's 2.1 s.
        Engine.RunFor(3.5f);
        // Skip relies on Engine.Roots listing roots in creation order, with the load's roots after
        // the ones counted above.
        _scene = Engine.Roots().Skip(before).ToList();
    }

    public void Dispose()
    {
        // Play stops first so the next test starts with it off; tests that need it call
        // SetGaming(true) themselves.
        GameController.Instance.SetGaming(false);
        foreach (GameObject root in _scene) UnityEngine.Object.Destroy(root);
        // Destroy only queues the roots; this Step lets the queue run, so the next test's load
        // counts roots without them.
        Engine.Step();
        // GlobalData outlives the test in the shared game, so the selection made in the
        // constructor is undone here.
        GlobalData.Instance.SetStageSelected(-1);
    }

    [Fact]
    public void LoadingAnimFollowsThePoolsLoad()
    {
        Transform loading = GameObject.Find("GameUI").transform.Find("Loading");
        Transform anim = loading.Find("LoadingAnim");
        // With the anim placed on the left edge first, only the loader's frame below can carry it
        // the 0.1 past EdgeL that the check asks for.
        anim.localPosition = loading.Find("EdgeL").localPosition;
        // The loader reports its ratio each frame while it is active: the pools are loaded, so the
        // ratio is above 0 and the anim off the left edge.
        StageLoader.Instance.gameObject.SetActive(true);
        // One frame of the loader while it is active.
        Engine.Step();
        // Switched off again so it reports in no later frame.
        StageLoader.Instance.gameObject.SetActive(false);
        Assert.InRange(anim.localPosition.x, loading.Find("EdgeL").localPosition.x + 0.1f, loading.Find("EdgeR").localPosition.x);
    }

    [Fact]
    public void WaitingHeroesWhoseTerrainIsGoneAreAllDestroyed()
    {
        // The lineup's two followers die and go back to the pool, from where the loot takes them.
        Transform heroes = GameObject.Find("Heroes").transform;
        // GetSecondHeroInTeam is asked again each pass, so the second kill takes the follower that
        // moved up.
        for (int i = 0; i < 2; i++) HeroLeaderController.Instance.GetSecondHeroInTeam().GetComponent<HeroController>().KillSelf();
        Engine.RunFor(0.6f);
        Transform terrain = new GameObject("Terrain").transform;
        // Each call takes one hero from the pool into Wait at this terrain; two calls give the two
        // waiting heroes counted next.
        for (int i = 0; i < 2; i++) StageController.Instance.LootWaitingHeroAt(terrain);
        Assert.Equal(2, heroes.Find("Wait").childCount);
        UnityEngine.Object.Destroy(terrain.gameObject);
        // The Step carries out the queued Destroy, so the heroes' terrain compares equal to null
        // by the time they are destroyed.
        Engine.Step();
        StageController.Instance.DestroyAllWaitingHeroes();
        Assert.Equal(0, heroes.Find("Wait").childCount);
        // Both destroyed waiting heroes end in the pool: 2 out of Wait, 2 into Pool.
        Assert.Equal(2, heroes.Find("Pool").childCount);
    }

    [Fact]
    public void FollowersKeepTheirPlaceInTheColumn()
    {
        HeroLeaderController team = HeroLeaderController.Instance;
        Transform heroes = GameObject.Find("Heroes").transform;
        float gap = GlobalData.Instance.critterGap;
        // A follower past the turn points that is within a frame's step of the leader stops on it.
        GameController.Instance.SetGaming(true);
        HeroController follower = team.GetSecondHeroInTeam().GetComponent<HeroController>();
        // An index equal to the list's count puts the follower past every turn point.
        follower.SetWaypointIndex(team.WaypointList.Count);
        // 0.01 behind the leader on z, less than a frame's step, so one LateUpdate should land it
        // exactly on the leader.
        follower.transform.position = team.transform.position - new Vector3(0, 0, 0.01f);
        // Sends one LateUpdate straight to the follower, without a full engine frame.
        Engine.Send(follower, "LateUpdate");
        Assert.Equal(team.transform.position, follower.transform.position);

        // A joining hero lines up one gap behind a tail that has not reached the first turn point,
        // on the tail's way even when the leader has turned since.
        follower.KillSelf();
        Engine.RunFor(0.6f);
        // Play is stopped so the positions set by hand below stay put until the check.
        GameController.Instance.SetGaming(false);
        // The leader now faces Right, so the check below shows the joining hero follows the tail's
        // way, not the leader's.
        team.GetLeader().GetComponent<HeroController>().SetDirection(GlobalEnum.DirectionEnum.Right);
        Transform tail = heroes.Find("Team").GetChild(heroes.Find("Team").childCount - 1);
        Waypoint first = team.WaypointList[0];
        tail.GetComponent<HeroController>().SetWaypointIndex(0);
        // The tail sits 1 unit short of the first turn point, along that point's direction.
        tail.position = first.Position - GlobalMethods.GetDirectionVector(first.Direction) * 1f;
        Transform joining = heroes.Find("Pool").GetChild(0);
        team.AddWaitingHero(joining);
        // The joining hero goes one gap further back on the same line, 1 + gap short of the turn
        // point; with a gap of 0.5 that is 1.5.
        Assert.Equal(first.Position - GlobalMethods.GetDirectionVector(first.Direction) * (1f + gap), joining.position);
    }

    [Fact]
    public void PartySkillPicksDistinctMembersUpToTheWholePartyAndLeavesThePartyList()
    {
        // Skill 201 searches the caster's own side for 5 targets, more than the party of 3.
        SkillController skill = HeroLeaderController.Instance.GetLeader().Find("Skill").GetComponent<SkillController>();
        skill.SetSkill(201);
        List<GameObject> party = HeroLeaderController.Instance.GetHeroList();
        // Party size is taken before the cast, to check that every member was picked once and that
        // the list kept its length.
        int members = party.Count;
        List<GameObject> targets = null;
        // The delegate copies the list it is handed, so whatever the skill does to that list
        // afterwards leaves the checks alone.
        skill.AttachSkillCastDelegate(list => targets = new List<GameObject>(list));
        GameObject search = skill.transform.Find("TargetSearcher/Party").gameObject;
        // The searcher is switched off, given a Random HeroMember and switched on again, so the
        // HeroMember is in place before the searcher becomes active.
        search.SetActive(false);
        search.AddComponent<HeroMember>().searchType = GlobalEnum.HeroMemberSearchType.Random;
        search.SetActive(true);
        // As many distinct targets as members: with 5 asked for and 3 in the party, all 3 are
        // picked once each.
        Assert.Equal(members, targets.Distinct().Count());
        Assert.Equal(members, party.Count);
        // The searcher is expected to have switched itself off after the cast.
        Assert.False(search.activeSelf);
    }

    [Fact]
    public void HpBarShownAgainLastsItsWholeTimeThenFades()
    {
        GameObject hero = HeroLeaderController.Instance.GetLeader().gameObject;
        GameUIController.Instance.ShowHpBarOver(hero);
        // Single takes the one active bar under HpBarRoot and throws if there are none or several.
        Transform bar = GameObject.Find("GameUI").transform.Find("HpBarRoot").Cast<Transform>().Single(b => b.gameObject.activeSelf);
        Engine.RunFor(1.5f);
        GameUIController.Instance.ShowHpBarOver(hero);
        // At 3.0 s the bar is 3.0 s past its first show but only 1.5 s past the second, and it
        // must still be on.
        Engine.RunFor(1.5f);
        Assert.True(bar.gameObject.activeSelf);
        // At 4.1 s it is 2.6 s past the second show, and the bar must be off.
        Engine.RunFor(1.1f);
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void GameEndClosesTheGatesAndAReviveFacesTheColumnTheGatesWay()
    {
        // The next gate block's child named Gate, which holds the Gate script and its BoxCollider.
        Gate next = StageBlockManager.Instance.GetNextGate().Find("Gate").GetComponent<Gate>();
        StageBlockManager.Instance.OpenNextGate();
        Assert.True(next.GetComponent<BoxCollider>().enabled);
        // At the end the gates close, and a closed gate's area sends no trigger.
        StageController.Instance.OnGameEnd(false);
        Assert.False(next.GetComponent<BoxCollider>().enabled);

        // The column comes back at the gate, heading where it faces: 350° is straight up.
        StageController.Instance.GetLastGate().eulerAngles = new Vector3(0, 350, 0);
        GameController.Instance.OnRevive();
        // 1.1 s lets the revive bring play back.
        Engine.RunFor(1.1f);
        Assert.True(GameController.Instance.IsGaming);
        Assert.Equal(GlobalEnum.DirectionEnum.Up, HeroLeaderController.Instance.GetLastWaypoint().Direction);
    }

    [Fact]
    public void KeyThatHitTheGateIsNotCollectedAgainWhileItCloses()
    {
        // The key prefab's script, on a pooled key, as the prefab carries it.
        Transform key = GameObject.Find("CollectableController").transform.Find("Key").GetChild(0);
        // The sends below go to this Key instance.
        Key script = key.gameObject.AddComponent<Key>();
        CollectableController.Instance.GenerateKeyAt(StageBlockManager.Instance.GetCurrentStageBlock());
        // The collider's layer is set in the initializer; a collider on the Wall layer stands for
        // the gate.
        Collider gate = new GameObject("GateCollider") { layer = LayerMask.NameToLayer("Wall") }.AddComponent<BoxCollider>();
        gate.transform.SetParent(StageBlockManager.Instance.GetNextGate());
        Collider leader = new GameObject("Contactor") { layer = (int)GlobalEnum.GameLayer.HeroContactor }.AddComponent<BoxCollider>();
        leader.transform.SetParent(HeroLeaderController.Instance.GetLeader());
        // Engine.Send calls OnTriggerEnter directly with the collider, with no physics in between;
        // the leader's touch starts the flight that FlyFx shows.
        Engine.Send(script, "OnTriggerEnter", leader);
        Assert.True(key.Find("FlyFx").gameObject.activeSelf);
        Engine.Send(script, "OnTriggerEnter", gate);
        // After the gate hit, a second touch by the leader must not start FlyFx again.
        Engine.Send(script, "OnTriggerEnter", leader);
        Assert.False(key.Find("FlyFx").gameObject.activeSelf);
        // 1.1 s later the key itself is off.
        Engine.RunFor(1.1f);
        Assert.False(key.gameObject.activeSelf);
    }

    [Fact]
    public void CritterDamageHealingAndReductionWithAndWithoutTheHeroBonus()
    {
        // Hero 7 at level 1 with no bonus; for a MaxHp of 100 the steps below give 75, then 75 +
        // 10 = 85, then a cap at 100, then a floor at 0.
        CritterProperty plain = new CritterProperty(GlobalEnum.CritterType.Hero, 7, 1);
        int max = plain.MaxHp;
        plain.ModifyCurrentHp(-25);
        Assert.Equal(max - 25, plain.CurrentHp);
        plain.ModifyCurrentHpInPercentage(0.1f);
        Assert.Equal(max - 25 + Mathf.FloorToInt(max * 0.1f), plain.CurrentHp);
        plain.ModifyCurrentHpInPercentage(1f);
        Assert.Equal(max, plain.CurrentHp);
        plain.ModifyCurrentHp(-10 * max);
        Assert.Equal(0, plain.CurrentHp);

        // Hero-set bonus: +20% hp, def 0.6 is a damage reduction of 0.2.
        CritterProperty bonus = new CritterProperty(GlobalEnum.CritterType.Hero, 7, 1) { PropertyMod = new HeroPropertyMod(0.1f, 0.6f, 0.2f) };
        bonus.ApplyPropertyMod();
        // The third bonus value gives +20% hp and the first gives +10% attack, each floored.
        Assert.Equal(max + Mathf.FloorToInt(max * 0.2f), bonus.MaxHp);
        Assert.Equal(plain.AttackPower + Mathf.FloorToInt(plain.AttackPower * 0.1f), bonus.AttackPower);
        // ResetHp fills to the raised MaxHp, so the hits below start from full.
        bonus.ResetHp();
        bonus.ModifyCurrentHp(-10);
        // def 0.6 means 0.6 / 3 = 0.2 off each hit: 10 × 0.8 = 8.
        Assert.Equal(bonus.MaxHp - 8, bonus.CurrentHp);
        bonus.ModifyCurrentHpInPercentage(-0.5f);
        // The same 0.2 is added to a percentage change, so -0.5 becomes -0.3 of MaxHp before the
        // floor.
        Assert.Equal(bonus.MaxHp - 8 + Mathf.FloorToInt(bonus.MaxHp * (-0.5f + 0.6f / 3f)), bonus.CurrentHp);
        // Whatever the reduction, a hit deals at least 1, and a reduced percentage never heals.
        CritterProperty armoured = new CritterProperty(GlobalEnum.CritterType.Hero, 7, 1) { PropertyMod = new HeroPropertyMod(0, 3f, 0) };
        armoured.ApplyPropertyMod();
        armoured.ModifyCurrentHp(-10);
        // def 3 gives 3 / 3 = 1, a whole reduction, and the hit still takes 1.
        Assert.Equal(armoured.MaxHp - 1, armoured.CurrentHp);
        armoured.ModifyCurrentHpInPercentage(-0.5f);
        // -0.5 + 1 = +0.5 would heal; the check expects the hp left as it was.
        Assert.Equal(armoured.MaxHp - 1, armoured.CurrentHp);

        // Monsters: stats from the monster row, canAttack 0 means it attacks; a copy keeps the level.
        CritterProperty monster = new CritterProperty(GlobalEnum.CritterType.Monster, 1, 3) { PropertyMod = new HeroPropertyMod(0, 0, 0) };
        // Level 3 adds two steps of hpPerLevel to baseHp, and the cast cuts the sum to int.
        Assert.Equal((int)(ConfigLoader.GetMonster(1).baseHp + 2 * ConfigLoader.GetMonster(1).hpPerLevel), monster.MaxHp);
        Assert.True(monster.CanAttack);
        Assert.Equal(3, monster.Level);
        // The copy constructor gives the same MaxHp.
        Assert.Equal(monster.MaxHp, new CritterProperty(monster).MaxHp);
    }

    [Fact]
    public void TeamBuffersExpireAndSwitchTheirStateAndIconOff()
    {
        HeroLeaderController team = HeroLeaderController.Instance;
        Transform icons = GameObject.Find("StateIcons").transform;
        GameController.Instance.SetGaming(true);
        team.SetShield(true, -(int)GlobalEnum.CollectableItemType.Shield);
        team.SetMagnet(true, -(int)GlobalEnum.CollectableItemType.Magnet);
        Assert.True(team.TeamState.IsShielded);
        Assert.True(team.transform.Find("Effects/Shield").gameObject.activeSelf);
        // The shield's icon sits under Active while it runs.
        Assert.Equal("Active", icons.Find("Active/Shield").parent.name);
        Assert.True(icons.Find("Active/Magnet").gameObject.activeSelf);

        // A longer shield replaces the running one; a shorter one is dropped.
        Engine.RunFor(4f);
        // A 2 s shield is added 4 s in, while the first one is still running.
        team.GetComponent<TeamBufferController>().AddBuffer((int)GlobalEnum.TeamBufferEffectType.Shield, 2f);
        // 8.6 s after the start and 4.6 s after the 2 s add, every buffer, effect and icon is
        // expected to be off.
        Engine.RunFor(4.1f + 0.5f);
        Assert.False(team.TeamState.IsShielded);
        Assert.False(team.TeamState.IsMagnet);
        Assert.False(team.transform.Find("Effects/Shield").gameObject.activeSelf);
        Assert.False(icons.Find("Pool/Shield").gameObject.activeSelf);
        Assert.False(icons.Find("Pool/Magnet").gameObject.activeSelf);
        // The icon's Animator got Fade as its last trigger.
        Assert.Equal("Fade", icons.Find("Pool/Shield").GetComponent<Animator>().triggers.Last());

        // While play is stopped, buffers do not run down.
        team.SetShield(true, -(int)GlobalEnum.CollectableItemType.Shield);
        GameController.Instance.SetGaming(false);
        // 9 s without play, longer than the 8.6 s that ended the buffers before, and the shield
        // still holds.
        Engine.RunFor(9f);
        Assert.True(team.TeamState.IsShielded);
    }

    [Fact]
    public void LootRollDropsCoinsByTheStageWeights()
    {
        // A fixed seed gives the same 2000 rolls on every run.
        UnityEngine.Random.InitState(11);
        GameObject live = GameObject.Find("CollectableController").transform.Find("Coin").GetChild(0).gameObject;
        Transform spot = new GameObject("Spot").transform;
        _scene.Add(spot.gameObject);
        int drops = 0;
        for (int i = 0; i < 2000; i++)
        {
            GameController.Instance.GetLootAt(spot, Vector3.zero, true);
            // Only the first pooled coin is watched, so it is switched off after each counted drop
            // so that the next roll's drop can be seen.
            if (live.activeSelf) { drops++; live.SetActive(false); }
        }
        ConfigLoader.Stage stage = ConfigLoader.GetStageConfig(1);
        // Only the nothing and coin weights are counted: with 30 and 70 the coin share is 70 / 100
        // = 0.7, and the ±0.04 band is ±80 of the 2000 rolls.
        float expected = (float)stage.lootChanceCoin / (stage.lootChanceNothing + stage.lootChanceCoin);
        Assert.InRange(drops / 2000f, expected - 0.04f, expected + 0.04f);
        // With nothing's weight cleared, every roll drops.
        GameController.Instance.GetLootAt(spot, Vector3.zero, true, mustLoot: true);
        Assert.True(live.activeSelf);
    }

    [Fact]
    public void SkillTakesItsSelectTypeAndTargetsFromTheTable()
    {
        // The layer is the Hero critter type's value; the checks below expect skill 9 to hit
        // Monster and skill 201 to hit Hero.
        GameObject caster = new GameObject("Caster") { layer = (int)GlobalEnum.CritterType.Hero };
        _scene.Add(caster);
        // With the stub's Find, a missing path is made as a placeholder child, so this call only
        // gives the caster a Model child; the result is unused.
        caster.transform.Find("Model");
        // Skill is also a placeholder child made by Find, which then gets the
        // LeaderSkillController.
        LeaderSkillController skill = caster.transform.Find("Skill").gameObject.AddComponent<LeaderSkillController>();
        skill.SetSkill(9);
        Assert.Equal((GlobalEnum.TargetSelectType)ConfigLoader.GetSkill(9).searchTargetSelectType, skill.GetSearchTargetSelectType());
        // Skill 9's row gives All.
        Assert.Equal(GlobalEnum.TargetSelectType.All, skill.GetSearchTargetSelectType());
        Assert.Equal(GlobalEnum.CritterType.Monster, skill.GetHitTargetType());
        skill.SetSkill(201);
        Assert.Equal(GlobalEnum.CritterType.Hero, skill.GetHitTargetType());
        // DamagePercentage is the row's effectRatio as a float.
        Assert.Equal((float)ConfigLoader.GetSkill(201).effectRatio, skill.DamagePercentage);
    }

    [Fact]
    public void PausePanelShowsAndTogglesTheSoundStateThenResumes()
    {
        GameController.Instance.SetGaming(true);
        // The sound setting before the taps; the second SFX tap below puts it back, since
        // GlobalData keeps it for later tests.
        bool mute = GlobalData.Instance.IsSfxMute;
        Program.Run("tap GameUI OnPauseButtonClick");
        Transform pause = GameObject.Find("GameUI").transform.Find("Pause");
        Assert.True(pause.gameObject.activeSelf);
        Assert.False(GameController.Instance.IsGaming);
        // The On icon shows when the sound is not muted.
        Assert.Equal(!mute, pause.Find("SFX/On").gameObject.activeSelf);
        Assert.Equal(!GlobalData.Instance.IsMusicMute, pause.Find("Music/On").gameObject.activeSelf);
        Program.Run("tap GameUI OnSFXButtonClick");
        Assert.Equal(!mute, GlobalData.Instance.IsSfxMute);
        // After one tap mute is flipped, and Off shows when muted.
        Assert.Equal(!mute, pause.Find("SFX/Off").gameObject.activeSelf);
        Program.Run("tap GameUI OnSFXButtonClick");
        Program.Run("tap GameUI OnResumeButtonClick");
        Assert.False(pause.gameObject.activeSelf);
        Assert.True(GameController.Instance.IsGaming);
    }

    [Fact]
    public void WaitingHeroesGetAFreeLabelEachUntilClosed()
    {
        Transform labels = GameObject.Find("GameUI").transform.Find("HeroLabelRoot");
        // Two labels are made from the prefab, both off: one fewer than the three waiting heroes.
        for (int i = 0; i < 2; i++) UnityEngine.Object.Instantiate(StageLoader.Instance.heroLabelPref, labels).SetActive(false);
        Transform first = new GameObject("Waiting1").transform, second = new GameObject("Waiting2").transform, third = new GameObject("Waiting3").transform;
        _scene.AddRange(new[] { first.gameObject, second.gameObject, third.gameObject });
        GameUIController.Instance.ShowHeroLabelOver(first);
        GameUIController.Instance.ShowHeroLabelOver(second);
        // With two labels the third hero gets none; only the first two labels are checked on.
        GameUIController.Instance.ShowHeroLabelOver(third);
        Assert.True(labels.GetChild(0).gameObject.activeSelf);
        Assert.True(labels.GetChild(1).gameObject.activeSelf);
        GameUIController.Instance.CloseHeroLabelOver(first);
        Assert.False(labels.GetChild(0).gameObject.activeSelf);
        // The freed label goes to the next waiting hero.
        GameUIController.Instance.ShowHeroLabelOver(third);
        Assert.True(labels.GetChild(0).gameObject.activeSelf);
        GameUIController.Instance.CloseHeroLabelOver(second);
        GameUIController.Instance.CloseHeroLabelOver(third);
        // With all closed, both labels are off.
        Assert.False(labels.GetChild(0).gameObject.activeSelf || labels.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void SwipeTurnsTheLeaderAndLeavesATurnPointForTheTeam()
    {
        Transform hero = HeroLeaderController.Instance.GetLeader();
        GameController.Instance.SetGaming(true);
        // The column starts heading Up.
        Assert.Equal(GlobalEnum.DirectionEnum.Up, HeroLeaderController.Instance.GetLastWaypoint().Direction);

        Program.Run("swipe right");
        Engine.RunFor(0.1f);
        Assert.Equal(GlobalEnum.DirectionEnum.Right, HeroLeaderController.Instance.GetLastWaypoint().Direction);
        // The leader's first child turns to y 90, to 3 decimal places.
        Assert.Equal(90f, hero.GetChild(0).localEulerAngles.y, 3);
        // Straight back is no turn.
        Program.Run("swipe left");
        Engine.RunFor(0.1f);
        Assert.Equal(GlobalEnum.DirectionEnum.Right, HeroLeaderController.Instance.GetLastWaypoint().Direction);
        Program.Run("swipe up");
        Engine.RunFor(0.1f);
        // From Right, up is a turn and is taken.
        Assert.Equal(GlobalEnum.DirectionEnum.Up, HeroLeaderController.Instance.GetLastWaypoint().Direction);
    }
}

[Collection("Game")]
public class ProgressMaskTests
{
    [Fact]
    public void MilestoneAndTutorialBitsAreKeptPerIdAndSaved()
    {
        // The milestone mask from the shared game's saved data.
        long milestones = GlobalData.Instance.GetMilestoneClaimProgress();
        AchievementCenter.Instance.InitMilestone();
        // A nonzero mask is expected exactly when one of milestones 1 to 3 is claimed.
        Assert.Equal(milestones != 0, AchievementCenter.Instance.IsMilestoneClaimed(1) || AchievementCenter.Instance.IsMilestoneClaimed(2) || AchievementCenter.Instance.IsMilestoneClaimed(3));
        // 65 lies past a 64-bit mask and reads as unclaimed.
        Assert.False(AchievementCenter.Instance.IsMilestoneClaimed(65));

        // Tutorials: bit p of a 64-bit mask, past 63 counted as finished and never stored.
        long before = GlobalData.Instance.GetTutorialProgress();
        TutorialCenter.Instance.FinishTutorial((int)GlobalEnum.Tutorial.ReviveGuide);
        Assert.True(TutorialCenter.Instance.IsTutorialFinish((int)GlobalEnum.Tutorial.ReviveGuide));
        // Finishing sets ReviveGuide's bit and keeps the other bits.
        Assert.Equal(before | 1L << (int)GlobalEnum.Tutorial.ReviveGuide, GlobalData.Instance.GetTutorialProgress());
        // Saved as the mask's decimal text; the literal 37 has to be ReviveGuide's bit for this to
        // match the check above.
        Assert.Equal((before | 1L << 37).ToString(), UnityEngine.PlayerPrefs.GetString("TutorialProgress"));
        // Bit 36 reads straight from the mask and is left untouched by the finish above.
        Assert.Equal((before & 1L << 36) != 0, TutorialCenter.Instance.IsTutorialFinish(36));
        TutorialCenter.Instance.FinishTutorial(64);
        Assert.True(TutorialCenter.Instance.IsTutorialFinish(64));
        // The mask is the same as after ReviveGuide, since 64 sets no bit.
        Assert.Equal(before | 1L << 37, GlobalData.Instance.GetTutorialProgress());
    }

    [Fact]
    public void AStagePlaysFromTheStartThroughTimeUpAndTheResultBackToMain()
    {
        // No lines are given, so no prefs file is written yet and the child starts with no saved
        // values.
        string prefs = GameFixture.NewPrefsFile();
        // Each string is one input line for the child player: taps, waits in seconds, a swipe and
        // show commands, whose printouts the checks below read.
        string output = GameFixture.RunPlayer(prefs, "tap UIFgRoot/Main OnPlayButtonClick", "tap UIFgRoot/StageSelect OnStageSelect 1",
            "tap UIFgRoot/StageSelect OnStartGameClick", "wait 4.5", "show GameUI/Tutorial", "swipe right", "wait 1", "show GameUI/Game/TimeLeft",
            "wait 61", "show GameUI/ReviveConfirm", "tap GameUI OnNoThanksButtonClick", "show GameUI/GameEnd", "tap GameUI OnReturnButtonClick",
            "wait 2", "show UIFgRoot/Main/Best");
        // Any exception text in the output fails the run.
        Assert.DoesNotContain("Exception", output);
        // The first game's tutorial asks for a swipe right; with it the timer runs on.
        Assert.Contains("Tutorial\n  BasicMove\n    Step1\n", output);
        Assert.Contains("TimeLeft: 58.20s", output);
        // At time-up the revive offer shows the price and the balance; no thanks gives the result.
        Assert.Contains("ReviveConfirm\n  Gem\n    Value: 10\n  TotalGem\n    Value: 10", output);
        Assert.Contains("GameEnd\n  Stage: 0\n  Best: best : 0\n  Gem\n    Value: 0", output);
        Assert.Contains("Best\n  Value: 0", output);
        // The child saved to its own file: a mask of 1 is bit 0 alone, the tutorial finished in
        // that run.
        Assert.Contains("TutorialProgress\t1", File.ReadAllText(prefs));
    }
}
