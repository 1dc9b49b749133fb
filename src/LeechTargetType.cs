/*
 * Who a leech effect targets: the caster or the lowest-hp hero.
 */
using UnityEngine;

public enum LeechTargetType {
    Caster = 0,
    LeastHpInHeroes
}
