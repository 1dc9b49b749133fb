/*
 * When the owning Collectable activates its effect, this gathers every monster under the stage's
 * active monster root that is active in the hierarchy. It then reports that list back as the hit
 * targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllEnemy_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;
    private Transform _activeMonsterRoot;
    private List<GameObject> _targetList = new List<GameObject>();

	void Awake () {
        // The Collectable is found on the great-grandparent, so this component must stay exactly
        // three levels below it.
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachEffectActivateDelegate(OnActivate);
	}

    private void OnActivate() {
        _activeMonsterRoot = StageController.Instance.GetActiveMonsterRoot();
        // The list is cleared on each activation so targets from an earlier use do not carry over.
        _targetList.Clear();
        for (int i = 0; i < _activeMonsterRoot.childCount; i++) {
            if (_activeMonsterRoot.GetChild(i).gameObject.activeInHierarchy) {
                // Each monster's target object is taken from child 0 of its child 0.
                _targetList.Add(_activeMonsterRoot.GetChild(i).GetChild(0).GetChild(0).gameObject);
            }
        }
        _thisCollectable.OnTargetHit(_targetList);
    }
}
