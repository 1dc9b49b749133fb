/*
 * Keeps the game's persistent player state in one component that survives scene changes: currency,
 * hero levels and fragments, emblem levels, the starting lineup, stage progress, kill and
 * collection counters, energy, daily endless tries and mute settings, plus some per-session
 * selection state. Awake loads configuration, sizes the arrays from it, can wipe saved data, and
 * then reads every value back from ObscuredPrefs. Most setters write their group to ObscuredPrefs
 * at once, and Save rewrites every group on pause and quit. Hero, emblem, item and achievement
 * data use 1-based ids mapped to index id - 1. Timestamps for energy, endless runs, boss clears
 * and free packs are stored as DateTime.Now ticks and read back to work out elapsed time or a
 * change of day.
 */
using System;
using System.Text;
using System.Security;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;

public class GlobalData : MonoBehaviour
{
    public const int STAGE_TILE_SIZE = 10;                                          // 10x10

    public const int SECONDS_PER_DIAMOND = 15;

    public const int HERO_LEVEL_CAP = 5;
    public const int EX_SKILL_UNLOCK_LEVEL = 3;

    #region 解鎖相關
    public const int DIAMOND_PER_FRAGMENT = 2;
    #endregion

    #region 取得金鑽相關
    /// <summary>
    /// Ceiling for energy gained over time in LoadEnergy and through FullRegenEnergy, and also the
    /// energy a new save starts with.
    /// </summary>
    public const int ENERGY_REGEN_CAP = 5;
	/// <summary>
	/// Length of one energy regen period; LoadEnergy divides elapsed seconds by it and keeps only
	/// whole periods.
	/// </summary>
	public const int SECONDS_PER_ENERGY = 300;
    public const int DIAMONDS_PER_ENERGY = 10;
    
    /// <summary>
    /// Endless tries per calendar day; LoadEndlessToday uses it as the default and restores this
    /// count when the day changes.
    /// </summary>
    public const int ENDLESS_PER_DAY = 2;
	#endregion

    #region BOSS狀態上限
    public const int BOSS_CD_IN_HOURS = 24;
    #endregion

    #region 教學
    public const float TUTORIAL_WAIT = 1f;
    #endregion

    public string[] snsAdress;

    #region Dev
    public bool noBillingTest;
    /// <summary>
    /// When set in the inspector, Awake deletes the saved keys before loading, so every value comes
    /// back at its default.
    /// </summary>
    public bool clearAll;
    /// <summary>
    /// Makes UseEnergy and UseEndlessToday return without spending anything.
    /// </summary>
    public bool noEnergyCost;
    public bool skipTutorial;
    /// <summary>
    /// At load, raises every hero to at least level 1 and keeps any higher saved level.
    /// </summary>
    public bool unlockAllHero;
    /// <summary>
    /// At load, credits 1,000,000 coins through ModCoin and sets every hero's fragments to 500
    /// instead of reading them.
    /// </summary>
    public bool maxAllHero;
    public bool invulnerableHeroes;
    /// <summary>
    /// At load, a floor for both StageCleared and BestEndlessWave; a saved value above it is kept.
    /// </summary>
    public int forceStagePassed;
    /// <summary>
    /// At load, overrides both saved mute flags to muted.
    /// </summary>
    public bool forceMute;
    /// <summary>
    /// Awake sets walkSpeed to 0 after loading when this is on.
    /// </summary>
    public bool stayStill;
    #endregion

    #region Present & Revive
    /// <summary>
    /// Coins that AddPresent credits once for each new presentVersion.
    /// </summary>
    public int presentGem;
    /// <summary>
    /// AddPresent pays out only while PresentClaimIndex is below this, so raising it makes the
    /// present claimable again.
    /// </summary>
    public int presentVersion;
    public int revivePriceInGem;
    public int reviveTimeByGem;
    public int reviveTimeByVideo;
    #endregion

    #region Movement & Timing
    /// <summary>
    /// Awake multiplies this by screen height over 2560, so on a 1280-pixel-high screen the result
    /// is half the inspector value.
    /// </summary>
    public float inputSensitivity;
    public float walkSpeed;
    public float monsterWalkSpeedMod;
    public float pursuitSpeed;
    public float critterGap;
    public float stayMonsterTurnInterval;
    public float startGameTime;
    public float gameTimePerStage;
    #endregion

    #region Loot Weights
    public int coinLootWeight;
    public int greenLootWeight;
    public int blueLootWeight;
    public int redLootWeight;
    public int diamondLootWeight;
    #endregion

    public int freePackCD;

    #region 關卡特效數值
    //Attack Accel: Attack speed multiplier
    public float attackAccelRatio;
    //Drop Arrow: Attack Speed Slow Down
    public float slowDownRatio;
    #endregion

    /// <summary>
    /// Count per collectable item type at index type - 1, sized in Awake from the number of
    /// CollectableItemType values.
    /// </summary>
    [HideInInspector]
    private int[] _itemsCollected;
    /// <summary>
    /// Scratch total that GetAllItemsCollected rebuilds on every call.
    /// </summary>
    private int _allItemsCollected;

    /// <summary>
    /// Number of reward steps claimed for each achievement type, at index type - 1.
    /// </summary>
    private int[] _achievementRewardClaimIndex;

    private long _milestoneClaimProgress;

    /// <summary>
    /// Stored and saved as one long; this class only reads and writes it whole.
    /// </summary>
    private long _tutorialProgress;


    private System.TimeSpan _lastEndlessTicks;
    private System.TimeSpan _nowTicks;

    #region ID 01 - 10: Fighter
    /// <summary>
    /// Indexed by hero id - 1 through GetIdleHero, so its order must match the hero ids.
    /// </summary>
    public GameObject[] idleHeroes;
    #endregion

    #region 道具物理設定
    public int CollectableWait;
    #endregion

    #region 關卡設計
    /// <summary>
    /// Highest normal stage; GetTargetStage never returns more than this.
    /// </summary>
    public int NormalStageCap;
    /// <summary>
    /// The stage whose first clear CheckIfUnlockEndless reports.
    /// </summary>
    public int EndlessStageUnlockStage;
    #endregion

    #region Loading View
    public float[] loadingPeriodLength;
    #endregion

    #region Consts

    public string cashMark;
    #endregion

    #region Debug

    private System.Text.StringBuilder _log;

    #endregion

    #region Private Fields

    #region Singleton

    /// <summary>
    /// Set in Awake, so Instance returns null until a GlobalData has woken.
    /// </summary>
    private static GlobalData _instance;

    #endregion

    #region Battle

    /// <summary>
    /// Ids of heroes flagged as new. AddNewHero keeps out duplicates. The list is not saved, so it
    /// is empty after a restart.
    /// </summary>
    private List<int> _newHeroList = new List<int>();

