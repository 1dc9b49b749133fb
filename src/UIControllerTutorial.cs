/*
 * Shows one tutorial at a time: the child named after the Tutorial value, whose own children are
 * its steps, shown one by one. StartTutorial resets to step 0. OnGoToNextStep advances a step and,
 * once the step passes the last child, reports completion to TutorialCenter. A step shown with
 * doWait blocks advancing for one second.
 */
using UnityEngine;
using System.Collections;

public class UIControllerTutorial : MonoBehaviour {
	public static UIControllerTutorial Instance { get; private set; }

	private GlobalEnum.Tutorial _theTutorial;

	private Transform _currentTutorial;
	private int _step;
	private bool _isShowing;

	void Awake() {
		Instance = this;

		// Every tutorial starts hidden so that only the one StartTutorial picks is shown.
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild (i).gameObject.activeInHierarchy)
				transform.GetChild (i).gameObject.SetActive (false);
		}
	}

	public void StartTutorial(GlobalEnum.Tutorial tutorial, bool doWait = false) {
		_theTutorial = tutorial;

		_step = 0;
		_currentTutorial = transform.Find (tutorial.ToString ());
		_currentTutorial.gameObject.SetActive (true);
		SetTutorialStep (doWait);
	}

	public bool IsFirstGame() {
		return _theTutorial == GlobalEnum.Tutorial.FirstGame;
	}

	private void SetTutorialStep(bool doWait = false) {
		for (int i = 0; i < _currentTutorial.childCount; i++)
			_currentTutorial.GetChild (i).gameObject.SetActive (i == _step);

		if (doWait)
			StartCoroutine(WaitAndEndShowing());
	}

	public void OnGoToNextStep(bool doWait = false) {
		if (_isShowing)
			return;

		_step++;

		// Past the last step, no child index matches, so SetTutorialStep hides every step after
		// completion is reported.
		if (_step >= _currentTutorial.childCount)
			TutorialCenter.Instance.FinishTutorial ((int)_theTutorial);

		SetTutorialStep (doWait);
	}

	private IEnumerator WaitAndEndShowing() {
		// While this flag is set, OnGoToNextStep ignores calls.
		_isShowing = true;
		yield return new WaitForSeconds (1f);
		_isShowing = false;
	}
}
