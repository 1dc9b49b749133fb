/*
 * Flies one of several homing projectiles, each chasing its own target chosen by slot index.
 * ActivateTowards picks the target and the speed, and Update re-aims with GetMovePara each frame
 * before stepping along the current facing. When the target becomes inactive, the projectile keeps
 * its last heading. A trigger hit on a target or a wall reports to the skill controller, and Reset
 * restores and hides it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HomingMulti : MonoBehaviour
{
	private SkillController _skillController;

	private GameObject _target;

	private Vector3 _originalLocalPos;

	private float _speed;
	private bool _isMoving = false;

	private Vector3 _speedVector;
	private Vector3 _deltaVector;
	private float _distance;

	private Transform _hitEffect;

	private Vector3 _lastPos;
	private bool _lostTarget = false;

	private List<GameObject> _resultList = new List<GameObject>();

	private int _index;

	void Awake()
	{
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ActivateTowards);
		_skillController.AttachResetSkillDelegate(Reset);

		_originalLocalPos = transform.localPosition;

		_hitEffect = transform.parent.parent.Find("HitEffect");

		_lastPos = new Vector3(-1, -1, -1);

		_index = _skillController.GetIndex(transform.parent.parent);
	}

	private void ActivateTowards(List<GameObject> targetList)
	{
		_target = GetTarget(targetList);

		_isMoving = true;
		_skillController.PlayCastSfx();

		_speed = _skillController.GetProjectileSpeed();

		GetMovePara(_target);
	}

	private GameObject GetTarget(List<GameObject> targetList)
	{
		// A negative index or a single target falls back to element 0. Otherwise slots wrap, so
		// with three targets slot 4 chases element 1.
		if(_index < 0 || targetList.Count <= 1) {
			return targetList[0];
		}
		return targetList[_index % targetList.Count];
	}

	void GetMovePara(GameObject target)
	{
		if(_lostTarget){ return; }

		if(target.activeInHierarchy == false)
		{
			// From the next frame on, GetMovePara returns early and the heading freezes; only
			// Reset clears this flag.
			_lostTarget = true;
		}

		transform.LookAt(target.transform);
	}

	void Update()
	{
		if(!_isMoving)
		{
			return;
		}

		if(_lastPos.y <= -0.5f) { _lastPos = transform.position; }

		GetMovePara(_target);
		
		// Steps from the last written position, which is seeded from the real one while _lastPos
		// still holds the y -1 mark.
		transform.position = _lastPos + transform.forward * _speed * Time.deltaTime;

		_lastPos = transform.position;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.parent.gameObject.layer == (int)_skillController.GetHitTargetType()) {
			PlayHitEffectAt(other.transform);
			_resultList.Add(other.transform.parent.gameObject);
			_skillController.OnHitterHit(transform, _resultList);
			Reset();
		}
		else if (other.gameObject.layer == (int)GlobalEnum.TerrainLayer.Wall) 
		{
			_skillController.OnHitterHit(transform, new List<GameObject>());
			Reset();
		}
	}

	void PlayHitEffectAt(Transform target)
	{
		_hitEffect.position = target.position;
		_hitEffect.gameObject.SetActive(true);
		_hitEffect.GetComponent<EffectFinisher>().SetTarget(target);
	}

	private void Reset()
	{
		_isMoving = false;
		_resultList.Clear();
		_lostTarget = false;

		if(transform.localPosition != _originalLocalPos) {
			transform.localPosition = _originalLocalPos;
		}

		_lastPos = new Vector3(-1f, -1f, -1f);

		transform.parent.gameObject.SetActive(false);
	}
}