    private int _stageStartHeroCount;
    /// <summary>
    /// Five lineup slots holding hero ids, where 0 or less means an empty slot. LoadStartHeroes,
    /// SaveStartHeroes and ClearStartHeroes all loop over exactly five.
    /// </summary>
    private int[] _startHeroes;
    /// <summary>
    /// Lineup for an endless run. It is captured from the start heroes when an endless stage is
    /// selected while no waves have been played.
    /// </summary>
    private int[] _endlessHeroes;
    /// <summary>
    /// SetStageSelected sets this to true when the chosen stage's first config entry has the
    /// Endless type.
    /// </summary>
    private bool _isEndless;
    #endregion

    #region 角色資料
    /// <summary>
    /// One entry per hero at index id - 1; a Level below 0 marks a hero the player does not own.
    /// </summary>
    private CritterProperty[] _heroStates;

    /// <summary>
    /// Scratch count that GetStartHeroCount overwrites on each call.
    /// </summary>
    private int _heroOwned;
    /// <summary>
    /// GetHeroOwnedList clears and refills this same instance on each call, so a list a caller
    /// keeps will change on the next call.
    /// </summary>
    private List<int> _heroOwnedList = new List<int>();
    /// <summary>
    /// Scratch count that GetHeroesAboveLevel overwrites on each call.
    /// </summary>
    private int _heroesAboveLevel;

    /// <summary>
    /// Fragment count per hero at index id - 1.
    /// </summary>
    private int[] _heroFragments;
    private int _levelUpHeroesAmount;
    #endregion

    #region 頭飾
    /// <summary>
    /// Level of each emblem at index id - 1; it is 0 when never raised.
    /// </summary>
    private int[] _emblemLevels;
    #endregion

    #region 能力改變 
    /// <summary>
    /// Summed stat modifiers per hero at index id - 1, passed to RefreshBattlePower.
    /// </summary>
    private DataStructs.HeroPropertyMod[] _heroPropertyMods;
    #endregion

    #region Key Game Data

    /// <summary>
    /// Scratch for LoadEnergy: time elapsed since the last energy change.
    /// </summary>
    private System.TimeSpan _timeSpan;
    /// <summary>
    /// Ticks of the last energy change, as LoadEnergy read them.
    /// </summary>
    private long _lastEnergyUsed;

    /// <summary>
    /// Holds the shop entry that the latest AddShopItem call looked up.
    /// </summary>
    private ConfigLoader.Shop _shopTemplate;

    #endregion

    #endregion

    #region Consts

    public string[] qualityColors = new string[] { "white", "lime", "cyan", "magenta", "orange" };
    public string[] classNames = new string[] { "guardian", "fighter", "ranger", "mage", "healer" };

    #endregion


    #region Getters & Setters



    public static GlobalData Instance
    {
        get { return _instance; }
    }

    public string StartPanel { get; private set; }
    public void SetStartPanel(string panel) { StartPanel = panel; }

    public int StageSelected { get; private set; }
    /// <summary>
    /// Stores the stage, and for a positive stage sets the endless flag from the stage's config.
    /// Values of 0 or below return before any config lookup, which is why Awake can pass -1 before
    /// the hero arrays exist.
    /// </summary>
    public void SetStageSelected(int stage)
    {
        StageSelected = stage;

        if (stage <= 0) return;

        if (ConfigLoader.GetStageConfig(stage, 1).stageType == (int)GlobalEnum.StageType.Endless)
        {
            //is endless
            _isEndless = true;
            // The lineup is captured only when no waves are counted yet. It stores the same array
            // object as _startHeroes, not a copy, until SetStartHeroes or SetEndlessHeroes
            // replaces one of the references.
            if (EndlessWaves == 0)
                _endlessHeroes = GetStartHeroes();
        }
        else _isEndless = false;

    }

    public int EndlessWaves { get; private set; }
    public void SetEndlessWaves(int wave) { EndlessWaves = wave; }
    public void ResetEndlessWaves() { EndlessWaves = 0; }
    #endregion
    #region HeroGet
    /// <summary>
    /// Hero ids start at 1; an id of 0, or one above the hero count, throws
    /// IndexOutOfRangeException.
    /// </summary>
    public CritterProperty GetHeroState(int id)
    {
        return _heroStates[id - 1];
    }

