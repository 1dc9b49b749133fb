/*
 * Keeps a label over its hero: each frame while the game runs, it projects the hero's position
 * plus the shared offset through the game camera to the screen and into the UI camera's world
 * space. SetTarget must come before the first such frame.
 */
using UnityEngine;

public class HeroLabelController : MonoBehaviour
{
		private Transform _target;
		private Vector3 _offset;
		private Camera _uiCamera;
		private Camera _gameCamera;

		public void SetTarget(Transform hero)
		{
			_target = hero;
		}

		void Start ()
		{
			_offset = GameUIController.Instance.heroLabelOffset;
			_uiCamera = GameUIController.Instance.uiCamera;
			_gameCamera = GameUIController.Instance.gameCamera;
		}

		void Update ()
		{
			if (!GameController.Instance.IsGaming) {
				return;
			}

			SetPosition ();
		}

		private Vector3 _tempPos;
		void SetPosition ()
		{

			_tempPos = _uiCamera.ScreenToWorldPoint (_gameCamera.WorldToScreenPoint (_target.position + _offset));

			transform.position = _tempPos;
		}
}
