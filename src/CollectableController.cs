/*
 * A singleton that places pooled items, coins and keys at a target's ground position and clears
 * them again; the pools are child objects under "Item", "Coin" and "Key". Awake sets the instance
 * and caches the three roots. It then fills a table that maps each emblem's effect type to its
 * value at the player's current emblem level, read through GetCollectableMod. Loot and generate
 * calls reuse an inactive child, and destroy calls walk the active ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CollectableController : MonoBehaviour {
    public static CollectableController Instance {
        get;
        private set;
    }

    private Transform _itemRoot;
    private Transform _coinRoot;
    private Transform _keyRoot;

    private Transform _target;

    /// <summary>
    /// The table is keyed by emblem effect type; Add throws if two emblems share a type, and the
    /// lookup throws for a type no emblem has.
    /// </summary>
    private Dictionary<int, float> _collectableMods = new Dictionary<int, float>();
    public float GetCollectableMod(int type) {
        return _collectableMods[type];
    }

    void Awake() {
        Instance = this;
        _itemRoot = transform.Find("Item");
        _coinRoot = transform.Find("Coin");
        _keyRoot = transform.Find("Key");

        // Emblem ids start at 1, so loop index i maps to emblem i + 1; with 3 emblems, ids 1, 2
        // and 3 are read.
        for (int i = 0; i < ConfigLoader.GetEmblemAmount(); i++) {
            ConfigLoader.Emblem emblem = ConfigLoader.GetEmblem(i + 1);
            _collectableMods.Add(emblem.effectType, (float)emblem.GetEffectValue(GlobalData.Instance.GetEmblemLevel(i + 1)));
        }
    }

	/// <summary>
	/// One item slot is picked at random, and if it is already active nothing drops; with 4 slots
	/// and 3 active, that is a 3 in 4 chance of no drop.
	/// </summary>
	public void LootItemAt(Transform target) {
        _target = _itemRoot.GetChild(UnityEngine.Random.Range(0, _itemRoot.childCount));
        if(_target.gameObject.activeInHierarchy) {
            return;
        }
		// Subtracting only the y component puts the item at height 0 below the target, so (5, 2,
		// 7) becomes (5, 0, 7).
		_target.position = target.position - new Vector3(0f, target.position.y, 0f);
        // The Collectable of each item slot sits on its child 1.
        _target.GetChild(1).GetComponent<Collectable>().AttachTarget(target);
        _target.gameObject.SetActive(true);
	}

	/// <summary>
	/// This uses the first inactive coin, and if every coin is active the call does nothing.
	/// </summary>
	public void LootCoinAt(Transform target, Vector3 offset, GlobalEnum.CoinType type, bool isCoinSelfDestroy = true) {
        for(int i=0; i < _coinRoot.childCount; i++) {
            _target = _coinRoot.GetChild(i);
            if(_target.gameObject.activeInHierarchy) {
                continue;
            }
            // This uses the same ground projection as items, then adds offset so coins can spread
            // around the target.
            _target.position = target.position - new Vector3(0f, target.position.y, 0f) + offset;
            _target.gameObject.SetActive(true);
            _target.GetComponent<Coin>().SetType(type);
            _target.GetComponent<Coin>().SetDestroySelf(isCoinSelfDestroy);
            return;
        }
    }

    /// <summary>
    /// Active coins are destroyed outright, while active items only run their own destroy check.
    /// </summary>
    public void DestroyAll() {
        for (int i = 0; i < _coinRoot.childCount; i++) {
            if (_coinRoot.GetChild(i).gameObject.activeInHierarchy) {
                _coinRoot.GetChild(i).GetComponent<Coin>().DestroySelf();
            }
        }

        for(int i=0; i < _itemRoot.childCount; i++) {
            if (_itemRoot.GetChild(i).gameObject.activeInHierarchy) {
                _itemRoot.GetChild(i).GetChild(1).GetComponent<Collectable>().CheckIfDestroy();
            }
        }
    }

    /// <summary>
    /// Unlike DestroyAll, this only asks each active coin to try destroying itself and leaves items
    /// alone.
    /// </summary>
    public void DestroyCoins() {
        for (int i = 0; i < _coinRoot.childCount; i++) {
            if (_coinRoot.GetChild(i).gameObject.activeInHierarchy) {
                _coinRoot.GetChild(i).GetComponent<Coin>().TryDestroySelf();
            }
        }
    }

    public void GenerateKeyAt(Transform target) {
        _target = GetAKey();
        _target.position = target.position - new Vector3(0f, target.position.y, 0f);
        _target.gameObject.SetActive(true);
    }

    /// <summary>
    /// When every key is active, this falls back to child 0, so a new key moves the first one.
    /// </summary>
    private Transform GetAKey() {
        for (int i = 0; i < _keyRoot.childCount; i++) {
            if (!_keyRoot.GetChild(i).gameObject.activeInHierarchy) {
                return _keyRoot.GetChild(i);
            }
        }
        return _keyRoot.GetChild(0);
    }

    public void DestroyAllKey() {
        for(int i=0; i < _keyRoot.childCount; i++) {
            if (_keyRoot.GetChild(i).gameObject.activeInHierarchy) {
                _keyRoot.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