    /// <summary>
    /// Only a locked hero (Level below 0) is unlocked and added to the new-hero list. An owned
    /// hero, or an id of 0 or less, changes nothing. The level change is not saved by this method.
    /// </summary>
    public void UnlockHero(int id)
    {
        if (id <= 0) return;
        if (_heroStates[id - 1].Level < 0)
        {
            _heroStates[id - 1].UnlockHero();
            AddNewHero(id);
        }
    }
    /// <summary>
    /// Raises the level, recomputes battle power with the hero's current modifiers, and then writes
    /// every hero's level.
    /// </summary>
    public void HeroLevelUp(int id)
    {
        _heroStates[id - 1].LevelUp();
        _heroStates[id - 1].RefreshBattlePower(_heroPropertyMods[id - 1]);
        SaveHeroLevels();
    }
    /// <summary>
    /// Returns true as soon as one owned hero has at least as many fragments as the config requires
    /// for its current level and quality. Locked heroes are skipped.
    /// </summary>
    public bool CheckIfHasHeroToLevelUp()
    {
        for (int i = 0; i < _heroStates.Length; i++)
        {
            if (_heroStates[i].Level < 0) continue;
            if (_heroFragments[i] >= ConfigLoader.GetUpgradeReq(_heroStates[i].Level, ConfigLoader.GetHero(i + 1).quality))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Reapplies each hero's modifier to its battle power. Changes made by AddHeroPropertyMod or
    /// ClearHeroPropertyMod take effect only through this method or HeroLevelUp.
    /// </summary>
    public void RefreshHeroBattlePower()
    {
        for (int i = 0; i < _heroStates.Length; i++)
        {
            _heroStates[i].RefreshBattlePower(_heroPropertyMods[i]);
        }
    }

    public int GetNewHeroListCount() { return _newHeroList.Count; }

    public bool HasNewHero(int id) { return _newHeroList.Contains(id); }

    public void AddNewHero(int id)
    {
        if (_newHeroList.Contains(id)) return;
        _newHeroList.Add(id);
    }

    public void RemoveNewHero(int id)
    {
        if (_newHeroList.Contains(id)) _newHeroList.Remove(id);
    }

    /// <summary>
    /// Counts the filled lineup slots; with the default lineup 7, 1, 5, 0, 0 it returns 3.
    /// </summary>
    public int GetStartHeroCount()
    {
        _heroOwned = 0;
        for (int i = 0; i < _startHeroes.Length; i++)
        {
            if (_startHeroes[i] > 0) _heroOwned++;
        }
        return _heroOwned;
    }

    /// <summary>
    /// Builds the ids of owned heroes in id order; if the heroes at indexes 0 and 2 are owned, the
    /// result is [1, 3].
    /// </summary>
    public List<int> GetHeroOwnedList()
    {
        _heroOwnedList.Clear();
        for (int i = 0; i < _heroStates.Length; i++)
        {
            if (_heroStates[i].Level >= 0)
                _heroOwnedList.Add(i + 1);
        }
        return _heroOwnedList;
    }

    /// <summary>
    /// Counts heroes at or above the given level. Passing 0 counts all owned heroes, because locked
    /// heroes sit below 0.
    /// </summary>
    public int GetHeroesAboveLevel(int level)
    {
        _heroesAboveLevel = 0;
        for (int i = 0; i < _heroStates.Length; i++)
        {
            if (_heroStates[i].Level >= level)
                _heroesAboveLevel++;
        }
        return _heroesAboveLevel;
    }
    public int GetHeroFragment(int id)
    {
        return _heroFragments[id - 1];
    }
    /// <summary>
    /// Adds the fragments and writes every hero's fragment count.
    /// </summary>
    public void AddHeroFragment(int id, int amount)
    {
        _heroFragments[id - 1] += amount;
        SaveHeroFragments();
    }
    /// <summary>
    /// Subtracts without saving; the new value reaches storage on the next AddHeroFragment or Save.
    /// </summary>
    public void UseHeroFragment(int id, int amount)
    {
        _heroFragments[id - 1] -= amount;
    }

    public int GetEmblemLevel(int id)
    {
        return _emblemLevels[id - 1];
    }

    /// <summary>
    /// Raises one emblem by a level and then writes all emblem levels.
    /// </summary>
    public void EmblemLevelUp(int id)
    {
        _emblemLevels[id - 1]++;
        SaveEmblemLevels();
    }
    #endregion
    #region CurrencyController

    /// <summary>
    /// Created in Awake before Load, which fills it through the Init methods.
    /// </summary>
    public DataStructs.CurrencyState CurrencyState { get; private set; }

    private void InitCoin(long value)
    {
        CurrencyState.InitCoin(value);
    }

    private void InitAccumCoin(long value)
    {
        CurrencyState.InitAccumCoin(value);
    }

    /// <summary>
    /// Refuses any change that would leave the balance below zero. With 30 coins, a mod of -50
    /// gives -20, so the not-enough-money notice shows and false is returned with nothing changed.
    /// An accepted change saves all four currency values and refreshes the UI, and the sound plays
    /// only when coins are spent.
    /// </summary>
    public bool ModCoin(long mod)
    {
        if (CurrencyState.Coin + mod < 0L)
        {
            if (UIControllerInfo.Instance != null)
                UIControllerInfo.Instance.ShowNotEnoughMoney("Gold");
            return false;
        }

        CurrencyState.ModCoin(mod);
        if (mod < 0)
            UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.Gold);

        SaveCurrencyState();

        RefreshCoinOnUI();

        return true;
    }

    /// <summary>
    /// Pushes the coin total to whichever of the three menu controllers currently exists; each one
    /// is checked for null first.
    /// </summary>
    private void RefreshCoinOnUI()
    {
        if (UIControllerMain.Instance != null)
            UIControllerMain.Instance.RefreshGem(CurrencyState.Coin);
        if (UIControllerShop.Instance != null)
            UIControllerShop.Instance.RefreshGem(CurrencyState.Coin);
        if (UIControllerMenuTab.Instance != null)
            UIControllerMenuTab.Instance.RefreshCoin(CurrencyState.Coin);
    }

    private void InitDiamond(long value)
    {
        CurrencyState.InitDiamond(value);
    }

    private void InitAccumDiamond(long value)
    {
        CurrencyState.InitAccumDiamond(value);
    }

    /// <summary>
    /// Same rule as ModCoin, for diamonds: a result below zero is refused with a notice and false,
    /// and otherwise the change is saved and shown.
    /// </summary>
    public bool ModDiamond(long mod)
    {
        if (CurrencyState.Diamond + mod < 0L)
        {
            if (UIControllerInfo.Instance != null)
                UIControllerInfo.Instance.ShowNotEnoughMoney("Diamond");
            return false;
        }

        CurrencyState.ModDiamond(mod);
        if (mod < 0)
            UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.Diamond);

        SaveCurrencyState();

        RefreshDiamondOnUI();

        return true;
    }

    private void RefreshDiamondOnUI()
    {
        if (UIControllerMenuTab.Instance != null)
            UIControllerMenuTab.Instance.RefreshDiamond(CurrencyState.Diamond);
    }
    #endregion
    #region Starting Heroes

    public int[] GetStartHeroes() { return _startHeroes; }
    /// <summary>
    /// Keeps the caller's array itself and saves its first five entries, so the array needs at
    /// least five elements.
    /// </summary>
    public void SetStartHeroes(int[] startHeroes)
    {
        _startHeroes = startHeroes;
        SaveStartHeroes();
    }

    public int[] GetEndlessHeroes() { return _endlessHeroes; }
    public void SetEndlessHeroes(int[] heroes)
    {
        _endlessHeroes = heroes;
    }

    /// <summary>
    /// Returns the same array as GetStartHeroes.
    /// </summary>
    public int[] GetStageStartHeroes()
    {
        return _startHeroes;
    }
    #endregion
    #region MuteState

    public bool IsMusicMute { get; private set; }

    /// <summary>
    /// Returns early when the state is unchanged, so repeated calls neither save nor restart music.
    /// Unmuting resumes music through the in-game sound controller when one exists, and otherwise
    /// through the UI controller. UISoundController.Instance is used without a null check.
    /// </summary>
    public void SetMusicMute(bool isMute)
    {
        if (IsMusicMute == isMute) return;

        IsMusicMute = isMute;
        SaveMuteState();

        // Music & Sound
        if (isMute)
        {
            UISoundController.Instance.StopMusic();
            if (GameSoundController.Instance != null)
                GameSoundController.Instance.StopMusic();
        }
        else
        {
            if (GameSoundController.Instance != null)
                GameSoundController.Instance.PlayMusic();
            else
                UISoundController.Instance.PlayMusic();
        }

    }

    public bool IsSfxMute { get; private set; }

    /// <summary>
    /// Only the flag and its saved value change; no sound is stopped here.
    /// </summary>
    public void SetSfxMute(bool isMute)
    {
        if (IsSfxMute == isMute) return;

        IsSfxMute = isMute;
        SaveMuteState();
    }
    #endregion
    #region StageCleared

