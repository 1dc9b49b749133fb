/*
 * Drives one pooled hp bar. Awake copies settings and cameras from GameUIController and hides the
 * bar. SetTarget fills the green or red bar from the unit's hp, shows it and starts a timer that
 * triggers the Fade animation after the display duration and closes the bar once the fade ends.
 * While shown, LateUpdate keeps it over its target, and closing reports back to GameUIController
 * so the target's binding is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpBarController : MonoBehaviour
{
		private Transform _redBar;
		private Transform _greenBar;
		private Transform _target;
		private bool _isShown;
		private Vector3 _offset;
		private float _duration;
		private float _fadeDuration;
		private Camera _gameCamera;
		private Camera _uiCamera;
		private bool _isClosing;

		void Awake ()
		{
			_redBar = transform.Find ("BarRed");
			_greenBar = transform.Find ("BarGreen");

			_offset = GameUIController.Instance.hpBarOffset;
			_duration = GameUIController.Instance.hpBarDuaration;
			_fadeDuration = GameUIController.Instance.hpBarFadeDuaration;

			_gameCamera = GameUIController.Instance.gameCamera;
			_uiCamera = GameUIController.Instance.uiCamera;

			gameObject.SetActive (false);
		}

		/// <summary>
		/// LateUpdate runs after every Update of the frame, so the bar uses the target's position
		/// from this frame.
		/// </summary>
		void LateUpdate ()
		{
			if (!GameController.Instance.IsGaming) {
				return;
			}
			
			if (_isShown) {
				SetPosition ();
			}
		}
		
		
		private Vector3 _tempPos;
		void SetPosition ()
		{
			
			_tempPos =_uiCamera.ScreenToWorldPoint (_gameCamera.WorldToScreenPoint (_target.position + _offset));
			
			transform.position = _tempPos;
		}
		
		public void SetTarget (GameObject target)
		{

			// Hero-layer targets use the green bar and monster-layer targets the red one; any
			// other layer leaves both bars as they were.
			switch (target.layer) {
				
			case (int)GlobalEnum.CritterType.Hero:
				_redBar.gameObject.SetActive (false);
				_greenBar.GetComponent<Image> ().fillAmount = target.GetComponent<HeroController> ().GetHpInProportion ();
				_greenBar.gameObject.SetActive (true);
				break;

			case (int)GlobalEnum.CritterType.Monster:
				_greenBar.gameObject.SetActive (false);
				_redBar.GetComponent<Image> ().fillAmount = target.GetComponent<MonsterController> ().GetHpInProportion ();
				_redBar.gameObject.SetActive (true);
				break;
			}

			_isShown = true;
			_target = target.transform;

			SetPosition ();

			gameObject.GetComponent<Animator> ().SetTrigger ("Show");
			_isClosing = false;
			gameObject.SetActive (true);
			// A bar shown again stops its earlier fade timer, so the new display lasts its whole
			// duration.
			StopAllCoroutines ();
			StartCoroutine (WaitAndStartFade ());
		}

		/// <summary>
		/// E.g. with a duration of 2 and a fade of 0.5, the bar closes about 2.5 seconds plus one
		/// frame after the last SetTarget.
		/// </summary>
		IEnumerator WaitAndStartFade ()
		{			
			yield return new WaitForSeconds (_duration);

			gameObject.GetComponent<Animator> ().SetTrigger ("Fade");
			_isClosing = true;

			yield return new WaitForSeconds (_fadeDuration);
			yield return null;			
			CloseSelf ();
		}

		void SetFadeState(float ratio)
		{
			gameObject.GetComponent<Image>().color = new Color(255,255,255,Mathf.Lerp(255,0,ratio));

			for(int i=0; i<transform.childCount; i++)
			{
				if(transform.GetChild(i).gameObject.activeInHierarchy)
				{
					transform.GetChild(i).GetComponent<Image>().color = new Color(255,255,255,Mathf.Lerp(255,0,ratio));
				}
			}

		}

	/// <summary>
	/// Without forceClose the bar closes only once its fade has begun, so a call during the display
	/// is ignored; RemoveHpBar forces it.
	/// </summary>
	public  void CloseSelf (bool forceClose = false)
	{
		if(!forceClose && !_isClosing){
			return;
		}

		GameUIController.Instance.OnHpBarClose(_target.gameObject);
		
		gameObject.SetActive (false);
	}
		
}
