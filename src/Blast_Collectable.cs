/*
 * When the owning Collectable reports a hit, this applies blast damage to each target monster,
 * using the percentage given to SetDamage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blast_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;
    /// <summary>
    /// This stays 0 until SetDamage is called, and the same value is passed to every target.
    /// </summary>
    private float _damagePercent;

    public void SetDamage(float percent) {
        _damagePercent = percent;
    }

    void Awake() {
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachHitterHitDelegate(OnHitterHit);
    }

    private void OnHitterHit(List<GameObject> targetList, int id) {
        for(int i = 0; i < targetList.Count; i++) {
            // Each target must carry a MonsterController, or this call throws.
            targetList[i].GetComponent<MonsterController>().OnBlastHit(_damagePercent);
        }
    }
}