    public int StageCleared { get; private set; }

    /// <summary>
    /// Only raises the record; clearing an earlier stage again leaves StageCleared and storage
    /// untouched.
    /// </summary>
    public void SetStageCleared(int id)
    {
        if (id > StageCleared)
        {
            StageCleared = id;
            SaveStageCleared();
        }
    }

    /// <summary>
    /// Stores the local time of the clear as ticks under a per-stage key; GetBossClearTime returns
    /// -1 for a stage that was never stored.
    /// </summary>
    public void SetBossClearTime(int stage)
    {
        ObscuredPrefs.SetLong(string.Format("BossStage{0}", stage), DateTime.Now.Ticks);
    }

    public long GetBossClearTime(int stage)
    {
        return ObscuredPrefs.GetLong(string.Format("BossStage{0}", stage), -1L);
    }

    /// <summary>
    /// Returns the next stage to play, capped. With 4 stages cleared and a cap of 10 it returns 5;
    /// with 10 or more cleared it returns 10.
    /// </summary>
    public int GetTargetStage()
    {
        if (StageCleared >= NormalStageCap)
            return NormalStageCap;

        return StageCleared + 1;
    }
    #endregion
    #region Monsters Killed

    public int MonstersKilled { get; private set; }

    /// <summary>
    /// SaveMonstersKilled writes both counters together, whichever one changed.
    /// </summary>
    public void AddMonstersKilled(int amount)
    {
        MonstersKilled += amount;
        SaveMonstersKilled();
    }

    public int BossKilled { get; private set; }

    public void AddBossKilled(int amount = 1)
    {
        BossKilled += amount;
        SaveMonstersKilled();
    }
    #endregion
    #region Endless Waves
    public int BestEndlessWave { get; private set; }

    /// <summary>
    /// Keeps the higher of the stored best and the new amount, and saves either way.
    /// </summary>
    public void SetBestEndlessWave(int amount)
    {
        if (amount > BestEndlessWave) BestEndlessWave = amount;

        SaveEndlessState();
    }

    public int MostEndlessBossKilled { get; private set; }
    public void SetMostEndlessBossKilled(int amount)
    {
        if (amount > MostEndlessBossKilled) MostEndlessBossKilled = amount;

        SaveEndlessState();
    }
    #endregion

    #region Achievements
    public int GetItemsCollected(int type)
    {
        return _itemsCollected[type - 1];
    }

    public int GetItemCollectedLength()
    {
        return _itemsCollected.Length;
    }

    /// <summary>
    /// Adds the amounts position by position from type index 0; a shorter array leaves the
    /// remaining types unchanged.
    /// </summary>
    public void AddItemsCollected(int[] amount)
    {
        for (int i = 0; i < amount.Length; i++)
        {
            _itemsCollected[i] += amount[i];
        }
        SaveItemsCollected();
    }

    /// <summary>
    /// Sums every type; for example, counts of 3, 0 and 5 give 8.
    /// </summary>
    public int GetAllItemsCollected()
    {
        _allItemsCollected = 0;
        for (int i = 0; i < _itemsCollected.Length; i++)
        {
            _allItemsCollected += _itemsCollected[i];
        }
        return _allItemsCollected;
    }

    public int LeaderSkillCastTime { get; private set; }
    public void AddLeaderSkillCastTime(int value = 1)
    {
        LeaderSkillCastTime += value;
        SaveLeaderSkillCastTime();
    }
    /// <summary>
    /// Type ids start at 1.
    /// </summary>
    public int GetAchievementClaimIndex(int type)
    {
        return _achievementRewardClaimIndex[type - 1];
    }
    public void AddAchievementClaimIndex(int type)
    {
        _achievementRewardClaimIndex[type - 1] += 1;
        SaveAchievementClaimIndex();
    }
    #endregion

    #region Milestone

    public long GetMilestoneClaimProgress()
    {
        return _milestoneClaimProgress;
    }
    /// <summary>
    /// Overwrites the progress with the value given and saves it; nothing checks that it grows.
    /// </summary>
    public void SetMilestoneClaimProgress(long progress)
    {
        _milestoneClaimProgress = progress;
        SaveMilestoneClaimProgress();
    }
    #endregion

    #region Tutorial

    public long GetTutorialProgress()
    {
        return _tutorialProgress;
    }

    public void SetTutorialProgress(long progress)
    {
        _tutorialProgress = progress;
        SaveTutorialProgress();
    }

    #endregion


    #region Energy

    public int Energy { get; private set; }

    /// <summary>
    /// Spends energy and stamps the time of the change, which restarts the regen clock that
    /// LoadEnergy measures from.
    /// </summary>
    public void UseEnergy(int value = 1)
    {
        if (noEnergyCost) return;
        Energy -= value;
        SaveEnergy();
        SetLastEnergyChange();
    }

    /// <summary>
    /// Adds energy without applying the regen cap, so energy can rise above ENERGY_REGEN_CAP; this
    /// also restarts the regen clock. UIControllerMenuTab.Instance must exist when this is called.
    /// </summary>
    public void AddEnergy(int value = 1)
    {
        Energy += value;
        UIControllerMenuTab.Instance.RefreshEnergyPrice();
        SaveEnergy();
        SetLastEnergyChange();
    }
    /// <summary>
    /// Fills energy up to the cap but leaves a value already above it unchanged; it still saves and
    /// restarts the regen clock.
    /// </summary>
    public void FullRegenEnergy()
    {
        if (Energy < ENERGY_REGEN_CAP)
        {
            Energy = ENERGY_REGEN_CAP;
        }
        UIControllerMenuTab.Instance.RefreshEnergyPrice();
        SaveEnergy();
        SetLastEnergyChange();
    }
    /// <summary>
    /// Stores local time as ticks; LoadEnergy reads this back and moves it forward by whole regen
    /// periods.
    /// </summary>
    private void SetLastEnergyChange()
    {
        ObscuredPrefs.SetLong("LastEnergyUsed", System.DateTime.Now.Ticks);
    }

    /// <summary>
    /// Returns -1 when no change was ever stamped, which makes LoadEnergy skip regeneration.
    /// </summary>
    public long GetLastEnergyChange()
    {
        return ObscuredPrefs.GetLong("LastEnergyUsed", -1L);
    }
    #endregion

    #region FreeRevive
    public int FreeRevive { get; private set; }

    /// <summary>
    /// Never goes below 0; at 0 the call does nothing.
    /// </summary>
    public void UseFreeRevive()
    {
        if (FreeRevive <= 0) return;
        FreeRevive -= 1;
        SaveFreeRevive();
    }
    #endregion

