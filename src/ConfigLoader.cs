/*
 * Loads every game data table from JSON text assets under Resources/Config, deserializes each into
 * an array of row types with LitJson, and builds lookup tables from those arrays. LoadAllConfig
 * must run first: each table is read by LoadConfig and then passed to its preprocess step, which
 * parses packed string columns or fills dictionaries keyed by id, stage, type or sub-lottery. The
 * getters then read those static arrays and dictionaries. Many getters index arrays with id - 1,
 * so they depend on rows being stored in id order starting at 1.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;

public static class ConfigLoader
{
    #region Data structures

    public struct Hero
    {
        public int id;
        public int heroClass;
        public string name;
        public int quality;
        public int isStart;
        public int isDrawable;
        public string animType;
        public double moveSpeed;
        public double attackInterval;
        public int damageType;
        public double baseAttack;
        public double attackPerLevel;
        public double baseHp;
        public double hpPerLevel;
        public int skill;
        public int castSfx;
        public int hitSfx;
    }

    /// <summary>
    /// One row per hero level; the five quality columns give the fragment cost at that level for
    /// qualities 0 to 4.
    /// </summary>
    public struct HeroUpgrade
    {
        public int level;
        public int quality0;
        public int quality1;
        public int quality2;
        public int quality3;
        public int quality4;
        /// <summary>
        /// Filled by HeroUpgradePreprocess so GetUpgradeReq can index the cost by quality rather
        /// than by column name.
        /// </summary>
        public int[] fragmentReq;
    }

    /// <summary>
    /// Emblem row with five price and five effect values per level, copied into private arrays by
    /// Preprocess for indexed lookup.
    /// </summary>
    public struct Emblem
    {
        public int id;
        public string name;
        public string desc;
        public int priceType;
        /// <summary>
        /// Holds priceValue1..priceValue5 at indices 0..4, read by GetPriceValue with a 1-based
        /// level.
        /// </summary>
        private int[] _priceValues;

        public int priceValue1;
        public int priceValue2;
        public int priceValue3;
        public int priceValue4;
        public int priceValue5;

        public int effectType;
        /// <summary>
        /// Six slots: index 0 is a fixed 0 and indices 1..5 mirror effectValue1..effectValue5, so
        /// level 0 means no effect.
        /// </summary>
        private double[] _effectValues;

        public double effectValue1;
        public double effectValue2;
        public double effectValue3;
        public double effectValue4;
        public double effectValue5;

        /// <summary>
        /// Must be called on the array element itself, not on a copy, because this is a struct and
        /// the filled arrays would otherwise be lost.
        /// </summary>
        public void Preprocess()
        {
            _priceValues = new int[5];
            _effectValues = new double[6];
            _effectValues[0] = 0;
            for (int i = 0; i < 5; i++)
            {
                // Reads the numbered public fields by name through reflection; GetValue(this)
                // boxes the struct, which is fine here because it only reads values.
                _priceValues[i] = (int)GetType().GetField("priceValue" + (i + 1)).GetValue(this);
                _effectValues[i + 1] = (double)GetType().GetField("effectValue" + (i + 1)).GetValue(this);
            }
        }

        /// <summary>
        /// Level is 1-based: level 1 returns priceValue1 and level 5 returns priceValue5; 0 or 6 is
        /// out of range.
        /// </summary>
        public int GetPriceValue(int level)
        {
            return _priceValues[level - 1];
        }

        /// <summary>
        /// Level is used directly as the index: level 0 returns 0 and level 3 returns effectValue3.
        /// </summary>
        public double GetEffectValue(int level)
        {
            return _effectValues[level];
        }
    }

    public struct CollectableItem
    {
        public int id;
        public int targetType;
        public double effectRange;
        public double effectValue;
        public int bufferType;
        public double duaration;
        public double period;
    }

    public struct Coin
    {
        public int id;
        public int diamond;
        public int coin;
    }

    /// <summary>
    /// A class, so the instances stored in _stageConfig are the same objects as those in _stages.
    /// </summary>
    public class Stage
    {
        public int id;
        public int stage;
        public int stageType;
        public int stageReq;
        public string name;
        public string desc;
        public int subStage;
        public int prefScene;
        public int prefabId;
        public int preview;
        public int offsetH;
        public int offsetV;
        public int tilePerSideH;
        public int tilePerSideV;

        /// <summary>
        /// Packed list of monster id and amount pairs, parsed by Preprocess into monsterLoadConfig
        /// only on sub-stage 1.
        /// </summary>
        public string monsterToLoad;

        public int monsterMinLevel;
        public int monsterMaxLevel;
        public int monsterWaves;
        public int monsterConcurrent;
        public double monsterGenerateInterval;
        public double singleMonsterChance;

        public int bossId;
        public int bossLevel;

        public int startHeroCount;
        public int unlockHero;

        public double uiNormalizedPos;

        public int rewardCoin;
        public int rewardDiamond;
        public string fragmentId;
        public string fragmentAmount;
        public string firstTimeFragment;

        public int lootChanceNothing;
        public int lootChanceCoin;
        public int lootChanceHeroUpper;
        public int lootChanceHeroLower;
        public int lootChanceItem;
        public string itemsToLoot;

        /// <summary>
        /// Stays null on every sub-stage other than 1.
        /// </summary>
        public MonsterIdAndAmount[] monsterLoadConfig;

        private string[] _temp;

        /// <summary>
        /// Example: "3:5;7:2" splits on ';' into two entries, giving id 3 amount 5 and id 7 amount
        /// 2. An empty field gives one empty entry, and int.Parse throws on it.
        /// </summary>
        public void Preprocess()
        {
            if (subStage == 1)
            {
                _temp = monsterToLoad.Split(';');
                monsterLoadConfig = new MonsterIdAndAmount[_temp.Length];
                for (int i = 0; i < monsterLoadConfig.Length; i++)
                {
                    // Init is called on the array slot directly so the struct in the array is the
                    // one that gets filled.
                    monsterLoadConfig[i].Init(_temp[i]);
                }
            }
        }
    }

    public struct MonsterIdAndAmount
    {
        public int id;
        public int amount;

        /// <summary>
        /// Expects "id:amount"; the split result goes into the shared static _tempStr of
        /// ConfigLoader, and a missing part or non-number throws.
        /// </summary>
        public void Init(string s)
        {
            _tempStr = s.Split(':');
            id = int.Parse(_tempStr[0]);
            amount = int.Parse(_tempStr[1]);
        }
    }

    public struct Skill
    {
        public int id;
        public string name;
        public string desc;
        public double searchPara1;
        public double searchPara2;
        public int searchTargetSelectType;
        public int searchTargetAmount;
        public int searchTargetType;
        public double projectileSpeed;
        public int hitTargetType;
        public double effectArea;
        public double effectRatio;
        public int bufferType;
        public double duaration;
        public double period;
        public double coolDown;
    }

    public struct Monster
    {
        public int id;
        public int prefId;
        public int aiType;
        public string animType;
        public double baseAttack;
        public double attackPerLevel;
        public double baseHp;
        public double hpPerLevel;
        public double attackInterval;
        public int canAttack;
        public int skill;
        public int castSfx;
        public int hitSfx;
        public int isBoss;

        public int skillEx;
        public double exInterval;
        public string exAnim;
        public int exCastSfx;
        public int exHitSfx;
    }

    public struct MonsterAttr
    {
        public int level;
        public int hp;
        public int attack;
        public int canAttack;
    }

    public struct Achievement
    {
        public int id;
        public string name;
        public string desc;
        public int type;
        public int typePara;
        public int icon;
        public int indexInType;
        public string reqValue;
        /// <summary>
        /// Parsed from reqValue in AchievementPreprocess, so a value larger than an int can be
        /// stored.
        /// </summary>
        public long value;
        public int diamondsReward;
    }

    public struct Shop
    {
        public int id;
        public string sku;
        public int bg;
        public string name;
        public string desc;
        public int itemType;
        public int itemTypePara;
        public int itemAmount;
        public int priceType;
        public int priceValue;
    }

    public struct VideoPrize
    {
        public int id;
        public int bg;
        public string name;
        public string desc;
        public int itemType;
        public int itemTypePara;
        public int itemAmount;
        public int priceType;
        public int priceValue;
    }

    public struct Tip
    {
        public int id;
        public string tip;
    }

    public struct Lottery
    {
        public int id;
        public int subLottery;
        public int type;
        public int para;
        public int amount;
        public int weight;
    }

    /// <summary>
    /// Milestone reward lists are stored as ";;" separated strings and parsed into int arrays by
    /// Preprocess.
    /// </summary>
    public class Milestone
    {
        public int id;
        public int stageCount;

        public string rewardHeroIds;
        public int[] rewardHeroIdList;
        public string rewardAmounts;
        public int[] rewardAmountList;

        private string[] _temp;

        public void Preprocess()
        {
            // Regex.Split on ";;" treats the semicolons literally; "1;;4" gives ["1","4"], and
            // each part must parse as an int.
            _temp = Regex.Split(rewardHeroIds, ";;");
            rewardHeroIdList = new int[_temp.Length];
            for (int i = 0; i < _temp.Length; i++)
            {
                rewardHeroIdList[i] = int.Parse(_temp[i]);
            }

            _temp = Regex.Split(rewardAmounts, ";;");
            rewardAmountList = new int[_temp.Length];
            for (int i = 0; i < _temp.Length; i++)
            {
                rewardAmountList[i] = int.Parse(_temp[i]);
            }
        }
    }

    /// <summary>
    /// Hero bonus rows with two ";;" separated hero id lists that Preprocess turns into
    /// List&lt;int&gt;.
    /// </summary>
    public class HeroBonus
    {
        public int id;
        public string heroesReq;
        public List<int> heroReqList;
        public string effectDesc;
        public string affectedHeroes;
        public List<int> affectedHeroList;
        public double addAttack;
        public double addDef;
        public double addHp;

        private string[] _temp;

        /// <summary>
        /// Same parsing as Milestone.Preprocess, but each call replaces the lists with new ones
        /// instead of appending to them.
        /// </summary>
        public void Preprocess()
        {
            _temp = Regex.Split(heroesReq, ";;");
            heroReqList = new List<int>();
            for (int i = 0; i < _temp.Length; i++)
            {
                heroReqList.Add(int.Parse(_temp[i]));
            }

            _temp = Regex.Split(affectedHeroes, ";;");
            affectedHeroList = new List<int>();
            for (int i = 0; i < _temp.Length; i++)
            {
                affectedHeroList.Add(int.Parse(_temp[i]));
            }
        }
    }
    #endregion

    #region Data collection
    /// <summary>
    /// Shared by every LoadConfig call; it only holds the most recently loaded asset.
    /// </summary>
    private static TextAsset _configAsset; // temp variable for loading configs;
    #region Hero
    private static Hero[] _heroes;
    public static HeroUpgrade[] _heroUpgrades;
    private static Emblem[] _emblems;
    private static CollectableItem[] _collectableItems;
    private static Coin[] _coins;
    /// <summary>
    /// Scratch buffer used by MonsterIdAndAmount.Init for split results.
    /// </summary>
    private static string[] _tempStr;
    #endregion Hero END
    #region Stage
    private static Stage[] _stages;
    /// <summary>
    /// Outer key is stage number, inner key is sub-stage number; filled by StagePreprocess.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Stage>> _stageConfig = new Dictionary<int, Dictionary<int, Stage>>();
    /// <summary>
    /// Stage numbers whose sub-stage 1 is of the Endless stage type.
    /// </summary>
    private static List<int> _endlessStages;
    /// <summary>
    /// Reused candidate buffer for GetRandomEndlessStage, cleared on each call.
    /// </summary>
    private static List<int> _tempEndlessStages = new List<int>();
    #endregion Stage END
    #region Skill
    private static Skill[] _skills;
    private static Dictionary<int, Skill> _skillDic = new Dictionary<int, Skill>();
    #endregion Skill END
    #region Monster
    private static Monster[] _monsters;
    private static MonsterAttr[] _monsterAttrs;
    private static Dictionary<int, Monster> _monsterDic = new Dictionary<int, Monster>();
    #endregion Monster END
    #region Achievement
    private static Achievement[] _achievements;
    private static Dictionary<int, Dictionary<int, Achievement>> _achievementDic = new Dictionary<int, Dictionary<int, Achievement>>();
    #endregion Achievement END
    #region Shop
    private static Shop[] _shops;
    private static Dictionary<string, Shop> _shopsBySku = new Dictionary<string, Shop>();
    #endregion Shop End
    #region VideoPrize
    private static VideoPrize[] _videoPrizes;
    #endregion VideoPrize End
    #region Tip
    private static Tip[] _tips;
    #endregion Tip END
    #region Lottery
    private static Lottery[] _lotteries;
    /// <summary>
    /// Total weight per sub-lottery, with the same index as _lotteryPools.
    /// </summary>
    private static List<int> _sumWeights = new List<int>();
    /// <summary>
    /// Rows grouped by subLottery; the list index is the sub-lottery number.
    /// </summary>
    private static List<List<Lottery>> _lotteryPools = new List<List<Lottery>>();
    #endregion Lottery End
    #region Milestone
    private static Milestone[] _milestones;
    #endregion Milestone End
    #region HeroBonus
    private static HeroBonus[] _heroBonuses;
    #endregion HeroBonus End
    #region HeroesInQuality
    /// <summary>
    /// One list of drawable hero ids per quality index, built by HeroPreprocess.
    /// </summary>
    private static List<List<int>> _heroesByQuality = new List<List<int>>();
    #endregion HeroesInQuality End
    #endregion

    #region Load

    /// <summary>
    /// Runs once: the static dictionaries and lists it fills are never cleared, so a second call
    /// adds duplicate keys, which Dictionary.Add rejects by throwing. Each preprocess step runs
    /// right after its own table is loaded.
    /// </summary>
    public static void LoadAllConfig()
    {
        _heroes = LoadConfig<Hero>("hero");
        HeroPreprocess();
        _heroUpgrades = LoadConfig<HeroUpgrade>("heroUpgrade");
        HeroUpgradePreprocess();
        _emblems = LoadConfig<Emblem>("emblem");
        // Uses an index loop so Preprocess mutates the struct stored in the array rather than a
        // copy.
        for(int i = 0; i < _emblems.Length; i++)
        {
            _emblems[i].Preprocess();
        }
        _collectableItems = LoadConfig<CollectableItem>("collectableItem");
        _coins = LoadConfig<Coin>("coin");
        _stages = LoadConfig<Stage>("stage");
        StagePreprocess();
        _skills = LoadConfig<Skill>("skill");
        SkillPreprocess();
        _monsters = LoadConfig<Monster>("monster");
        MonsterPreprocess();
        _monsterAttrs = LoadConfig<MonsterAttr>("monsterAttr");
        _achievements = LoadConfig<Achievement>("achievement");
        AchievementPreprocess();
        _shops = LoadConfig<Shop>("shop");
        ShopPreprocess();
        _videoPrizes = LoadConfig<VideoPrize>("videoPrize", true);
        _tips = LoadConfig<Tip>("tips");
        _lotteries = LoadConfig<Lottery>("lottery");
        LotteryPreprocess();
        _milestones = LoadConfig<Milestone>("milestone");
        MilestonePreprocess();
        _heroBonuses = LoadConfig<HeroBonus>("heroBonus");
        HeroBonusPreprocess();
    }

    private static T[] LoadConfig<T>(string name, bool isSingleLine = false)
    {
        // Reads Resources/Config/<name>; a missing asset leaves _configAsset null and the next line
        // throws.
        _configAsset = Resources.Load("Config/" + name) as TextAsset;
        // A single-line table holds one JSON object instead of an array, so it is wrapped in a
        // one-element array to keep the same return type.
        if (isSingleLine)
        {
            return new T[] { JsonMapper.ToObject<T>(_configAsset.text) };
        }
        return JsonMapper.ToObject<T[]>(_configAsset.text);
    }
    #endregion
    #region Hero
    /// <summary>
    /// Needs GlobalData.Instance to exist, because the bucket count comes from its qualityColors
    /// length.
    /// </summary>
    private static void HeroPreprocess()
    {
        for (int i = 0; i < GlobalData.Instance.qualityColors.Length; i++)
        {
            _heroesByQuality.Add(new List<int>());
        }
        for(int i = 0; i < _heroes.Length; i++)
        {
            if (_heroes[i].isDrawable == 1)
            {
                // Only drawable heroes are bucketed; a quality at or above the bucket count throws
                // ArgumentOutOfRangeException.
                _heroesByQuality[_heroes[i].quality].Add(_heroes[i].id);
            }
        }
    }
    /// <summary>
    /// Assumes hero ids start at 1 and match row order, so id 7 is _heroes[6].
    /// </summary>
    public static Hero GetHero(int id)
    {
        return _heroes[id - 1];
    }

    public static int GetHeroAmount()
    {
        return _heroes.Length;
    }

    public static Hero[] GetHeroes()
    {
        return _heroes;
    }

    public static List<int> GetHeroesInQuality(int quality)
    {
        return _heroesByQuality[quality];
    }
    #endregion
    #region HeroUpgrade
    private static void HeroUpgradePreprocess()
    {
        for (int i = 0; i < _heroUpgrades.Length; i++)
        {
            _heroUpgrades[i].fragmentReq = new int[5] { _heroUpgrades[i].quality0, _heroUpgrades[i].quality1, _heroUpgrades[i].quality2,
            _heroUpgrades[i].quality3, _heroUpgrades[i].quality4 };
        }
    }
    /// <summary>
    /// Level is 1-based and quality is 0-based; level 2 and quality 3 reads quality3 from the
    /// second row.
    /// </summary>
    public static int GetUpgradeReq(int level, int quality)
    {
        return _heroUpgrades[level-1].fragmentReq[quality];
    }
    #endregion
    #region Emblem
    public static Emblem GetEmblem(int id)
    {
        return _emblems[id - 1];
    }

    public static int GetEmblemAmount()
    {
        return _emblems.Length;
    }
    #endregion
    #region CollectableItem
    public static CollectableItem GetCollectableItem(int id)
    {
        return _collectableItems[id - 1];
    }

    public static int GetCollectableItemAmount()
    {
        return _collectableItems.Length;
    }
    #endregion
    #region Coin
    public static Coin GetCoin(int id)
    {
        return _coins[id-1];
    }
    public static int GetCoinAmount()
    {
        return _coins.Length;
    }
    #endregion
    #region Stage
    /// <summary>
    /// Adding a second row with the same stage and sub-stage throws, because Dictionary.Add does
    /// not allow duplicate keys.
    /// </summary>
    private static void StagePreprocess()
    {
        for (int i = 0; i < _stages.Length; i++)
        {
            _stages[i].Preprocess();
            if (!_stageConfig.ContainsKey(_stages[i].stage))
            {
                _stageConfig.Add(_stages[i].stage, new Dictionary<int, Stage>());
            }
            _stageConfig[_stages[i].stage].Add(_stages[i].subStage, _stages[i]);
        }

        _endlessStages = new List<int>();
        foreach (var kv in _stageConfig)
        {
            // Every stage must have a sub-stage 1, because the endless check reads only that entry
            // and a missing key throws.
            if (kv.Value[1].stageType == (int)GlobalEnum.StageType.Endless)
            {
                _endlessStages.Add(kv.Key);
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException if either the stage or the sub-stage is missing.
    /// </summary>
    public static Stage GetStageConfig(int stage, int subStage = 1)
    {
        return _stageConfig[stage][subStage];
    }

    public static int GetStageAmount()
    {
        return _stageConfig.Count;
    }

    public static int GetSubStageCount(int stage)
    {
        return _stageConfig[stage].Count;
    }

    public static int GetStageTotalMonsterWaves(int stage)
    {
        int result = 0;
        foreach (var kv in _stageConfig[stage])
        {
            result += kv.Value.monsterWaves;
        }
        return result;
    }

    public static Vector3 GetLastSubStageOffset(int stage)
    {
        // Uses the sub-stage count as the key, so sub-stages must be numbered 1..n; with 3
        // sub-stages it reads key 3.
        Stage s = _stageConfig[stage][_stageConfig[stage].Count];
        return new Vector3(s.offsetH, 0.0f, s.offsetV);
    }

    /// <summary>
    /// Picks an endless stage other than the previous one when there is a choice.
    /// </summary>
    public static int GetRandomEndlessStage(int lastEndlessStage)
    {
        // With one endless stage it is returned even if it equals lastEndlessStage; with none,
        // indexing [0] throws.
        if (_endlessStages.Count <= 1)
        {
            return _endlessStages[0];
        }

        _tempEndlessStages.Clear();
        for (int i = 0; i < _endlessStages.Count; i++)
        {
            if (_endlessStages[i] != lastEndlessStage)
            {
                _tempEndlessStages.Add(_endlessStages[i]);
            }
        }
        // Unity's integer Random.Range excludes the max; for endless [4,9,12] and last 9, it picks
        // 4 or 12 with equal chance.
        return _tempEndlessStages[Random.Range(0, _tempEndlessStages.Count)];
    }
    #endregion Stage END
    #region Skill
    /// <summary>
    /// Duplicate skill ids throw on Add.
    /// </summary>
    private static void SkillPreprocess()
    {
        for (int i = 0; i < _skills.Length; i++)
        {
            _skillDic.Add(_skills[i].id, _skills[i]);
        }
    }
    public static Skill GetSkill(int id)
    {
        return _skillDic[id];
    }
    #endregion Skill END
    #region Monsters
    private static void MonsterPreprocess()
    {
        for (int i = 0; i < _monsters.Length; i++)
        {
            _monsterDic.Add(_monsters[i].id, _monsters[i]);
        }
    }
    public static Monster GetMonster(int id)
    {
        return _monsterDic[id];
    }

    public static MonsterAttr GetMonsterAttr(int level)
    {
        return _monsterAttrs[level-1];
    }
    #endregion Monsters END
    #region Achievement
    /// <summary>
    /// reqValue must parse as a long, or long.Parse throws during load.
    /// </summary>
    private static void AchievementPreprocess()
    {
        for (int i = 0; i < _achievements.Length; i++)
        {
            _achievements[i].value = long.Parse(_achievements[i].reqValue);
            if (!_achievementDic.ContainsKey(_achievements[i].type))
            {
                _achievementDic.Add(_achievements[i].type, new Dictionary<int, Achievement>());
            }
            // Grouped by type, then by indexInType; a repeated index within the same type throws.
            _achievementDic[_achievements[i].type].Add(_achievements[i].indexInType, _achievements[i]);
        }
    }

    public static int GetAchievementTypeCount()
    {
        return _achievementDic.Count;
    }

    public static int GetAchievementCountOfType(int type)
    {
        return _achievementDic[type].Count;
    }

    public static Achievement GetAchievement(int type, int index)
    {
        return _achievementDic[type][index];
    }

    /// <summary>
    /// Uses the count as the key, so indexInType must run from 1 to n within each type.
    /// </summary>
    public static Achievement GetLastAchievementOfType(int type)
    {
        return _achievementDic[type][_achievementDic[type].Count];
    }
    #endregion Achievement END
    #region Shop
    public static int GetShopCount()
    {
        return _shops.Length;
    }

    public static Shop GetShop(int id)
    {
        return _shops[id - 1];
    }

    public static Shop GetShopBySku(string sku)
    {
        return _shopsBySku[sku];
    }

    /// <summary>
    /// Rows with an empty sku are left out of the sku lookup but can still be reached by id;
    /// repeated non-empty skus throw.
    /// </summary>
    private static void ShopPreprocess()
    {
        for (int i = 0; i < _shops.Length; i++)
        {
            if (_shops[i].sku != string.Empty)
                _shopsBySku.Add(_shops[i].sku, _shops[i]);
        }
    }
    #endregion Shop END
    #region VideoPrize
    public static VideoPrize GetVideoPrize(int id)
    {
        return _videoPrizes[id - 1];
    }
    #endregion VideoPrize END
    #region Tip
    public static int GetTipsCount()
    {
        return _tips.Length;
    }

    public static Tip GetTip(int id)
    {
        return _tips[id - 1];
    }
    #endregion Tip END
    #region Lottery
    public static int GetSumWeight(int subLottery)
    {
        return _sumWeights[subLottery];
    }

    public static List<Lottery> GetLotteryList(int sublottery)
    {
        return _lotteryPools[sublottery];
    }

    /// <summary>
    /// Rows must be ordered so subLottery rises by at most one per new pool: only one list is added
    /// when the index reaches Count, so a jump from 0 to 2 throws on the next line.
    /// </summary>
    private static void LotteryPreprocess()
    {
        for (int i = 0; i < _lotteries.Length; i++)
        {
            if (_lotteries[i].subLottery >= _lotteryPools.Count)
            {
                _lotteryPools.Add(new List<Lottery>());
            }
            _lotteryPools[_lotteries[i].subLottery].Add(_lotteries[i]);
            if (_lotteries[i].subLottery >= _sumWeights.Count)
            {
                _sumWeights.Add(0);
            }
            // Example: sub-lottery 0 rows with weights 10 and 30 give a sum weight of 40.
            _sumWeights[_lotteries[i].subLottery] += _lotteries[i].weight;
        }
    }
    #endregion Lottery END
    #region Milestone
    /// <summary>
    /// Milestone is a class, so calling Preprocess on each element fills the stored objects
    /// directly.
    /// </summary>
    private static void MilestonePreprocess()
    {
        for (int i = 0; i < _milestones.Length; i++)
        {
            _milestones[i].Preprocess();
        }
    }
    public static Milestone GetMilestone(int id)
    {
        return _milestones[id - 1];
    }

    public static int GetMilestoneCount()
    {
        return _milestones.Length;
    }
    #endregion Milestone END
    #region HeroBonus
    /// <summary>
    /// Parses the packed hero id strings of every bonus row; a non-numeric part throws during load.
    /// </summary>
    private static void HeroBonusPreprocess()
    {
        for (int i = 0; i < _heroBonuses.Length; i++)
        {
            _heroBonuses[i].Preprocess();
        }
    }
    public static HeroBonus GetHeroBonus(int id)
    {
        return _heroBonuses[id - 1];
    }

    public static int GetHeroBonusCount()
    {
        return _heroBonuses.Length;
    }
    #endregion HeroBonus END

}
