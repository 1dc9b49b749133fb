/*
 * Flies one projectile of a fanned volley in a straight line. The skill controller calls
 * ActivateTowards with the target list, and GetMovePara aims the projectile at the first target.
 * It then turns it by an offset set by its slot index, and Update moves it at a fixed velocity
 * each frame. A trigger hit on a target or a wall reports to the controller, and Reset returns the
 * projectile to its start and hides its holder.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrowMulti : MonoBehaviour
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

	private List<GameObject> _resultList = new List<GameObject>();

	private int _index;
	public float angleBetween;

	void Awake()
	{
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ActivateTowards);
		_skillController.AttachResetSkillDelegate(Reset);

		_originalLocalPos = transform.localPosition;

		_hitEffect = transform.parent.parent.Find("HitEffect");

		// A y of -1 marks that there is no position yet. Update treats any y at or below -0.5 as
		// this mark and seeds the step from the current position.
		_lastPos = new Vector3(-1, -1, -1);

		_index = _skillController.GetIndex(transform.parent.parent);
	}

	private void ActivateTowards(List<GameObject> targetList)
	{
		_isMoving = true;
		_skillController.PlayCastSfx();

		GetMovePara(targetList);
	}

	void GetMovePara(List<GameObject> targetList)
	{
		_speed = _skillController.GetProjectileSpeed();

		if(targetList != null) {
			if(targetList[0] != null) {
				transform.LookAt(targetList[0].transform);
			}
			if(_index > 0) {
				// Odd slots turn negative and even slots positive, widening every second slot:
				// with angleBetween 10, slot 1 turns -10, slot 2 +10, slot 3 -20 and slot 4 +20,
				// while slot 0 stays aimed at the target.
				transform.eulerAngles += new Vector3(0, (((_index-1) / 2) + 1) * angleBetween * (_index%2 == 0 ? 1 : -1), 0);
			}
		}
		
		_speedVector = transform.forward * _speed;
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
		// Checks the parent's layer against the hit target type; a wall below ends the flight
		// with an empty result.
		if(other.transform.parent.gameObject.layer == (int)_skillController.GetHitTargetType()) {
			PlayHitEffectAt(other.transform);
			_resultList.Add(other.transform.parent.gameObject);
			// Reset clears this same list, so the report has to come before it.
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
