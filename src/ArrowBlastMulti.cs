/*
 * One of several blast projectiles, one per effect child of the skill. Each aims at the first
 * target and then turns by an angle set by its effect's index, so the copies fan out around the
 * aim line. On first contact with a hit-layer collider or a wall, each stops and swaps its box hit
 * collider for a sphere sized to the damage area. It gathers distinct hit-layer parents for two
 * frames, reports them for its own effect, and resets to its start hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowBlastMulti : MonoBehaviour {

	SkillController _skillController;
	Vector3 _originalLocalPos;
	float _speed;
	bool _isMoving;
	Vector3 _speedVector, _deltaVector;
	float _distance;
	Transform _hitEffect;

	Vector3 _lastPos;
	SphereCollider _searchCollider;
	BoxCollider _hitCollider;
	int _index;
	/// <summary>
	/// Degrees between neighbouring steps of the fan, set on the component.
	/// </summary>
	public float angleBetween;
	void Awake() {
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ActivateTowards);
		_skillController.AttachResetSkillDelegate(Reset);
		_originalLocalPos = transform.localPosition;
		_hitEffect = transform.parent.parent.Find("HitEffect");
		_lastPos = new Vector3(-1, -1, -1);
		_hitCollider = GetComponent<BoxCollider>();
		_searchCollider = GetComponent<SphereCollider>();
		_searchCollider.radius = _skillController.DamageArea;
		// Position of this projectile's effect among the skill's effects; 0 flies straight, and -1
		// (not found) also flies straight.
		_index = _skillController.GetIndex(transform.parent.parent);
	}

	void ActivateTowards(List<GameObject> targetList) {
		_isMoving = true;
		_isSearching = false;
		_skillController.PlayCastSfx();
		GetMovePara(targetList);
	}
	void GetMovePara(List<GameObject> targetList) {
		_speed = _skillController.GetProjectileSpeed();
		// A null list skips both aiming and fanning; a null first entry still fans out from the
		// current facing.
		if (targetList != null) {
			if (targetList[0] != null) {
				transform.LookAt(targetList[0].transform);
			}
			if (_index > 0) {
				// Index 1 turns by -angleBetween, 2 by +angleBetween, 3 by -2×, 4 by +2×, so odd
				// and even indices alternate sides and the step grows every pair.
				transform.eulerAngles += new Vector3(0, ((_index - 1) / 2 + 1) * angleBetween* (_index % 2 == 0 ? 1 : -1), 0);
			}
		}
		
		_speedVector = transform.forward * _speed;
	}

	void Update() {
		if (!_isMoving) {
			return;
		}
		if (_lastPos.y <= -0.5f) {
			_lastPos = transform.position;
		}
		transform.position = _lastPos + Time.deltaTime * _speedVector;
		_lastPos = transform.position;
	}
	bool _isSearching;
	List<GameObject> _resultList = new List<GameObject>();
	void OnTriggerEnter(Collider other) {
		if (!_isSearching) {
			if (other.transform.parent.gameObject.layer == (int)_skillController.GetHitTargetType()) {
				PlayHitEffectAt(other.transform);
				_resultList.Add(other.transform.parent.gameObject);
				_isSearching = true;
				_isMoving = false;
				_hitCollider.enabled = false;
				_searchCollider.enabled = true;
				StartCoroutine(WaitAndSendTargetList());
			} else if (other.gameObject.layer == (int)GlobalEnum.TerrainLayer.Wall) {
				// A wall hit still opens the search sphere, with the effect placed at the
				// projectile itself.
				PlayHitEffectAt(transform.position);
				_isSearching = true;
				_isMoving = false;
				_hitCollider.enabled = false;
				_searchCollider.enabled = true;
				StartCoroutine(WaitAndSendTargetList());
			}
		} else {
			// After the first contact only new hit-layer parents are added.
			if (other.transform.parent.gameObject.layer == (int)_skillController.GetHitTargetType() && !_resultList.Contains(other.transform.parent.gameObject)) {
				_resultList.Add(other.transform.parent.gameObject);
			}
		}
	}
	/// <summary>
	/// Waiting two frames lets trigger entries from the newly enabled sphere arrive before this
	/// effect's list is sent.
	/// </summary>
	IEnumerator WaitAndSendTargetList() {
		for (int a = 0; a < 2; a++) {
			yield return null;
		}
		_skillController.OnHitterHit(transform, _resultList);
		Reset();
	}
	void PlayHitEffectAt(Transform target) {
		_hitEffect.position = target.position;
		_hitEffect.gameObject.SetActive(true);
		_hitEffect.GetComponent<EffectFinisher>().SetTarget(target);
	}
	void PlayHitEffectAt(Vector3 position) {
		_hitEffect.position = position;
		_hitEffect.gameObject.SetActive(true);
		_hitEffect.GetComponent<EffectFinisher>().SetTarget(position);
	}
	void Reset() {
		_isMoving = false;
		_isSearching = false;
		_resultList.Clear();
		if (transform.localPosition != _originalLocalPos) {
			transform.localPosition = _originalLocalPos;
		}
		_lastPos = new Vector3(-1, -1, -1);
		_hitCollider.enabled = true;
		_searchCollider.enabled = false;
		transform.parent.gameObject.SetActive(false);
	}
}
