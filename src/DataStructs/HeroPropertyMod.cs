/*
 * Three fractional stat bonuses (attack, defence, hit points) that CritterProperty turns into
 * multipliers and damage reduction. Instances can be copied, summed field by field with
 * AddPropertyMod, or zeroed with Clear.
 */
using UnityEngine;

namespace DataStructs
{
    public class HeroPropertyMod
    {
        public float addAttack;
        public float addDef;
        public float addHp;

        public HeroPropertyMod(float addAttack, float addDef, float addHp)
        {
            this.addAttack = addAttack;
            this.addDef = addDef;
            this.addHp = addHp;
        }

        /// <summary>
        /// Copies the values, so the new instance changes independently of the source.
        /// </summary>
        public HeroPropertyMod(HeroPropertyMod mod)
        {
            this.addAttack = mod.addAttack;
            this.addDef = mod.addDef;
            this.addHp = mod.addHp;
        }

        public void AddPropertyMod(HeroPropertyMod mod)
        {
            addAttack += mod.addAttack;
            addDef += mod.addDef;
            addHp += mod.addHp;
        }

        public void Clear()
        {
            addAttack = 0;
            addDef = 0;
            addHp = 0;
        }
    }
}
