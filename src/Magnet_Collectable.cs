/*
 * When the owning Collectable reports a hit, this turns on the hero leader's magnet and passes the
 * hit's id along.
 */
using UnityEngine;

public class Magnet_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;

	void Awake () {
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachHitterHitDelegate(OnHitterHit);
	}

    private void OnHitterHit(HeroLeaderController hlc, int id) {
        hlc.SetMagnet(true, id);
    }
}
