using System;

namespace GlobalEnum {
    // What direction we use in the game.
    public enum DirectionEnum {
        /// <summary>
        /// None is -1 so Up..Left take 0..3; GetDirectionVector falls back to a zero vector for
        /// None.
        /// </summary>
        None = -1,
        Up,
        Right,
        Down,
        Left
    }

    // Two Types of Critter
    [Serializable] public enum CritterType {
        Hero = 31,
        Monster = 30
    }

    // Layer of the walls that stop projectiles.
    public enum TerrainLayer {
        Wall = 29
    }

    // Layer of the heroes' contact collider.
    public enum GameLayer {
        HeroContactor = 31
    }

    // Kinds of buff effect.
    public enum BuffEffectType {
    }

    // Monster AI Type
    public enum MonsterAIType {
        Walk = 0,
        Stay
    }

    // How should a monster use waypoint list
    public enum MonsterWaypointListType {
        Circulate = 0,
        Backtrack
    }

    // Team Buffer Effect Types
    public enum TeamBufferEffectType {
        Shield = 1,
        AttackAccel = 2,
        Magnet = 3,
        SlowDown = 4,
        Frozen = 5,
        Paralysed = 6,
        Invulnerable = 10,
        TerrainSlow = 15
    }

    // Two Types of Stage Mark
    [Serializable] public enum StageMarkType {
        Normal = 1,
        Boss = 2
    }

    // Types of Stage Scene
    public enum StageScene {
        Forest = 1,
        Swamp = 3,
        Snow = 5,
        Plain = 7
    }

    // Types of Stage
    public enum StageType {
        Normal = 0,
        Boss,
        Endless,
        Elite,
        Treasure
    }

    // Type of Hero's Member Search
    [Serializable] public enum HeroMemberSearchType {
        All = -1,
        Random = 0,
        LeastHpInProportion,
        Leader
    }

    // Which method do we use to select a Unit in the unit list.
    [Serializable] public enum TargetSelectType {
        Random = -1,
        Nearest = 0,
        Farthest,
        All = 10
    }

    // What type of portal are we holding.
    public enum PortalType {
        Portal = 0,
        Chest
    }

    // What kind of sfx do we use in battle.
    public enum GameCommonSfx {
        Death = 0,
        Collect,
        OpenChest,
        Exclamation,
        Fall
    }

    // How we evoke a buff.
    public enum BuffEvokeOccasion {
        Periodic = 1,
        OnHurt
    }

    // What kind of item that a unit can have.
    public enum CollectableItemType {
        Shield = 1,
        AttackAccel,
        Magnet,
        Blast,
        Freeze,
        Flash,
        Poison,
        Potion
    }

    // What kind of Bonus we have.
    public enum BonusType {
        None = -1,
        AttackPower = 0,
        MaxHp,
        AttackInterval,
        DamageReduce
    }

    // What type of item shop have in the shop card.
    public enum ShopItemType {
        Gold,
        Diamond,
        UnlockHero,
        /// <summary>
        /// GemDoubler jumps to 5, so 4 is unused; code indexing by this enum must not assume a
        /// dense range.
        /// </summary>
        Lottery,
        GemDoubler = 5
    }

    // What type of price an item has.
    public enum PriceType {
        /// <summary>
        /// Cash is -1 and WatchVideo 10, so these values are not usable as a contiguous array
        /// index.
        /// </summary>
        Cash = -1,
        Gold = 0,
        Diamond = 1,
        WatchVideo = 10
    }

    // What type of Achievement can player get.
    public enum AchievementType {
        HeroesOwned = 1,
        HeroesAboveLevel = 2,
        StagePassed = 3,
        BossStageCleared = 4,
        BossKilled = 5,
        MonstersKilled = 6,
        BestEndlessWave = 7,
        MostEndlessBossKilled = 8,
        ItemsCollected = 9,
        FreezeCollected = 10,
        BlastCollected = 11,
        FlashCollected = 12,
        MagnetCollected = 13,
        AttackAccelCollected = 14,
        ShieldCollected = 15,
        LeaderSkillCastTime = 16,
        AccumCoin = 17,
        CoinUsed = 18,
        AccumDiamond = 19,
        DiamondUsed = 20
    }

    // What type of coin player can get.
    public enum CoinType {
        Diamond = 1,
        Coin = 2,
        GreenGem = 3,
        BlueGem = 4,
        RedGem = 5
    }

    // What type of currency player will pay for lottery.
    public enum LotteryType {
        Coin = 1,
        Diamond,
        Fragment
    }

    // What emblem effect is.
    public enum EmblemEffectType {
        DropGem = 0,
        FreezeDuarationExtend,
        ShieldDuarationExtend,
        MagnetDuatationExtend,
        AttackAccelDuarationExtend,
        HpPotionIncrease,
        ChestLootMore,
        BlastAreaExtend,
        PoisonResistIncrease,
        ParalyzeDuarationExtend
    }

    // What kind of next gate we have.
    public enum NextGateType {
        None = 0,
        Normal,
        Key
    }

    // Type of sns.
    public enum SnsType {
        Facebook = 0,
        Twitter,
        Instagram
    }

    // What music do we player in game UI.
    public enum UIMusic {
        UIBGM = 0
    }

    // What sfx do we have in UI.
    public enum UISFX {
        None = -1,
        BattleStart = 0,
        SpendCoin,
        HeroLevelUp,
        UIClose,
        UIErrorClick,
        UIOpen,
        Gold,
        Diamond,
        Firework,
        FallOnGround,
        NewHero
    }

    // What type of notice do we have.
    public enum NoticeType {
        Hero,
        Video,
        Milestone
    }

    // What special terrain do we have.
    public enum SpecTerrainType {
        Fire,
        Ice,
        Poison
    }

    // What sfx do we play when using skill.
    public enum SkillSfx {
        Sword,
        Bow,
        Throw,
        Gun,
        Fire,
        Ice,
        Bolt,
        Magic,
        Heal,
        PhysicalHit,
        FireHit,
        IceHit,
        BoltHit,
        MagicHit
    }

    // What Tutorial should be done be players.
    public enum Tutorial {
        BasicMove = 0,
        CollectSupportItems,
        KillRangedMonsters,
        UseLeaderSkill,
        CollectAttackItems,
        KillHealMonsters,
        FirstGame = 32,
        LevelUpHero,
        EndlessGuide,
        UpgradeEmblem,
        BossGuide,
        ReviveGuide
    }
}
