/*
 * Holds a hero model at this transform's position and rotation in LateUpdate, which runs after
 * Update. AttachHero(null) detaches the model. SetUpdating(false) freezes the model where it is
 * without detaching it, and SetUpdating(true) switches it back on and restarts its walk.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainHeroDummy : MonoBehaviour {

	private Transform _targetHero;


	/// <summary>
	/// Starts as true, so an attached hero follows this transform right away.
	/// </summary>
	private bool _isUpdating = true;


	public void AttachHero(Transform hero) {
		_targetHero = hero;

		if (_targetHero != null) {
			if (!_targetHero.gameObject.activeInHierarchy) {
				_targetHero.gameObject.SetActive(true);
			}

			_targetHero.GetComponent<UIHeroModelController>().SetToWalk();
		}
	}


	public void SetUpdating(bool isActive) {
		if (isActive) {
			StartUpdating();
		}
		else {
			StopUpdating();
		}
	}

	private void StopUpdating() {
		_isUpdating = false;
	}

	private void StartUpdating() {
		_isUpdating = true;

		if (_targetHero != null) {
			// Undo the invisibility
			if (!_targetHero.gameObject.activeInHierarchy) {
				_targetHero.gameObject.SetActive(true);
			}

			_targetHero.GetComponent<UIHeroModelController>().SetToWalk();
		}
	}


	private void LateUpdate() {
		if (_targetHero == null) {
			return;
		}

		if (!_isUpdating) {
			return;
		}


		_targetHero.position = transform.position;
		_targetHero.rotation = transform.rotation;
	}
}
