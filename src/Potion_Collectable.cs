/*
 * When the owning Collectable reports a hit, this triggers a potion regen on the hero leader,
 * passing the hit's id.
 */
using UnityEngine;

public class Potion_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;

	void Awake () {
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachHitterHitDelegate(OnHitterHit);
	}

    private void OnHitterHit(HeroLeaderController hlc, int id) {
        hlc.PotionRegen(id);
    }
}
