/*
 * Static helpers that map direction enums to x-z unit vectors and back, measure x-z distance, read
 * an id out of a panel name, colour a hero name by quality and compute battle power from raw stats
 * or from a hero template and level. The two static fields are scratch space overwritten by each
 * call, not kept state.
 */
using UnityEngine;

public class GlobalMethods {
    #region Static Methods
    // Translate the direction enum to the vector
    public static Vector3 GetDirectionVector(GlobalEnum.DirectionEnum direction) {
        switch (direction) {
            case GlobalEnum.DirectionEnum.Up:
                return new Vector3(0, 0, 1);
            case GlobalEnum.DirectionEnum.Right:
                return new Vector3(1, 0, 0);
            case GlobalEnum.DirectionEnum.Down:
                return new Vector3(0, 0, -1);
            case GlobalEnum.DirectionEnum.Left:
                return new Vector3(-1, 0, 0);
            default:
                return new Vector3();
        }
    }

    // Calculate Distance Between 2 Points
    public static float GetDistanceByTheWayBetween(Vector3 positionA, Vector3 positionB) {
        // Sums the x and z gaps and ignores y, so (1,0,2) and (4,5,-2) give 3 + 4 = 7.
        return Mathf.Abs(positionA.x - positionB.x) + Mathf.Abs(positionA.z - positionB.z);
    }

    // Calculate the direction from startPos to targetPos
    public static GlobalEnum.DirectionEnum GetDirectionByPoints(Vector3 startPos, Vector3 targetPos) {
        if (targetPos == startPos) {
            return GlobalEnum.DirectionEnum.Up;
        } 
        else {
            Vector3 vector = targetPos - startPos;
            // Equal points return Up; otherwise any x change of 0.0001 or more wins over z, so an
            // offset of (0.5, 0, 3) yields Right, and only a near-zero x falls back to the sign of
            // z, where zero or negative z gives Down.
            if (Mathf.Abs(vector.x) < 0.0001)
            {
                if (vector.z > 0)
                {
                    return GlobalEnum.DirectionEnum.Up;
                }
                else
                {
                    return GlobalEnum.DirectionEnum.Down;
                }
            }
            else
            {
                if (vector.x > 0)
                {
                    return GlobalEnum.DirectionEnum.Right;
                }
                else
                {
                    return GlobalEnum.DirectionEnum.Left;
                }
            }
        }
    }

    private static string[] _tempString;
    public static int GetIdByPanelName(string name) {
        // Splitting "Panel(12)" on both parentheses gives "Panel", "12" and an empty piece, so
        // index 1 holds the number.
        _tempString = name.Split('(', ')');
        return int.Parse(_tempString[1]);
    }

    public static string GetHeroNameByQuality(int id) {
        return string.Format("<color={1}>{0}</color>", ConfigLoader.GetHero(id).name, GlobalData.Instance.qualityColors[ConfigLoader.GetHero(id).quality]);
    }

    public static int GetBattlePower(int hp, int attack, float attackInterval) {
        // Hp plus five times attack divided by interval: hp 100, attack 10 and interval 2 give 100
        // + 25 = 125.
        return Mathf.FloorToInt(hp) + Mathf.FloorToInt(attack / attackInterval * 5);
    }

    public static int GetBattlePowerWithMod(int hp, int attack, float attackInterval, DataStructs.HeroPropertyMod mod) {
        // Hp is scaled by one plus addHp and divided by one minus a third of addDef before
        // flooring, while the attack term matches the unmodified overload.
        return Mathf.FloorToInt(hp * (1 + mod.addHp) / (1 - mod.addDef / 3)) + Mathf.FloorToInt(attack / attackInterval * 5);
    }

    static private ConfigLoader.Hero _heroTemplate;
    public static int GetBattlePower(int id, int level) {
        _heroTemplate = ConfigLoader.GetHero(id);
        // Stats grow linearly from level 1, and the attack quotient is truncated before the
        // times-five, so attack 14 at interval 3 adds 4 * 5 = 20 rather than the 23 the raw-stat
        // overload gives.
        return (int)(_heroTemplate.baseHp + _heroTemplate.hpPerLevel * (level - 1)) + (int)((_heroTemplate.baseAttack + _heroTemplate.attackPerLevel * (level - 1)) / _heroTemplate.attackInterval) * 5;
    }

    public static int GetBattlePowerWithMod(int id, int level, DataStructs.HeroPropertyMod mod) {
        _heroTemplate = ConfigLoader.GetHero(id);
        return Mathf.FloorToInt((int)(_heroTemplate.baseHp + _heroTemplate.hpPerLevel * (level - 1)) * (1 + mod.addHp) / (1 - mod.addDef / 3)) + Mathf.FloorToInt((int)((_heroTemplate.baseAttack + _heroTemplate.attackPerLevel * (level - 1)) / _heroTemplate.attackInterval) * 5);
    }
    #endregion
}
