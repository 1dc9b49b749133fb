/*
 * When its Collectable activates, this collects the critters inside a sphere around it and reports
 * them as the hit targets. The sphere collider stays off until activation and is then enabled for
 * three frames so trigger events can fill the list. After that it is switched off again and the
 * list is sent. SetRange sets the sphere's radius.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyInRange_Collectable : MonoBehaviour {
    private Collectable _thisCollectable;

    private SphereCollider _collider;

    private List<GameObject> _targetList = new List<GameObject>();

	void Awake () {
        _thisCollectable = transform.parent.parent.parent.GetComponent<Collectable>();
        _thisCollectable.AttachEffectActivateDelegate(OnActivate);

        _collider = gameObject.GetComponent<SphereCollider>();
        _collider.enabled = false;
	}

    /// <summary>
    /// This must be called after Awake, which caches the collider.
    /// </summary>
    public void SetRange(float range) {
        _collider.radius = range;
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer != Global.LAYER_CRITTER) {
            return;
        }
        // The critter is tracked by the parent of its collider, and the Contains check keeps each
        // critter in the list only once.
        if (!_targetList.Contains(other.transform.parent.gameObject)) {
            _targetList.Add(other.transform.parent.gameObject);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.layer != Global.LAYER_CRITTER) {
            return;
        }
        // Removing on exit keeps only the critters still inside when the wait ends.
        if (_targetList.Contains(other.transform.parent.gameObject)) {
            _targetList.Remove(other.transform.parent.gameObject);
        }
    }

    private void OnActivate() {
        Reset();
        _collider.enabled = true;
        //sphere collider will trigger obj in these following frames

        StartCoroutine(WaitAndSendTargetList());
    }

    private void Reset() {
        _targetList.Clear();
    }

    /// <summary>
    /// The loop yields three frames before the list is read, so trigger callbacks for the newly
    /// enabled collider have time to arrive.
    /// </summary>
    IEnumerator WaitAndSendTargetList() {
        int count = 0;
        while (count < 3) {
            yield return null;
            count++;
        }
        SendTargetList();
    }

    private void SendTargetList() {
        _collider.enabled = false;
        _thisCollectable.OnTargetHit(_targetList);
    }
}
