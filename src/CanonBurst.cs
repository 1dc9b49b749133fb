/*
 * Throws one of a burst of shells, each landing on a ring round the first target and released one
 * after another by slot index. GetMovePara fixes the landing point and the arc, a coroutine starts
 * the flight after the slot's delay, and Update moves the shell and integrates its height under
 * gravity. On arrival a sphere trigger of the controller's damage radius gathers targets. These go
 * to the skill controller as soon as one is caught or after three frames, before Reset hides the
 * shell's holder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CanonBurst : MonoBehaviour
{
	private const float DISTANCE_FROM_CENTER = 12;
	private const float ATTACK_INTERVAL = 0.2f;

	private SkillController _skillController;

	private Vector3 _originalLocalPos;

	private float _speed;
	private bool _isMoving = false;
	private bool _isColliding = false;

	private Vector3 _speedVector;
	private Vector3 _deltaVector;
	private float _distance;

	private Transform _hitEffect;

	private Vector3 _lastPos;

	private List<GameObject> _resultList = new List<GameObject>();

	private SphereCollider _collider;

	public float maxHeight;
	public float gravity;

	private Vector3 _startPos;
	private Vector3 _targetPos;
	private float _distanceCovered;
	private float _midDistance;
	private float _deltaHeight;
	private float _frameStartSpeed;
	private float _frameEndSpeed;

	private int _index;
	private float _angle;

	void Awake()
	{
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ActivateTowards);
		_skillController.AttachResetSkillDelegate(Reset);

		_collider = gameObject.GetComponent<SphereCollider>();
		_collider.radius = _skillController.DamageArea;
		_collider.enabled = false;

		_originalLocalPos = transform.localPosition;

		_hitEffect = transform.parent.parent.Find("HitEffect");

		_index = _skillController.GetIndex(transform.parent.parent);
	}

	private void ActivateTowards(List<GameObject> targetList)
	{
		GetMovePara(targetList);

		StartCoroutine(WaitAndStart());
	}

	private IEnumerator WaitAndStart()
	{
		yield return new WaitForSeconds(_index * ATTACK_INTERVAL);

		_isMoving = true;

		_skillController.PlayCastSfx();
	}

	void GetMovePara(List<GameObject> targetList)
	{
		transform.GetChild(0).gameObject.SetActive(true);
		_speed = _skillController.GetProjectileSpeed();
		// The flight length is taken to the ring's centre, not to the offset landing point, so
		// every slot flies for distance / speed seconds whatever its offset.
		_distance = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), targetList[0].transform.position);

		_midDistance = _distance / 2;

		_startPos = transform.position;

		// Slots sit 120 degrees apart from the controller's angle. With angle 0, slot 0 lands 12
		// units along +z from the centre, slot 1 at about (10.4, 0, -6) and slot 2 at about
		// (-10.4, 0, -6), while slot 3 would share slot 0's point.
		_angle = _skillController.GetAngle() + _index * Mathf.PI * 2 / 3;

		_targetPos = targetList[0].transform.position + new Vector3(DISTANCE_FROM_CENTER * Mathf.Sin(_angle), 0, DISTANCE_FROM_CENTER * Mathf.Cos(_angle));

		_distanceCovered = 0;
		_deltaHeight = 0;
		// This upward speed reaches zero at half the flight time, so the shell is back at zero
		// height when the interpolation fraction reaches 1.
		_frameStartSpeed = gravity * (_midDistance / _speed);
	}

	void Update()
	{
		if(_isMoving) {
			_distanceCovered += _speed * Time.deltaTime;

			_frameEndSpeed = _frameStartSpeed - gravity * Time.deltaTime;
			_deltaHeight += (_frameStartSpeed + _frameEndSpeed) / 2 * Time.deltaTime;

			transform.position = Vector3.Lerp(_startPos, _targetPos, _distanceCovered / _distance) + new Vector3(0, _deltaHeight, 0);

			_frameStartSpeed = _frameEndSpeed;

			CheckIfArrive();
		}
		else if(_isColliding)
		{
			// A caught target ends the wait early; otherwise the coroutine below reports after
			// three frames.
			if(_resultList.Count > 0) {
				_skillController.OnHitterHit(transform, _resultList);
				Reset();
			}
		}
	}

	void CheckIfArrive()
	{
		if(_distanceCovered >= _distance) {
			OnArriveAtTargetPos();
		}
	}

	void OnArriveAtTargetPos()
	{
		_isMoving = false;
		_isColliding = true;
		_collider.enabled = true;

		transform.GetChild(0).gameObject.SetActive(false);

		PlayHitEffectAt(transform.position);
		StartCoroutine(WaitAndReset());
	}

	private IEnumerator WaitAndReset()
	{
		for (int i = 0; i < 3; i++)
		{
			yield return null;
		}

		_skillController.OnHitterHit(transform, _resultList);

		Reset();
	}

	void PlayHitEffectAt(Vector3 position)
	{
		_hitEffect.position = position;
		_hitEffect.gameObject.SetActive(true);
		_hitEffect.GetComponent<EffectFinisher>().SetTarget(position);
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.parent.gameObject.layer == (int)_skillController.GetHitTargetType()) {
			_resultList.Add(other.transform.parent.gameObject);
		}
	}

	private void Reset()
	{
		_isMoving = false;
		_isColliding = false;
		_resultList.Clear();
		_collider.enabled = false;

		if(transform.localPosition != _originalLocalPos) {
			transform.localPosition = _originalLocalPos;
		}

		transform.parent.gameObject.SetActive(false);
	}
}
