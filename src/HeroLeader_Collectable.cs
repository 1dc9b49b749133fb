/*
 * On activation, this reports the single HeroLeaderController instance as the hit target instead
 * of a list of monsters.
 */
using UnityEngine;

public class HeroLeader_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;

	void Awake () {
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachEffectActivateDelegate(OnActivate);
	}

    private void OnActivate() {
        _thisCollectable.OnTargetHit(HeroLeaderController.Instance);
    }
}
