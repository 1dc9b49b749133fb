/*
 * Holds one hero's or monster's combat stats: level, hit points, attack power, timing, damage
 * reduction and battle power. The typed and copying constructors, LevelUp and UnlockHero rebuild
 * stats from ConfigLoader templates, growing linearly with level, while the parameterless
 * constructors use fixed defaults. Battle code changes CurrentHp through the two modify methods,
 * which both clamp it to 0..MaxHp. A HeroPropertyMod stored by RefreshBattlePower changes MaxHp,
 * AttackPower and DamageReduce only when ApplyPropertyMod runs, and a later template rebuild
 * discards those changes.
 */
using UnityEngine;
using DataStructs;

public class CritterProperty
{
    //init vars but logic
    private GlobalEnum.CritterType _critterType;
    public HeroPropertyMod PropertyMod;

    //var from template
    private ConfigLoader.Hero _heroTemplate;
    private float _maxHpRatio;
    private float _attackPowerRatio;

    private ConfigLoader.Monster _monsterTemplate;
    private ConfigLoader.MonsterAttr _monsterAttrTemplate;

    #region interface
    //init
    public CritterProperty()
    {
        Init();
    }

    public CritterProperty(bool canAttack)
    {
        Init();

        CanAttack = canAttack;
    }

    /// <summary>
    /// Builds stats from the templates for this id and level; Init is not called, so for a type
    /// other than Hero or Monster every stat keeps its default of zero or false.
    /// </summary>
    public CritterProperty(GlobalEnum.CritterType critterType, int id, int level)
    {
        _critterType = critterType;
        Id = id;

        switch (_critterType)
        {
            case GlobalEnum.CritterType.Hero:
                InitAsHero(level);
                break;
            case GlobalEnum.CritterType.Monster:
                InitAsMonster(level);
                break;
        }
    }

    /// <summary>
    /// Rebuilds from the templates at the source's level instead of copying values, so CurrentHp
    /// starts full and an applied mod is not carried over; the mod numbers go into a new instance,
    /// so later edits to either side stay apart.
    /// </summary>
    public CritterProperty(CritterProperty property)
    {
        _critterType = property.GetCritterType();
        Id = property.Id;

        switch (_critterType)
        {
            case GlobalEnum.CritterType.Hero:
                InitAsHero(property.Level);
                break;
            case GlobalEnum.CritterType.Monster:
                InitAsMonster(property.Level);
                break;
        }

        PropertyMod = new HeroPropertyMod(property.PropertyMod);
    }
    #endregion

    #region properties
    public int Id
    {
        get;
        private set;
    }

    public GlobalEnum.CritterType GetCritterType()
    {
        return _critterType;
    }

    public int Level
    {
        get;
        private set;
    }

    public int MaxHp
    {
        get;
        private set;
    }

    public int CurrentHp
    {
        get;
        private set;
    }

    public int AttackPower
    {
        get;
        private set;
    }

    public bool CanAttack
    {
        get;
        private set;
    }

    public float AttackInterval
    {
        get;
        private set;
    }

    public float DamageReduce
    {
        get;
        private set;
    }

    public float SkillExChance
    {
        get;
        private set;
    }

    public float SkillExInterval
    {
        get;
        private set;
    }

    public int BattlePower
    {
        get;
        private set;
    }
    #endregion

    #region logic
    //init
    private void Init()
    {
        // Template-free defaults; SkillExChance and BattlePower are not set here and stay 0.
        Level = 1;
        MaxHp = 100;
        CurrentHp = MaxHp;
        AttackPower = 65;
        DamageReduce = 0;
        CanAttack = false;
        AttackInterval = 1;
        SkillExInterval = 0;
    }

    private void InitAsHero(int level)
    {

        Level = level;

        // A negative level is stored but stops before the template lookup, so the other stats keep
        // the values they already had.
        if (Level < 0)
        {
            return;
        }

        _heroTemplate = ConfigLoader.GetHero(Id);

        // Linear growth from the level-1 base, truncated to int: baseHp 100, hpPerLevel 12.5,
        // level 3 gives 100 + 25 = 125.
        MaxHp = (int)(_heroTemplate.baseHp + _heroTemplate.hpPerLevel * (level - 1));
        CurrentHp = MaxHp;
        AttackPower = (int)(_heroTemplate.baseAttack + _heroTemplate.attackPerLevel * (level - 1));
        CanAttack = true;
        DamageReduce = 0;
        AttackInterval = (float)_heroTemplate.attackInterval;

        BattlePower = GlobalMethods.GetBattlePower(MaxHp, AttackPower, AttackInterval);

        _maxHpRatio = 1;
        _attackPowerRatio = 1;

        SkillExChance = 0;
    }

