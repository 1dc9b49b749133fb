/*
 * Applies a special terrain's effect to the heroes standing on it. Each hero root maps to the
 * child colliders it currently overlaps, so the enter effect fires only on the first overlap and
 * the exit effect only when the last one ends. While the game is running, Update deals periodic
 * terrain damage to every mapped hero.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecTerrainFunctionController : MonoBehaviour
{
    public GlobalEnum.SpecTerrainType type;

    /// <summary>
    /// Key is the hero root; value is the set of this terrain's colliders it is touching.
    /// </summary>
    private Dictionary<Transform, List<Transform>> _targetHeroes = new Dictionary<Transform, List<Transform>>();
    private float _timeSinceLast;
    private float _effectInterval = 0.5f;

    // Update is called once per frame
    void Update()
    {
        if (!GameController.Instance.IsGaming)
        {
            return;
        }

        // Subtracting the interval keeps the remainder: two 0.3 s frames reach 0.6, fire once, and
        // carry 0.1 forward. At most one tick fires per frame.
        _timeSinceLast += Time.deltaTime;

        if (_timeSinceLast >= _effectInterval)
        {
            _timeSinceLast -= _effectInterval;
            OnEffect();
        }
    }

    private void OnEffect()
    {
        foreach(KeyValuePair<Transform, List<Transform>> entry in _targetHeroes)
        {
            // Damage amount is 0.05 for Ice and 0.10 for every other type.
            entry.Key.GetComponent<HeroController>().OnTerrainDamage(type, type == GlobalEnum.SpecTerrainType.Ice ? 0.05f : 0.10f);
        }
    }

    private void EffectOnEnter(Transform hero)
    {
        if (type == GlobalEnum.SpecTerrainType.Ice)
        {
            // The Ice slow is applied to and removed from the leader only.
            if (hero != HeroLeaderController.Instance.GetLeader()) return;
            hero.GetComponent<HeroController>().OnTerrainSlow(true);
        }
    }

    private void EffectOnExit(Transform hero)
    {
        if (type == GlobalEnum.SpecTerrainType.Ice)
        {
            if (hero != HeroLeaderController.Instance.GetLeader()) return;
            hero.GetComponent<HeroController>().OnTerrainSlow(false);
        }
    }

    public void OnHeroEnter(Transform hero, Transform collider)
    {    
        if (_targetHeroes.ContainsKey(hero))
        {
            // A second overlap by the same hero is only recorded, so the enter effect is not
            // repeated.
            if (!_targetHeroes[hero].Contains(collider))
            {
                _targetHeroes[hero].Add(collider);
            }
        }
        else
        {
            _targetHeroes.Add(hero, new List<Transform>());
            _targetHeroes[hero].Add(collider);
            EffectOnEnter(hero);
        }
    }

    public void OnHeroExit(Transform hero, Transform collider)
    {
        if (_targetHeroes.ContainsKey(hero))
        {
            // Exits from colliders that were never recorded are ignored.
            if (_targetHeroes[hero].Contains(collider))
            {
                _targetHeroes[hero].Remove(collider);
                if (_targetHeroes[hero].Count == 0)
                {
                    _targetHeroes.Remove(hero);
                    EffectOnExit(hero);
                }
            }
        }
    }
}
