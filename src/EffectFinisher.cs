/*
 * Disables its object once its particle effects have had time to play. The timer restarts on each
 * enable, so a pooled effect can be reused. While a target is set, the object follows it every
 * frame.
 */
using UnityEngine;
using System.Collections;

public class EffectFinisher : MonoBehaviour
{
	private ParticleSystem[] _effects;

	public float duration;

	private float _temp;

	private bool _hasTarget;
	private Vector3 _targetPos;
	private Transform _target;

	void Awake ()
	{
		_effects = GetComponentsInChildren<ParticleSystem>();

		// A duration of zero or less is replaced by the longest child particle duration. For
		// example, systems of 1.5 s and 2 s give 2 s.
		if(duration <= 0)
		{
			for(int i=0;i<_effects.Length;i++)
			{
				_temp = _effects[i].duration;

				if(_temp > duration)
				{
					duration = _temp;
				}
			}
		}
	}

	void OnEnable()
	{
		StartCoroutine (WaitAndClose ());
	}

	private IEnumerator WaitAndClose()
	{
		yield return new WaitForSeconds (duration);

		// The extra frame passes before the target is cleared and the object is deactivated.
		yield return null;

		Reset ();

		gameObject.SetActive (false);
	}

	public void SetTarget (Vector3 position)
	{
		_targetPos = position;
		_hasTarget = true;
	}

	public void SetTarget (Transform target)
	{
		_target = target;
		_hasTarget = true;
	}

	void Update ()
	{
		if (_hasTarget) {
			// A target transform wins over a stored position, because setting a position does not
			// clear an earlier transform.
			if (_target == null)
				transform.position = _targetPos;
			else
				transform.position = _target.position;
		}
	}

	private void Reset ()
	{
		_target = null;
		_hasTarget = false;
	}
}
