/*
 * Drives a key pickup that waits on the ground, flies toward the next gate once the leader hero
 * touches it, then opens that gate on contact and disables itself. Awake and OnEnable both call
 * Reset to clear the flags and effects, and OnEnable then shows the waiting effect. Trigger
 * contacts move the key from waiting to flying to destroying, and each step replays the destroy
 * effect.
 */
using UnityEngine;
using System.Collections;

public class Key : MonoBehaviour {
    private float _flySpeed;
    private Transform _stayFx;
    private Transform _flyFx;
    private Transform _destroyFx;

    private bool _isDestroying;

    //fly to target end
    private bool _isFlying;
    private Transform _target;

    void Awake() {
        // The key flies 20% faster than walking speed, so a walk speed of 5 gives 6 units per
        // second.
        _flySpeed = GlobalData.Instance.walkSpeed * 1.2f;
        _stayFx = transform.Find("StayFx");
        _flyFx = transform.Find("FlyFx");
        _destroyFx = transform.Find("Die");

        Reset();
    }

    void OnEnable() {
        Reset();

        _stayFx.gameObject.SetActive(true);
        PlayDestroyFx();
    }

    void LateUpdate() {
        if (_isFlying) {
            // The key moves along its own forward axis, which LookAt aimed at the gate when it was
            // collected.
            transform.Translate(0f, 0f, _flySpeed * Time.deltaTime);
        }
    }

    void PlayDestroyFx() {
        // Switching the effect off first makes it restart when it is already on.
        if (_destroyFx.gameObject.activeInHierarchy) {
            _destroyFx.gameObject.SetActive(false);
        }
        _destroyFx.gameObject.SetActive(true);
    }

    private void OnTriggerEnter(Collider other) {
        // Once the key has hit the gate, further contacts are ignored until Reset.
        if (_isDestroying) {
            return;
        }

        if (other.gameObject.layer == (int)GlobalEnum.GameLayer.HeroContactor) {
            if (other.transform.parent == HeroLeaderController.Instance.GetLeader()) {
                OnCollected();
            }
        }
        else if (other.gameObject.layer == (int)GlobalEnum.TerrainLayer.Wall) {
            // A collider on the gate itself or on one of its children counts as the gate.
            if (other.transform.parent == StageBlockManager.Instance.GetNextGate() || other.transform.parent.parent == StageBlockManager.Instance.GetNextGate()) {
                OnHitGate();
            }
        }
    }

    private void OnCollected() {
        // This stops a second leader contact from re-aiming a key already in flight.
        if (_isFlying) {
            return;
        }
        _target = StageBlockManager.Instance.GetNextGate();
        transform.LookAt(_target);
        _isFlying = true;
        _stayFx.gameObject.SetActive(false);
        _flyFx.gameObject.SetActive(true);

        PlayDestroyFx();
    }

    private void OnHitGate() {
        _isDestroying = true;
        _isFlying = false;
        _flyFx.gameObject.SetActive(false);
        StageBlockManager.Instance.TryOpenNextGateByKey();

        PlayDestroyFx();

        StartCoroutine(WaitAndCloseSelf());
    }

    /// <summary>
    /// Child 0 is hidden right away; after one second the key returns to the origin, resets and
    /// deactivates so it can be placed again.
    /// </summary>
    IEnumerator WaitAndCloseSelf() {
        transform.GetChild(0).gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);

        //reset
        transform.position = Vector3.zero;
        Reset();
        gameObject.SetActive(false);
    }

    private void Reset() {
        _isDestroying = false;
        _isFlying = false;
        transform.GetChild(0).gameObject.SetActive(true);
        _stayFx.gameObject.SetActive(false);
        _flyFx.gameObject.SetActive(false);
        _destroyFx.gameObject.SetActive(false);
    }
}
