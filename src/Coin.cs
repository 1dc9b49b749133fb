/*
 * Runs one pooled pickup. The pickup shows the child named after its coin type and counts down to
 * vanishing. Once a magnet trigger touches it, it flies toward the hero, and contact with the
 * leader's pickup collider credits coins or diamonds. SetType must be called on each reuse,
 * because it resets the flags, picks the visible child and starts the timer. Collection and expiry
 * both hide the model; after one second the object is parked at the origin and deactivated for
 * reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour {
    GlobalEnum.CoinType _type;

    bool _isMagneted = false;
    float _speed;
    bool _isCountingDown = false;
    float _timeLeft;
    bool _isDestroying = false;
    Transform _destroyFX;

    public AudioClip coinSfx;
    public AudioClip diamondSfx;

    bool _toShow;
    Transform _targetCoin;
    bool _isCollected = false;

    /// <summary>
    /// When false, LateUpdate skips the countdown, so the coin stays until it is collected or
    /// destroyed from outside.
    /// </summary>
    bool _doDestroySelf = true;

    public void SetDestroySelf(bool isTrue) {
        _doDestroySelf = isTrue;
    }

    private void Awake() {
        // SetType and DestroySelf use this vanish effect, so a child named "Die" must exist.
        _destroyFX = transform.Find("Die");
    }

    void Start() {
        transform.GetComponent<BoxCollider>().size = new Vector3(15f, 15f, 15f);
        // The magnet pull is three times walking speed; for example, a walkSpeed of 10 gives 30
        // units per second.
        _speed = GlobalData.Instance.walkSpeed*3f;
    }

    private void LateUpdate() {
        if (!GameController.Instance.IsGaming) {
            return;
        }

        if (_doDestroySelf) {
            // Expiry only counts while the coin is not already vanishing; a magnet hit or
            // collection switches counting off.
            if (_isCountingDown && !_isDestroying) {
                _timeLeft -= Time.deltaTime;
                if (_timeLeft < 0) {
                    DestroySelf();
                }
            }
        }        
        if (_isMagneted) {
            // The coin re-aims every frame, so it homes in on the leader even while the leader
            // moves.
            transform.LookAt(HeroLeaderController.Instance.transform);
            transform.position += transform.forward * _speed * Time.deltaTime;
        }
    }

    public void SetType(GlobalEnum.CoinType type) {
        _isCollected = false;

        _isDestroying = false;
        _destroyFX.gameObject.SetActive(false);
        _type = type;
        ShowCoinByType();
        _isCountingDown = true;
        // Coins live twice the collectable wait; for example, a wait of 5 seconds gives 10.
        _timeLeft = GlobalData.Instance.CollectableWait*2f;

        PlayDestroyFX();
    }

    public void TryDestroySelf() {
        if (!_isMagneted) {
            DestroySelf();
        }
    }

    public void DestroySelf() {
        // A coin that is being pulled or is already collected cannot expire, so neither the timer
        // nor TryDestroySelf removes it.
        if (_isCollected||_isMagneted) {
            return;
        }

        _isDestroying = true;

        PlayDestroyFX();
        
        transform.Find(_type.ToString()).gameObject.SetActive(false);
        StartCoroutine(WaitAndClose());
    }

    void PlayDestroyFX() {
        // Switching the effect off first makes it restart if it is still playing.
        if (_destroyFX.gameObject.activeInHierarchy) {
            _destroyFX.gameObject.SetActive(false);
        }
        _destroyFX.gameObject.SetActive(true);
    }

    void ShowCoinByType() {
        for (int i = 0; i < transform.childCount; i++) {
            _targetCoin = transform.GetChild(i);
            // Children are matched by name against the enum text, so each type needs a child named
            // exactly after it.
            _toShow = _targetCoin.name == _type.ToString();
            if (_targetCoin.gameObject.activeInHierarchy != _toShow) {
                _targetCoin.gameObject.SetActive(_toShow);
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (_isDestroying || _isCollected) {
            return;
        }

        // The hero contactor layer is the hero's pickup collider; only the current leader's child can
        // collect.
        if (other.gameObject.layer == (int)GlobalEnum.GameLayer.HeroContactor) {
            if (other.transform.parent == HeroLeaderController.Instance.GetLeader()) {
                OnCollected();
            }
        }
        if (other.gameObject.layer == LayerMask.NameToLayer("Magnet")) {
            // Diamonds ignore the magnet and keep their timer running.
            if (_type!=GlobalEnum.CoinType.Diamond) {
                _isMagneted = true;
                _isCountingDown = false;
            }           
        }
    }

    void OnCollected() {
        _isCollected = true;
        _isCountingDown = false;
        if (_type == GlobalEnum.CoinType.Diamond) {
            StageController.Instance.AddDiamond(ConfigLoader.GetCoin((int)_type).diamond);
        } else {
            // The coin value is scaled by the global rate; for example, 5 coins at rate 2 adds 10.
            StageController.Instance.AddCoin(ConfigLoader.GetCoin((int)_type).coin*GlobalData.Instance.CoinRate);
        }
        
        if (_isMagneted) {
            _isMagneted = false;
        }
        
        PlayCollectEffect();
        PlayCollectSfx();

        // turn off coin
        transform.Find(_type.ToString()).gameObject.SetActive(false);
        StartCoroutine(WaitAndClose());
    }

    void PlayCollectEffect() {
        transform.Find("Effect").gameObject.SetActive(true);
    }

    IEnumerator WaitAndClose() {
        yield return new WaitForSeconds(1f);
        // The pose is reset so the pooled object starts clean on its next spawn.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        this.gameObject.SetActive(false);
    }

    void PlayCollectSfx() {
        if (_type!=GlobalEnum.CoinType.Diamond) {
            if (coinSfx!=null) {
                GameSoundController.Instance.PlaySfx(coinSfx, 1f);
            }
        } else {
            if (diamondSfx != null) {
                GameSoundController.Instance.PlaySfx(diamondSfx, 1f);
            }
        }        
    }

}
