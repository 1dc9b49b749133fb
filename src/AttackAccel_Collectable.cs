/*
 * When the owning Collectable reports a hit, this turns on attack acceleration on the hero leader
 * and passes the hit's id along.
 */
using UnityEngine;

public class AttackAccel_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;

	void Awake () {
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachHitterHitDelegate(OnHitterHit);
	}

    private void OnHitterHit(HeroLeaderController hlc, int id) {
        hlc.SetAttackAccel(true, id);
    }
}
