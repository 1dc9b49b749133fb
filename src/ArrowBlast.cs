/*
 * Flies a projectile at the first target and, on its first contact, turns it into an area blast.
 * Hitting a collider on the skill's hit layer, or a wall, stops the flight. It then swaps the box
 * hit collider for a sphere search collider sized to the skill's damage area and gathers every
 * distinct hit-layer parent that enters the sphere. Two frames later the gathered list goes to the
 * controller. Reset then hides the projectile and restores its colliders and start position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowBlast : MonoBehaviour {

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
	void Awake() {
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ActivateTowards);
		_skillController.AttachResetSkillDelegate(Reset);
		_originalLocalPos = transform.localPosition;
		_hitEffect = transform.parent.parent.Find("HitEffect");
		_lastPos = new Vector3(-1, -1, -1);
		_hitCollider = GetComponent<BoxCollider>();
		_searchCollider = GetComponent<SphereCollider>();
		// The radius is read only here, so a later change to the skill's damage area does not
		// resize the sphere.
		_searchCollider.radius = _skillController.DamageArea;
	}

	void ActivateTowards(List<GameObject> targetList) {
		_isMoving = true;
		_isSearching = false;
		_skillController.PlayCastSfx();
		GetMovePara(targetList);
	}
	void GetMovePara(List<GameObject> targetList) {
		_speed = _skillController.GetProjectileSpeed();
		// Requires a non-empty list whose first entry is a live object to aim at.
		transform.LookAt(targetList[0].transform);
		_speedVector = transform.forward * _speed;
	}

	void Update() {
		if (!_isMoving) {
			return;
		}
		// A y of -1 marks that no position is known yet; the first moving frame takes the real
		// one.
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
				// A wall hit still opens the search sphere, so the blast can catch targets near
				// the wall, with the effect placed at the projectile's own position.
				PlayHitEffectAt(transform.position);
				_isSearching = true;
				_isMoving = false;
				_hitCollider.enabled = false;
				_searchCollider.enabled = true;
				StartCoroutine(WaitAndSendTargetList());
			}
		} else {
			// Once searching, contacts only add new hit-layer parents; duplicates and walls are
			// ignored.
			if (other.transform.parent.gameObject.layer == (int)_skillController.GetHitTargetType() && !_resultList.Contains(other.transform.parent.gameObject)) {
				_resultList.Add(other.transform.parent.gameObject);
			}
		}
	}
	/// <summary>
	/// Waiting two frames lets trigger entries from the newly enabled sphere arrive before the list
	/// is sent.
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
