/*
 * When the owning Collectable reports a hit, this turns the flash state on for each target monster
 * and passes the hit id along. Every target needs a MonsterController.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flash_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;

    void Awake() {
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachHitterHitDelegate(OnHitterHit);
    }

    private void OnHitterHit(List<GameObject> targetList, int id) {
        for(int i = 0; i < targetList.Count; i++) {
            targetList[i].GetComponent<MonsterController>().OnFlash(true, id);
        }
    }
}
