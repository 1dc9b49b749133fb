/*
 * Forwards this object's trigger-enter events to every delegate attached through
 * AttachColliderTriggerDelegate; with none attached, events are ignored.
 */
using UnityEngine;

public class CritterCollider : MonoBehaviour {
    public delegate void ColliderTriggerDelegate(Collider other);
    private ColliderTriggerDelegate onColliderTriggerEnter;

    public void AttachColliderTriggerDelegate(ColliderTriggerDelegate del) {
        // Because += chains delegates, attaching the same method twice calls it twice.
        onColliderTriggerEnter += del;
    }

    void OnTriggerEnter(Collider other) {
        if (onColliderTriggerEnter != null) {
            onColliderTriggerEnter(other);
        }
    }
}