    #region Endless Stage

    public int EndlessToday { get; private set; }
    private void SetEndlessToday(int value)
    {
        EndlessToday = value;
        SaveEndlessToday();
    }

    /// <summary>
    /// Does nothing when no tries are left or noEnergyCost is on. Otherwise it stamps the run time,
    /// which LoadEndlessToday compares by calendar day.
    /// </summary>
    public void UseEndlessToday()
    {
        if (EndlessToday <= 0) return;
        if (noEnergyCost) return;
        EndlessToday -= 1;
        SetLastEndless();
        SaveEndlessToday();
    }

    public int GetEndlessToday()
    {
        return EndlessToday;
    }

    private long GetLastEndless()
    {
        return ObscuredPrefs.GetLong("LastEndless", -1L);
    }

    public void SetLastEndless()
    {
        ObscuredPrefs.SetLong("LastEndless", System.DateTime.Now.Ticks);
    }
    #endregion

    #region Coin Rate

    public int CoinRate { get; private set; }

    /// <summary>
    /// Lasts for the session only, because LoadCoinRate starts every launch at 1.
    /// </summary>
    public void ActivateCoinDoubler()
    {
        CoinRate = 2;
        SaveCoinRate();
        if (UIControllerShopBg.Instance != null)
            UIControllerShopBg.Instance.RefreshShopList();
    }
    #endregion

    #region Free Pack
    /// <summary>
    /// Returns -1 when no free pack time was stored.
    /// </summary>
    public long GetLastFreePack()
    {
        return ObscuredPrefs.GetLong("LastFreePack", -1);
    }

    public void SetLastFreePack()
    {
        ObscuredPrefs.SetLong("LastFreePack", System.DateTime.Now.Ticks);
    }

    #endregion

    #region Consume Pending Key
    /// <summary>
    /// Stores the given text as it is; GetConsumePending returns an empty string when nothing was
    /// stored.
    /// </summary>
    public void SaveConsumePending(string consumePending)
    {
        ObscuredPrefs.SetString("ConsumePending", consumePending);
    }

    public string GetConsumePending()
    {
        return ObscuredPrefs.GetString("ConsumePending", string.Empty);
    }
    #endregion

    #region Present Pack
    public int PresentClaimIndex { get; private set; }
    /// <summary>
    /// Pays presentGem coins at most once per presentVersion. With PresentClaimIndex 2 and version
    /// 3, it pays and records 3, and a second call returns early. The index is recorded whatever
    /// ModCoin returns.
    /// </summary>
    public void AddPresent()
    {
        if (PresentClaimIndex >= presentVersion) return;
        ModCoin(presentGem);
        PresentClaimIndex = presentVersion;
        SavePresentClaimIndex();
    }
    #endregion

    #region Idle Hero

    public GameObject GetIdleHero(int id)
    {
        return idleHeroes[id - 1];
    }
    #endregion

    #region Unlock
    /// <summary>
    /// Returns true only when the selected stage is the next uncleared one and equals the unlock
    /// stage; for example, with 9 stages cleared, an unlock stage of 10 and stage 10 selected.
    /// </summary>
    public bool CheckIfUnlockEndless()
    {
        if (StageSelected == StageCleared + 1 && StageSelected == EndlessStageUnlockStage)
            return true;
        return false;
    }

    #endregion

    #region Loading View
    /// <summary>
    /// True from Awake until FinishFirstLoad is called.
    /// </summary>
    public bool IsFirstLoad { get; private set; }
    public void FinishFirstLoad()
    {
        IsFirstLoad = false;
    }
    public string SceneToLoad { get; private set; }
    public void SetSceneToLoad(string name) { SceneToLoad = name; }


    public int TipToShow { get; private set; }
    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the tip chosen runs from 1 up to
    /// the tip count.
    /// </summary>
    public void SetTipToShow() { TipToShow = UnityEngine.Random.Range(0, ConfigLoader.GetTipsCount()) + 1; }
    #endregion

    #region Hero Info

    public int SelectedHeroId { get; private set; }
    public void SetSelectedHeroId(int id) { SelectedHeroId = id; }

    public bool IsStartHeroSelected { get; private set; }
    public void SetIsStartHeroSelected(bool isSelected) { IsStartHeroSelected = isSelected; }

    #endregion
    #region Hero Lottery

    /// <summary>
    /// Created at the end of Awake, so it is null until then.
    /// </summary>
    public List<int> HeroFromLottery { get; private set; }

    public void AddHeroFromLottery(int id)
    {
        HeroFromLottery.Add(id);
    }

    public void RemoveHeroFromLotteryAt(int index)
    {
        HeroFromLottery.RemoveAt(index);
    }

    public void ClearHeroFromLottery()
    {
        HeroFromLottery.Clear();
    }

    public string NewHeroSource { get; private set; }
    public void SetNewHeroSource(string source) { NewHeroSource = source; }

    #endregion

    #region Log

    public string GetLog() { return _log == null ? string.Empty : _log.ToString(); }

    /// <summary>
    /// The first entry creates the builder, and each later entry is preceded by a newline, so "a"
    /// then "b" gives "a\nb".
    /// </summary>
    public void AddLog(string log)
    {
        if (_log == null) _log = new StringBuilder();
        else _log.Append("\n");

        _log.Append(log);
    }

    #endregion

    public DataStructs.HeroPropertyMod GetHeroPropertyMod(int id)
    {
        return _heroPropertyMods[id - 1];
    }

    public void ClearHeroPropertyMod()
    {
        for (int i = 0; i < _heroPropertyMods.Length; i++)
            _heroPropertyMods[i].Clear();
    }

    /// <summary>
    /// Ids above the hero count are ignored. The modifier adds to the hero's existing one, and
    /// battle power changes only on the next refresh.
    /// </summary>
    public void AddHeroPropertyMod(int id, DataStructs.HeroPropertyMod mod)
    {
        if (id > _heroPropertyMods.Length) return;
        _heroPropertyMods[id - 1].AddPropertyMod(mod);
    }

    #region Unity Callbacks

    /// <summary>
    /// The order of steps matters here. Configuration loads before the arrays are sized from it,
    /// CurrencyState exists before Load fills it, and Clear runs before Load so that a wipe is
    /// followed by default values.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        // DontDestroyOnLoad keeps this object, and all the state it holds, across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(this);

        // Keep screen on
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Input.multiTouchEnabled = false;

        ConfigLoader.LoadAllConfig();

        // Init Persistent Variables
        SetStartPanel("Main");
        SetStageSelected(-1);

