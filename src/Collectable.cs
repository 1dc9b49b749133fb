/*
 * Drives a pooled blast, freeze or flash pickup that rides a terrain block and fires attached
 * effect delegates when the hero leader collects it. The script sits under a pickup root: sibling
 * 0 is the visible model and the sibling "Die" holds the vanish effect, while the "Effect" and
 * "FX" children below it carry the item's behavior. OnEnable rearms it, and LateUpdate holds it
 * above its block until the block stops. Both collection and destruction end in OnEnd after 1.5
 * seconds, which restores the model and deactivates the root for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Collectable : MonoBehaviour {
    public GlobalEnum.CollectableItemType itemType;

    ConfigLoader.CollectableItem _collectableItemTemplate;

    /// <summary>
    /// Attached handlers are combined with +=, so attaching the same handler twice makes it run
    /// twice per event; nothing here detaches them.
    /// </summary>
    public delegate void OnEffectActivate();
    public delegate void OnHitterHit(List<GameObject> targetList, int id);
    public delegate void OnHitterHitSpec(HeroLeaderController hlc, int id);
    OnEffectActivate _onEffectActivate;
    OnHitterHit _onHitterHit;
    OnHitterHitSpec _onHitterHitSpec;

    public void AttachEffectActivateDelegate(OnEffectActivate del) {
        _onEffectActivate += del;
    }

    public void AttachHitterHitDelegate(OnHitterHit del) {
        _onHitterHit += del;
    }

    /// <summary>
    /// This overload is chosen by a handler that takes a HeroLeaderController, and it feeds the
    /// second OnTargetHit.
    /// </summary>
    public void AttachHitterHitDelegate(OnHitterHitSpec del) {
        _onHitterHitSpec += del;
    }

    Transform _target;
    public void AttachTarget(Transform target) {
        _target = target;
    }
    bool _isCountingDown = false;
    float _timeLeft;
    bool _isMoving = false;
    Vector3 _offset;

    bool _isDestroying = false;
    Transform _destroyFX;
    bool _isCollected = false;

    private void Awake() {
        Init();
        // The trigger box is enlarged so the hero picks the item up from a wider area.
        transform.GetComponent<BoxCollider>().size = new Vector3(15f, 15f, 15f);
        _destroyFX = transform.parent.Find("Die");
        _offset = new Vector3(0, 5, 0);
    }

    private void Init() {
        // The template is read in Awake, so itemType must be set before the object first wakes; a
        // later change to itemType does not alter range or damage.
        _collectableItemTemplate = ConfigLoader.GetCollectableItem((int)itemType);

        switch (itemType) {
            // Blast scales its hit sphere by the emblem modifier; for example, a range of 10 with
            // a modifier of 0.2 gives a radius of 12. Damage is the template value unchanged.
            // CollectableController.Instance must already exist when this Awake runs.
            case GlobalEnum.CollectableItemType.Blast:
                // extended range
                transform.Find("Effect/TargetHitter").GetChild(0).GetComponent<SphereCollider>().radius = ((float)_collectableItemTemplate.effectRange) * (1+CollectableController.Instance.GetCollectableMod((int)GlobalEnum.EmblemEffectType.BlastAreaExtend));

                // extended power
                transform.Find("Effect/Effector").GetChild(0).GetComponent<Blast_Collectable>().SetDamage((float)_collectableItemTemplate.effectValue);
                // The FX stays hidden until the item is collected.
                transform.Find("FX").gameObject.SetActive(false);
                break;
            case GlobalEnum.CollectableItemType.Freeze:
                transform.Find("FX").gameObject.SetActive(false);
                break;
            case GlobalEnum.CollectableItemType.Flash:
                transform.Find("FX").gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    private void OnEnable() {
        // Runs on every activation from the pool, after Awake on the first one, so the flags reset
        // and the item follows its target again.
        _isCollected = false;

        _isDestroying = false;
        _destroyFX.gameObject.SetActive(false);
        _isCountingDown = true;
        _timeLeft = GlobalData.Instance.CollectableWait;

        _isMoving = true;
    }

    private void LateUpdate() {
        if (_target==null) {
            return;
        }
        // Once the block has stopped, following ends until the next activation.
        if (!_isMoving) {
            return;
        }
        // While the block moves, the item rides 5 units above it.
        transform.parent.position = _target.position + _offset;

        CheckIfTargetMoving();
    }

    void CheckIfTargetMoving() {
        // The target must carry a TerrainBlockController, and after the block stops the item drops
        // to height 0 at the block's x and z.
        if (!_target.GetComponent<TerrainBlockController>().IsMoving) {
            _isMoving = false;
            // z for 3D(as y is 3-ward)
            transform.parent.position = new Vector3(_target.position.x, 0, _target.position.z);
        }
    }

    /// <summary>
    /// Removes the item when its block is inactive, or when the block's stage block sits under the
    /// last block root from StageBlockManager.
    /// </summary>
    public void CheckIfDestroy() {
        if (!_target.gameObject.activeInHierarchy) {
            DestroySelf();
            return;
        }
        if (_target.GetComponent<TerrainBlockController>().stageBlockController.transform.parent == StageBlockManager.Instance.GetLastBlockRoot()) {
            DestroySelf();
        }
    }

    void DestroySelf() {
        // A collected item is already finishing through OnEnd, so destruction is skipped.
        if (_isCollected) {
            return;
        }

        _isDestroying = true;

        PlayDestroyFX();

        // Hiding sibling 0 hides the model at once while the vanish effect plays.
        transform.parent.GetChild(0).gameObject.SetActive(false);
        
        StartCoroutine(WaitAndEnd());
    }

    private void OnTriggerEnter(Collider other) {
        if (_isDestroying) {
            return;
        }

        if (other.gameObject.layer == (int)GlobalEnum.GameLayer.HeroContactor) {
            if (other.transform.parent == HeroLeaderController.Instance.GetLeader()) {
                OnCollected();
            }
        }
    }

    void OnCollected() {
        _isCollected = true;
        _isCountingDown = false;
        // Counts one pickup for this stage under the item type's index.
        StageController.Instance.AddItemCollectedInStage((int)itemType, 1);
        transform.parent.GetChild(0).gameObject.SetActive(false);
        // Disabling the box stops a second collection, since OnTriggerEnter does not check
        // _isCollected; OnEnd re-enables it.
        gameObject.GetComponent<BoxCollider>().enabled = false;        

        if (_onEffectActivate != null) {
            _onEffectActivate();
        }
        switch (itemType) {
            case GlobalEnum.CollectableItemType.Blast:
                transform.Find("FX").gameObject.SetActive(true);
                break;
            case GlobalEnum.CollectableItemType.Freeze:
                transform.Find("FX").gameObject.SetActive(true);
                break;
            case GlobalEnum.CollectableItemType.Flash:
                transform.Find("FX").gameObject.SetActive(true);
                break;
            default:
                break;
        }
        PlayCollectSfx();

        StartCoroutine(WaitAndEnd());
    }

    IEnumerator WaitAndEnd() {
        yield return new WaitForSeconds(1.5f);
        OnEnd();
    }

    void PlayDestroyFX() {
        _destroyFX.gameObject.SetActive(true);
    }

    public void OnTargetHit(List<GameObject> targetList) {
        if (_onHitterHit != null) {
            // Handlers receive the negated item type as the id; for example, a type whose value is
            // 2 arrives as -2.
            _onHitterHit(targetList, -(int)itemType);
        }
    }

    public void OnTargetHit(HeroLeaderController hlc) {
        if (_onHitterHitSpec != null) {
            _onHitterHitSpec(hlc, -(int)itemType);
        }
    }

    public void OnEnd() {
        transform.parent.GetChild(0).gameObject.SetActive(true);
        gameObject.GetComponent<BoxCollider>().enabled = true;

        switch (itemType) {
            case GlobalEnum.CollectableItemType.Blast:
                transform.Find("FX").gameObject.SetActive(false);
                break;
            case GlobalEnum.CollectableItemType.Freeze:
                transform.Find("FX").gameObject.SetActive(false);
                break;
            case GlobalEnum.CollectableItemType.Flash:
                transform.Find("FX").gameObject.SetActive(false);
                break;
            default:
                break;
        }
        // Deactivating the root also deactivates this object, so the next reuse passes through
        // OnEnable again.
        transform.parent.gameObject.SetActive(false);
    }

    void PlayCollectSfx() {
        if (collectSfx!=null) {
            GameSoundController.Instance.PlaySfx(collectSfx, 1f);
        }
    }

    public AudioClip collectSfx;
}