    private void InitAsMonster(int level)
    {
        Level = level;
        _monsterTemplate = ConfigLoader.GetMonster(Id);
        _monsterAttrTemplate = ConfigLoader.GetMonsterAttr(level);

        MaxHp = (int)(_monsterTemplate.baseHp + _monsterTemplate.hpPerLevel * (level - 1));
        CurrentHp = MaxHp;
        AttackPower = (int)(_monsterTemplate.baseAttack + _monsterTemplate.attackPerLevel * (level - 1));
        DamageReduce = 0;

        // A monster can attack exactly when its template's canAttack value is 0.
        CanAttack = _monsterTemplate.canAttack == 0;

        AttackInterval = (float)_monsterTemplate.attackInterval;
        SkillExInterval = (float)_monsterTemplate.exInterval;
    }

    public void ModifyCurrentHp(int mod)
    {
        //critter take damage
        if (mod < 0)
        {
            // Damage is scaled by the unreduced fraction and floored toward more damage: mod -10
            // with DamageReduce 0.25 gives -7.5, then -8.
            mod = Mathf.FloorToInt(mod * (1 - DamageReduce));

            // A hit that scales to zero, as with DamageReduce 1, still removes one point; healing
            // (positive mod) skips this whole block.
            if (Mathf.Abs(mod) < 1)
            {
                mod = -1;
            }
        }

        CurrentHp += mod;

        CurrentHpValidate();
    }

    //heal(+) / take damage(-)
    public void ModifyCurrentHpInPercentage(float modPercent)
    {
        if (modPercent < 0)
        {
            // Reduction is subtracted from the fraction, not multiplied: -0.3 with DamageReduce
            // 0.1 becomes -0.2, so MaxHp 333 loses 66.6, floored to 67.
            modPercent += DamageReduce;

            // Capped at 0 so reduction can cancel damage but never turn it into healing; unlike
            // ModifyCurrentHp there is no one-point minimum.
            if (modPercent > 0)
                modPercent = 0;
        }

        CurrentHp += Mathf.FloorToInt(MaxHp * modPercent);

        CurrentHpValidate();
    }

    private void CurrentHpValidate()
    {
        if (CurrentHp < 0)
            CurrentHp = 0;
        else if (CurrentHp > MaxHp)
            CurrentHp = MaxHp;
    }

    public float GetHpInProportion()
    {
        return (float)CurrentHp / MaxHp;
    }

    public void LevelUp()
    {
        if (_critterType != GlobalEnum.CritterType.Hero)
            return;

        // Rebuilding from the template resets CurrentHp to full and drops any applied PropertyMod;
        // GlobalData.HeroLevelUp gives the hero its mod back.
        InitAsHero(Level + 1);
    }

    //used in lottery
    public void UnlockHero()
    {
        if (_critterType != GlobalEnum.CritterType.Hero)
            return;

        InitAsHero(1);
    }

    public void ResetHp()
    {
        CurrentHp = MaxHp;
    }

    public void RefreshBattlePower(HeroPropertyMod mod)
    {
        // Stored by reference, so later AddPropertyMod or Clear calls on that object change this
        // critter's mod too; MaxHp and AttackPower are untouched here.
        PropertyMod = mod;

        BattlePower = GlobalMethods.GetBattlePowerWithMod(MaxHp, AttackPower, AttackInterval, PropertyMod);
    }

    public void ApplyPropertyMod()
    {
        //check it be null
        if (PropertyMod == null)
        {
            return;
        }

        // Each call scales the current values again, so calls compound: MaxHp 200 with addHp 0.15
        // becomes 230, then 264. CurrentHp is not raised.
        MaxHp += Mathf.FloorToInt(MaxHp * PropertyMod.addHp);
        AttackPower += Mathf.FloorToInt(AttackPower * PropertyMod.addAttack);
        // Defence converts at one third, replacing the old value: addDef 0.6 gives DamageReduce
        // 0.2.
        DamageReduce = PropertyMod.addDef / 3f;
    }

    #endregion
}