        _heroStates = new CritterProperty[ConfigLoader.GetHeroAmount()];
        _heroFragments = new int[ConfigLoader.GetHeroAmount()];

        _emblemLevels = new int[ConfigLoader.GetEmblemAmount()];

        // Five slots, matching the fixed loop count in the start-hero load, save and clear
        // methods.
        _startHeroes = new int[5];

        _achievementRewardClaimIndex = new int[ConfigLoader.GetAchievementTypeCount()];
        _itemsCollected = new int[System.Enum.GetValues(typeof(GlobalEnum.CollectableItemType)).Length];

        IsFirstLoad = true;

        EndlessWaves = 0;


        inputSensitivity *= (Screen.height / 2560f);

        CurrencyState = new DataStructs.CurrencyState();

        _heroPropertyMods = new DataStructs.HeroPropertyMod[ConfigLoader.GetHeroAmount()];
        for (int i = 0; i < _heroPropertyMods.Length; i++)
        {
            _heroPropertyMods[i] = new DataStructs.HeroPropertyMod(0f, 0f, 0f);
        }

        #region Clear/Load Game Data

        // Clear deletes keys by array length, so it has to run after the arrays above are
        // allocated.
        if (clearAll)
            Clear();

        Load();
        if (stayStill)
        {
            walkSpeed = 0f;
        }
        #endregion

        // TutorialCenter is attached to this object, which persists across scenes.
        gameObject.AddComponent<TutorialCenter>();

