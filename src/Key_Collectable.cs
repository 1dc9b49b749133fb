/*
 * When the owning Collectable reports a hit, this tries to open the next stage gate by key; the
 * hero leader and the id are not used.
 */
using UnityEngine;

public class Key_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;

	void Awake () {
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachHitterHitDelegate(OnHitterHit);
	}

    private void OnHitterHit(HeroLeaderController hlc, int id) {
        StageBlockManager.Instance.TryOpenNextGateByKey();
    }
}
