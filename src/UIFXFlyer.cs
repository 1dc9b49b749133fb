/*
 * Moves the object in a straight line from where it was when enabled to the target, over flyTime
 * seconds. It then plays the optional sound and disables itself, so re-enabling starts a new
 * flight from its current position.
 */
using UnityEngine;

public class UIFXFlyer : MonoBehaviour {
	public Transform target;
	public float flyTime;
	public GlobalEnum.UISFX sfx;
	private float _timeFromStart;
	private Vector3 _startPos;

	void OnEnable()
	{
		_timeFromStart = 0;
		_startPos = transform.position;
	}

	void Update()
	{
		_timeFromStart += Time.deltaTime;
		transform.position = Vector3.Lerp (_startPos, target.position, _timeFromStart / flyTime);

		if (_timeFromStart > flyTime) {
			if (sfx != GlobalEnum.UISFX.None)
				UISoundController.Instance.PlaySFX (sfx);
			gameObject.SetActive (false);
		}
	}
}