        HeroFromLottery = new List<int>();
    }

    /// <summary>
    /// Writes every saved group whenever Unity sends the pause message.
    /// </summary>
    private void OnApplicationPause()
    {
        Save();
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    #region Load & Save & Clear

    /// <summary>
    /// Rewrites every saved group. The timestamps for the last energy change, endless runs, boss
    /// clears and free packs are not in this list, because they are written as soon as they are
    /// set.
    /// </summary>
    public void Save()
    {
        SaveCurrencyState();
        SaveHeroLevels();
        SaveEmblemLevels();
        SaveStartHeroes();
        SaveMuteState();
        SaveStageCleared();
        SaveMonstersKilled();
        SaveEndlessState();

        SaveItemsCollected();
        SaveLeaderSkillCastTime();
        SaveAchievementClaimIndex();

        SaveHeroFragments();

        SaveMilestoneClaimProgress();

        SaveTutorialProgress();
        SaveEnergy();
        SaveFreeRevive();

        SaveEndlessToday();
        SaveCoinRate();
        SavePresentClaimIndex();
    }

    private void SaveCurrencyState()
    {
        ObscuredPrefs.SetLong("CurrencyCoin", CurrencyState.Coin);
        ObscuredPrefs.SetLong("AccumCoin", CurrencyState.AccumCoin);
        ObscuredPrefs.SetLong("CurrencyDiamond", CurrencyState.Diamond);
        ObscuredPrefs.SetLong("AccumDiamond", CurrencyState.AccumDiamond);
    }

    private void SaveHeroLevels()
    {
        for (int i = 0; i < _heroStates.Length; i++)
        {
            // The keys pad the id to two digits (Hero01, Hero02), so load, save and clear must all
            // use the same format.
            ObscuredPrefs.SetInt(string.Format("Hero{0:00}", i + 1), _heroStates[i].Level);
        }
    }

    private void SaveEmblemLevels()
    {
        for (int i = 0; i < _emblemLevels.Length; i++)
        {
            ObscuredPrefs.SetInt(string.Format("Emblem{0:00}", i + 1), _emblemLevels[i]);
        }
    }

    private void SaveStartHeroes()
    {
        for (int i = 0; i < 5; i++)
        {
            ObscuredPrefs.SetInt(string.Format("StartHero{0}", i), _startHeroes[i]);
        }
    }

    private void SaveMuteState()
    {
        ObscuredPrefs.SetBool("IsMusicMute", IsMusicMute);
        ObscuredPrefs.SetBool("IsSfxMute", IsSfxMute);
    }

    private void SaveStageCleared()
    {
        ObscuredPrefs.SetInt("StageCleared", StageCleared);
    }

    private void SaveMonstersKilled()
    {
        ObscuredPrefs.SetInt("MonstersKilled", MonstersKilled);
        ObscuredPrefs.SetInt("BossKilled", BossKilled);
    }

    private void SaveEndlessState()
    {
        ObscuredPrefs.SetInt("BestEndlessWave", BestEndlessWave);
        // This key string is shared with LoadEndlessState and ClearEndlessState and must match
        // exactly in all three.
        ObscuredPrefs.SetInt("MostEnlessBossKilled", MostEndlessBossKilled);
    }

    private void SaveItemsCollected()
    {
        for (int i = 0; i < _itemsCollected.Length; i++)
        {
            // Item, achievement and fragment keys use 0-based indexes, unlike hero and emblem
            // keys, which use 1-based ids.
            ObscuredPrefs.SetInt(string.Format("ItemsCollected{0}", i), _itemsCollected[i]);
        }
    }

    private void SaveLeaderSkillCastTime()
    {
        ObscuredPrefs.SetInt("LeaderSkillCastTime", LeaderSkillCastTime);
    }

    private void SaveAchievementClaimIndex()
    {
        for (int i = 0; i < _achievementRewardClaimIndex.Length; i++)
        {
            ObscuredPrefs.SetInt(string.Format("AchievementRewardClaimIndex{0}", i), _achievementRewardClaimIndex[i]);
        }
    }

    private void SaveHeroFragments()
    {
        for (int i = 0; i < _heroFragments.Length; i++)
        {
            ObscuredPrefs.SetInt(string.Format("HeroFragment{0}", i), _heroFragments[i]);
        }
    }


    private void SaveMilestoneClaimProgress()
    {
        ObscuredPrefs.SetLong("MilestoneClaimProgress", _milestoneClaimProgress);
    }

    private void SaveTutorialProgress()
    {
        ObscuredPrefs.SetLong("TutorialProgress", _tutorialProgress);
    }

    private void SaveEnergy()
    {
        ObscuredPrefs.SetInt("Energy", Energy);
    }

    private void SaveFreeRevive()
    {
        ObscuredPrefs.SetInt("FreeRevive", FreeRevive);
    }

    private void SaveEndlessToday()
    {
        ObscuredPrefs.SetInt("EndlessToday", EndlessToday);
    }

    private void SaveCoinRate()
    {
        ObscuredPrefs.SetInt("CoinRate", CoinRate);
    }

    private void SavePresentClaimIndex()
    {
        ObscuredPrefs.SetInt("PresentClaimIndex", PresentClaimIndex);
    }
    /// <summary>
    /// Called once from Awake, after the arrays and CurrencyState exist.
    /// </summary>
    private void Load()
    {
        LoadCurrencyState();
        LoadHeroLevels();
        LoadEmblemLevels();
        LoadStartHeroes();
        LoadMuteState();
        LoadStageCleared();
        LoadMonstersKilled();
        LoadEndlessState();

        LoadItemsCollected();
        LoadLeaderSkillCastTime();
        LoadAchievementClaimIndex();
        LoadHeroFragments();

        LoadMilestoneClaimProgress();

        LoadTutorialProgress();

        LoadEnergy();
        LoadFreeRevive();

        LoadEndlessToday();
        LoadCoinRate();
        LoadPresentClaimIndex();
    }

    private void LoadCurrencyState()
    {

        // A new save starts with 10 coins and 0 diamonds, and the accumulated totals default to
        // those balances, which are read just before them.
        InitCoin(ObscuredPrefs.GetLong("CurrencyCoin", 10));
        InitAccumCoin(ObscuredPrefs.GetLong("AccumCoin", CurrencyState.Coin));
        InitDiamond(ObscuredPrefs.GetLong("CurrencyDiamond", 0));
        InitAccumDiamond(ObscuredPrefs.GetLong("AccumDiamond", CurrencyState.Diamond));
        if (maxAllHero)
        {
            // Goes through ModCoin, so it also saves; with maxAllHero on, every launch adds
            // another million.
            ModCoin(1000000);
        }
    }

    private void LoadHeroLevels()
    {
        for (int i = 0; i < ConfigLoader.GetHeroAmount(); i++)
        {
            // A hero with no saved level starts at level 1 when the config marks it as a starting
            // hero, and otherwise at -1, locked.
            _heroStates[i] = new CritterProperty(GlobalEnum.CritterType.Hero, i + 1,
                ObscuredPrefs.GetInt(string.Format("Hero{0:00}", i + 1), ConfigLoader.GetHero(i + 1).isStart > 0 ? 1 : -1));

            if (unlockAllHero)
            {
                // Max(1, saved or 0) makes a locked or unsaved hero level 1, while a saved level
                // of 4 stays 4.
                _heroStates[i] = new CritterProperty(GlobalEnum.CritterType.Hero, i + 1, Mathf.Max(1, ObscuredPrefs.GetInt(string.Format("Hero{0:00}", i + 1), 0)));
            }
        }
    }
    private void LoadEmblemLevels()
    {
        for (int i = 0; i < _emblemLevels.Length; i++)
        {
            _emblemLevels[i] = ObscuredPrefs.GetInt(string.Format("Emblem{0:00}", i + 1), 0);
        }
    }

    private void LoadStartHeroes()
    {
        for (int i = 0; i < 5; i++)
        {
            _startHeroes[i] = ObscuredPrefs.GetInt(string.Format("StartHero{0}", i), 0);
        }
        // An empty first slot means no lineup was saved, so a fixed default of three hero ids and
        // two empty slots is used.
        if (_startHeroes[0] <= 0)
        {
            _startHeroes[0] = 7;
            _startHeroes[1] = 1;
            _startHeroes[2] = 5;
            _startHeroes[3] = 0;
            _startHeroes[4] = 0;
        }
    }

    private void LoadMuteState()
    {
        IsMusicMute = ObscuredPrefs.GetBool("IsMusicMute", false);
        IsSfxMute = ObscuredPrefs.GetBool("IsSfxMute", false);

        if (forceMute)
        {
            IsMusicMute = true;
            IsSfxMute = true;
        }
    }

    private void LoadStageCleared()
    {
        StageCleared = ObscuredPrefs.GetInt("StageCleared", 0);

        if (StageCleared < forceStagePassed)
            StageCleared = forceStagePassed;
    }

    private void LoadMonstersKilled()
    {
        MonstersKilled = ObscuredPrefs.GetInt("MonstersKilled", 0);
        BossKilled = ObscuredPrefs.GetInt("BossKilled", 0);
    }

    private void LoadEndlessState()
    {
        BestEndlessWave = ObscuredPrefs.GetInt("BestEndlessWave", 0);
        MostEndlessBossKilled = ObscuredPrefs.GetInt("MostEnlessBossKilled", 0);


        if (forceStagePassed > BestEndlessWave)
            BestEndlessWave = forceStagePassed;

    }

    private void LoadItemsCollected()
    {
        for (int i = 0; i < _itemsCollected.Length; i++)
        {
            _itemsCollected[i] = ObscuredPrefs.GetInt(string.Format("ItemsCollected{0}", i), 0);
        }
    }

    private void LoadLeaderSkillCastTime()
    {
        LeaderSkillCastTime = ObscuredPrefs.GetInt("LeaderSkillCastTime", 0);
    }

    private void LoadAchievementClaimIndex()
    {
        for (int i = 0; i < _achievementRewardClaimIndex.Length; i++)
        {
            _achievementRewardClaimIndex[i] = ObscuredPrefs.GetInt(string.Format("AchievementRewardClaimIndex{0}", i), 0);
        }
    }

    private void LoadHeroFragments()
    {
        for (int i = 0; i < _heroFragments.Length; i++)
        {
            if (maxAllHero)
                _heroFragments[i] = 500;
            else
                _heroFragments[i] = ObscuredPrefs.GetInt(string.Format("HeroFragment{0}", i), 0);
        }
    }

    private void LoadMilestoneClaimProgress()
    {
        _milestoneClaimProgress = ObscuredPrefs.GetLong("MilestoneClaimProgress", 0);
    }

    private void LoadTutorialProgress()
    {
        _tutorialProgress = ObscuredPrefs.GetLong("TutorialProgress", 0);
    }

    private void LoadEnergy()
    {
        // A new save starts at the cap, and a value at or above the cap skips regeneration.
        Energy = ObscuredPrefs.GetInt("Energy", ENERGY_REGEN_CAP);

        if (Energy >= ENERGY_REGEN_CAP) return;

        _lastEnergyUsed = GetLastEnergyChange();

        // Without a stamped change there is no base time to measure from.
        if (_lastEnergyUsed < 0) return;

        // If the clock reads earlier than the stamp, energy drops to 0 in memory; this method does
        // not save that 0.
        if (DateTime.Now.Ticks < _lastEnergyUsed) { Energy = 0; return; }

        _timeSpan = new System.TimeSpan(DateTime.Now.Ticks - _lastEnergyUsed);

        // Whole periods only. For example, 700 seconds since the last change gives floor(700 /
        // 300) = 2 energy, and the last change moves 600 seconds forward so the next load does not
        // count those periods again; the remaining 100 seconds go toward the next period.
        int regained = Mathf.FloorToInt((float)_timeSpan.TotalSeconds / SECONDS_PER_ENERGY);
        Energy += regained;
        if (Energy > ENERGY_REGEN_CAP) Energy = ENERGY_REGEN_CAP;
        if (regained > 0)
        {
            // The shift is counted in ticks: 2 periods are 600 seconds, which is 6,000,000,000
            // ticks.
            ObscuredPrefs.SetLong("LastEnergyUsed", _lastEnergyUsed + regained * SECONDS_PER_ENERGY * TimeSpan.TicksPerSecond);
            SaveEnergy();
        }
    }

    private void LoadFreeRevive()
    {
        // A new save gets 50 free revives.
        FreeRevive = ObscuredPrefs.GetInt("FreeRevive", 50);
    }

    /// <summary>
    /// For example, a run at 23:00 yesterday and a load at 00:30 today fall on different dates, so
    /// the tries are restored. The check compares local calendar dates, not 24-hour spans.
    /// </summary>
    private void LoadEndlessToday()
    {
        EndlessToday = ObscuredPrefs.GetInt("EndlessToday", ENDLESS_PER_DAY);
        // A last endless run on an earlier day than today gives the day's tries back.
        if (GetLastEndless() >= 0 && new DateTime(GetLastEndless()).Date < DateTime.Now.Date)
            SetEndlessToday(ENDLESS_PER_DAY);
    }

    private void LoadCoinRate()
    {
        // Not read from storage; every launch starts at 1.
        CoinRate = 1;
    }

    private void LoadPresentClaimIndex()
    {
        PresentClaimIndex = ObscuredPrefs.GetInt("PresentClaimIndex", 0);
    }

    /// <summary>
    /// Deletes stored keys only; the values in memory stay until Load reads the defaults back.
    /// </summary>
    private void Clear()
    {
        ClearOthers();
        ClearCurrencyState();
        ClearHeroLevels();
        ClearEmblemLevels();
        ClearStartHeroes();
        ClearMuteState();
        ClearStageCleared();
        ClearMonstersKilled();
        ClearEndlessState();

        ClearItemsCollected();
        ClearLeaderSkillCastTime();
        ClearAchievementClaimIndex();
        ClearHeroFragments();
        ClearMilestoneClaimProgress();

        ClearTutorialProgress();

        ClearEnergy();
        ClearFreeRevive();

        ClearEndlessToday();
        ClearCoinRate();
        ClearPresentClaimIndex();
    }
    private void ClearOthers()
    {
        // Deletes the boss clear keys for stages 501 through 504 only; other stages keep their
        // stored times.
        for (int i = 501; i <= 504; i++)
        {
            ObscuredPrefs.DeleteKey(string.Format("BossStage{0}", i));
        }
        ObscuredPrefs.DeleteKey("LastEnergyUsed");
        ObscuredPrefs.DeleteKey("LastEndless");
    }
    private void ClearCurrencyState()
    {

        ObscuredPrefs.DeleteKey("CurrencyCoin");
        ObscuredPrefs.DeleteKey("AccumCoin");
        ObscuredPrefs.DeleteKey("CurrencyDiamond");
        ObscuredPrefs.DeleteKey("AccumDiamond");
    }

    private void ClearHeroLevels()
    {
        for (int i = 0; i < _heroStates.Length; i++)
        {
            ObscuredPrefs.DeleteKey(string.Format("Hero{0:00}", i + 1));
        }
    }

    private void ClearEmblemLevels()
    {
        for (int i = 0; i < _emblemLevels.Length; i++)
        {
            ObscuredPrefs.DeleteKey(string.Format("Emblem{0:00}", i + 1));
        }
    }

    private void ClearStartHeroes()
    {
        for (int i = 0; i < 5; i++)
        {
            ObscuredPrefs.DeleteKey(string.Format("StartHero{0}", i));
        }
    }

    private void ClearMuteState()
    {
        ObscuredPrefs.DeleteKey("IsMusicMute");
        ObscuredPrefs.DeleteKey("IsSfxMute");
    }

    private void ClearStageCleared()
    {
        ObscuredPrefs.DeleteKey("StageCleared");
    }

    private void ClearMonstersKilled()
    {
        ObscuredPrefs.DeleteKey("MonstersKilled");
        ObscuredPrefs.DeleteKey("BossKilled");
    }

    private void ClearEndlessState()
    {
        ObscuredPrefs.DeleteKey("BestEndlessWave");
        ObscuredPrefs.DeleteKey("MostEnlessBossKilled");

    }

    private void ClearItemsCollected()
    {
        for (int i = 0; i < _itemsCollected.Length; i++)
        {
            ObscuredPrefs.DeleteKey(string.Format("ItemsCollected{0}", i));
        }
    }
    private void ClearLeaderSkillCastTime()
    {
        ObscuredPrefs.DeleteKey("LeaderSkillCastTime");
    }
    private void ClearAchievementClaimIndex()
    {
        for (int i = 0; i < _achievementRewardClaimIndex.Length; i++)
        {
            ObscuredPrefs.DeleteKey(string.Format("AchievementRewardClaimIndex{0}", i));
        }
    }
    private void ClearHeroFragments()
    {
        for (int i = 0; i < _heroFragments.Length; i++)
        {
            ObscuredPrefs.DeleteKey(string.Format("HeroFragment{0}", i));
        }
    }

    private void ClearMilestoneClaimProgress()
    {
        ObscuredPrefs.DeleteKey("MilestoneClaimProgress");
    }

    private void ClearTutorialProgress()
    {
        ObscuredPrefs.DeleteKey("TutorialProgress");
    }

    private void ClearEnergy()
    {
        ObscuredPrefs.DeleteKey("Energy");
    }

    private void ClearFreeRevive()
    {
        ObscuredPrefs.DeleteKey("FreeRevive");
    }

    private void ClearEndlessToday()
    {
        ObscuredPrefs.DeleteKey("EndlessToday");
    }

    private void ClearCoinRate()
    {
        ObscuredPrefs.DeleteKey("CoinRate");
    }
    private void ClearPresentClaimIndex()
    {
        ObscuredPrefs.DeleteKey("PresentClaimIndex");
    }

    /// <summary>
    /// Credits a shop entry by item type: 0 goes to coins, 1 to diamonds, and any other type does
    /// nothing here. Both paths save and refresh the UI through the Mod methods.
    /// </summary>
    public void AddShopItem(int id)
    {
        _shopTemplate = ConfigLoader.GetShop(id);
        switch (_shopTemplate.itemType)
        {
            case 0:
                ModCoin(_shopTemplate.itemAmount);
                break;
            case 1:
                ModDiamond(_shopTemplate.itemAmount);
                break;
        }
    }
    #endregion

    #endregion
}
