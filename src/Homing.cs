/*
 * Flies a projectile that turns towards the first target every frame. ActivateTowards stores the
 * controller's list and speed, and Update calls GetMovePara to re-aim before stepping forward at
 * that speed. Once the target is found inactive, the projectile keeps its last heading. A trigger
 * hit on a target or a wall reports to the skill controller, and Reset restores the projectile,
 * clears the lost flag and hides its holder.
 */
using UnityEngine;
using System.Collections.Generic;

public class Homing : MonoBehaviour
{
	private SkillController _skillController;

	private Vector3 _originalLocalPos;

	private float _speed;
	private bool _isMoving = false;

	private Vector3 _speedVector;
	private Vector3 _deltaVector;
	private float _distance;

	private Transform _hitEffect;

	private Vector3 _lastPos;

	private List<GameObject> _targetList = new List<GameObject>();
	private List<GameObject> _resultList = new List<GameObject>();

	private bool _lostTarget = false;

	void Awake()
	{
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ActivateTowards);
		_skillController.AttachResetSkillDelegate(Reset);

		_originalLocalPos = transform.localPosition;

		_hitEffect = transform.parent.parent.Find("HitEffect");

		_lastPos = new Vector3(-1, -1, -1);
	}

	private void ActivateTowards(List<GameObject> targetList)
	{
		_isMoving = true;
		_skillController.PlayCastSfx();

		_speed = _skillController.GetProjectileSpeed();
		// Keeps a reference to the caller's list, so each frame aims at whatever element 0 holds
		// at that moment.
		_targetList = targetList;

		GetMovePara(_targetList);
	}

	void GetMovePara(List<GameObject> targetList)
	{
		if(_lostTarget){ return; }

		if(targetList[0].activeInHierarchy == false)
		{
			// The frame that finds the target inactive still turns towards it once; later frames
			// return early.
			_lostTarget = true;
		}

		transform.LookAt(targetList[0].transform);
	}

	void Update()
	{
		if(!_isMoving)
		{
			return;
		}

		if(_lastPos.y <= -0.5f) { _lastPos = transform.position; }

		GetMovePara(_targetList);
		
		// Speed is applied along the current facing, not along a stored vector, so each re-aim
		// bends the path.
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
