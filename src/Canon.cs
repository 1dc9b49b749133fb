/*
 * Throws a shell along an arc to the point GetTargetPos returns, then gathers targets there.
 * GetMovePara sets up the flight, and Update moves the shell across by interpolation while
 * integrating its height under gravity. On arrival a sphere trigger of the controller's damage
 * radius is switched on. Targets go to the skill controller once one is caught or after two
 * frames, and Reset then restores the shell and hides its holder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Canon : MonoBehaviour
{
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
	}

	private void ActivateTowards(List<GameObject> targetList)
	{
		_isMoving = true;
		_skillController.PlayCastSfx();
		GetMovePara(targetList);
	}

	void GetMovePara(List<GameObject> targetList)
	{
		transform.GetChild(0).gameObject.SetActive(true);
		_targetPos = GetTargetPos(targetList);
		_speed = _skillController.GetProjectileSpeed();
		_distance = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), _targetPos);

		_midDistance = _distance / 2;

		_startPos = transform.position;
		_distanceCovered = 0;
		_deltaHeight = 0;
		// The upward speed equals gravity times the time to halfway, so it reaches zero at the
		// midpoint and the height returns to zero on arrival. With distance 20, speed 10 and
		// gravity 10, the shell starts rising at 10, peaks 5 up at 1 s and lands at 2 s.
		_frameStartSpeed = gravity * (_midDistance / _speed);
	}

	protected virtual Vector3 GetTargetPos(List<GameObject> targetList)
	{
		return targetList[0].transform.position;
	}

	void Update()
	{
		if(_isMoving) {
			_distanceCovered += _speed * Time.deltaTime;

			_frameEndSpeed = _frameStartSpeed - gravity * Time.deltaTime;
			// Averaging the speeds at the start and end of the frame integrates constant gravity
			// exactly, so the arc does not drift with frame time.
			_deltaHeight += (_frameStartSpeed + _frameEndSpeed) / 2 * Time.deltaTime;

			// Lerp clamps its fraction at 1, so the last frame cannot carry the shell past the
			// target point.
			transform.position = Vector3.Lerp(_startPos, _targetPos, _distanceCovered / _distance) + new Vector3(0, _deltaHeight, 0);

			_frameStartSpeed = _frameEndSpeed;

			CheckIfArrive();
		}
		else if(_isColliding)
		{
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
		// The two-frame wait gives physics steps time to raise OnTriggerEnter for bodies inside
		// the radius. After it the list is reported even if it is empty.
		StartCoroutine(WaitAndReset());
	}

	private IEnumerator WaitAndReset()
	{
		for (int i = 0; i < 2; i++)
		{
			yield return null;
		}

		_skillController.OnHitterHit(transform, _resultList);

		Reset();
	}

	void PlayHitEffectAt(Vector3 position)
	{
		_hitEffect.position = position;
		// Switching the effect off first makes re-enabling it run its enable callbacks again, even
		// while an earlier blast is still showing.
		if(_hitEffect.gameObject.activeInHierarchy) {
			_hitEffect.gameObject.SetActive(false);
		}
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
