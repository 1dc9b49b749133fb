/*
 * Fires one projectile of a staggered volley. ActivateTowards picks this projectile's target by
 * slot index and aims at it at once. A coroutine then releases it after a delay that grows with
 * the index. Update moves it in a straight line at a fixed velocity, and a trigger hit on a target
 * or a wall reports to the skill controller before Reset hides it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ArrowSuccessive : MonoBehaviour
{
	private SkillController _skillController;

	private Vector3 _originalLocalPos;

	private float _speed;
	private bool _isMoving = false;

	private Vector3 _speedVector;

	private Transform _hitEffect;

	private Vector3 _lastPos;

	private List<GameObject> _resultList = new List<GameObject>();

	private int _index;

	private GameObject _target;

	private const float ATTACK_INTERVAL = 0.2f;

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
		GetMovePara(targetList);
		StartCoroutine(WaitAndStart());
	}

	private IEnumerator WaitAndStart()
	{
		// Slot 0 leaves at once and each later slot 0.2 s after the one before, so slot 3 waits
		// 0.6 s.
		yield return new WaitForSeconds(_index * ATTACK_INTERVAL);

		_isMoving = true;
		_skillController.PlayCastSfx();
	}

	void GetMovePara(List<GameObject> targetList)
	{
		_speed = _skillController.GetProjectileSpeed();

		_target = GetTarget(targetList);
		// Heading and velocity are fixed here, before the delay, so a later slot flies towards
		// where its target stood at activation.
		transform.LookAt(_target.transform);
		_speedVector = transform.forward * _speed;
	}

	private GameObject GetTarget(List<GameObject> targetList)
	{
		// A negative index, or a list of at most one target, takes element 0. Otherwise slots wrap
		// round the list, so with two targets slot 3 takes element 1.
		if(_index < 0 || targetList.Count <= 1) {
			return targetList[0];
		}
		return targetList[_index % targetList.Count];
	}

	void Update()
	{
		if(!_isMoving)
		{
			return;
		}

		if(_lastPos.y <= -0.5f) { _lastPos = transform.position; }

		transform.position = _lastPos + Time.deltaTime * _speedVector;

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

		if(transform.localPosition != _originalLocalPos) {
			transform.localPosition = _originalLocalPos;
		}

		_lastPos = new Vector3(-1f, -1f, -1f);

		transform.parent.gameObject.SetActive(false);
	}
}
