/*
 * Flies a projectile in a straight line toward the first target when the owning skill activates
 * its hitters, and reports its first trigger contact. A collider whose parent is on the skill's
 * hit layer becomes the single hit, with the hit effect placed on it. A wall reports an empty
 * list, which the controller treats as the effect finishing. Either way Reset puts the arrow back
 * at its start and hides its parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class Arrow : MonoBehaviour {

	SkillController _skillController;
	Vector3 _originalLocalPos;
	float _speed;
	bool _isMoving;
	Vector3 _speedVector, _deltaVector;
	float _distance;
	Transform _hitEffect;

	Vector3 _lastPos;
	void Awake() {
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ActivateTowards);
		_skillController.AttachResetSkillDelegate(Reset);
		_originalLocalPos = transform.localPosition;
		_hitEffect = transform.parent.parent.Find("HitEffect");
		// A y of -1 marks that no position is known yet, so Update takes the real position on the
		// first moving frame.
		_lastPos = new Vector3(-1, -1, -1);
	}

	void ActivateTowards(List<GameObject> targetList) {
		_isMoving = true;
		_skillController.PlayCastSfx();
		GetMovePara(targetList);
	}
	void GetMovePara(List<GameObject> targetList) {
		_speed = _skillController.GetProjectileSpeed();
		// With a null list or a null first entry the arrow keeps its current facing and flies
		// straight ahead.
		if (targetList != null && targetList[0] != null) {
			transform.LookAt(targetList[0].transform);
		}
		_speedVector = transform.forward * _speed;
	}
	
	List<GameObject> _resultList = new List<GameObject>();
	void Update() {
		if (!_isMoving) {
			return;
		}
		if (_lastPos.y <= -0.5f) {
			_lastPos = transform.position;
		}
		// Each frame moves speed × deltaTime along the fixed heading, e.g. speed 20 at 0.05 s per
		// frame moves 1 unit.
		transform.position = _lastPos + Time.deltaTime * _speedVector;
		_lastPos = transform.position;
	}
	void OnTriggerEnter(Collider other) {
		if (other.transform.parent.gameObject.layer == (int)_skillController.GetHitTargetType()) {
			PlayHitEffectAt(other.transform);
			_resultList.Add(other.transform.parent.gameObject);
			_skillController.OnHitterHit(transform, _resultList);
			Reset();
		} else if (other.gameObject.layer == (int)GlobalEnum.TerrainLayer.Wall) {
			_skillController.OnHitterHit(transform, new List<GameObject>());
			Reset();
		}
	}
	void PlayHitEffectAt(Transform target) {
		_hitEffect.position = target.position;
		_hitEffect.gameObject.SetActive(true);
		_hitEffect.GetComponent<EffectFinisher>().SetTarget(target);
	}

	void Reset() {
		_isMoving = false;
		_resultList.Clear();
		if (transform.localPosition != _originalLocalPos) {
			transform.localPosition = _originalLocalPos;
		}
		_lastPos = new Vector3(-1, -1, -1);
		transform.parent.gameObject.SetActive(false);
	}
}
