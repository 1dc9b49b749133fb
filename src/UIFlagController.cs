/*
 * Sets up one map flag, whose name is its stage number, on the stage-select screen. SetStageIndex
 * reads the stage config. Normal and elite stages show the Passed, Challenge or Unreach child.
 * Boss stages show a lock message, a countdown or the Available button. The next normal stage also
 * moves the target mark, cloud and scroll limit on UIControllerStageSelect. A boss countdown ticks
 * down a minute at a time in FixedUpdate and refreshes the flag when it runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlagController : MonoBehaviour {
	private int _stageId;
	private GlobalEnum.StageType _stageType;
	private ConfigLoader.Stage _stageTemplate;

	private Text _messageText;

	private bool _isCoolingDown;
	private long _lastClearTime;
	private System.TimeSpan _timeSpan;

	private long _minutesToGo;
	private float _minuteCountDown;

	public void SetStageIndex() {
		// The GameObject name must parse as an int, or int.Parse throws.
		_stageId = int.Parse (transform.name);
		_stageType = (GlobalEnum.StageType)ConfigLoader.GetStageConfig (_stageId).stageType;
		_stageTemplate = ConfigLoader.GetStageConfig (_stageId);

		RefreshById ();
	}

	private void RefreshById() {
		switch (_stageType) {
		case GlobalEnum.StageType.Normal:
		case GlobalEnum.StageType.Elite:
			{
				RefreshAsNormal ();
			}
			break;

		case GlobalEnum.StageType.Boss:
			{
				RefreshAsBoss ();
			}
			break;

		default: break;
		}
	}

	private void RefreshAsNormal() {
		_isCoolingDown = false;

		// show proper button according to process
		if (_stageId <= GlobalData.Instance.StageCleared) {
			// passed
			transform.Find ("Passed").gameObject.SetActive (true);
			transform.Find ("Passed").GetComponent<Button> ().onClick.AddListener (OnFlagClick);

		} else if (_stageId == GlobalData.Instance.StageCleared + 1) {
			// available
			transform.Find ("Challenge").gameObject.SetActive (true);
			transform.Find ("Challenge").GetComponent<Button> ().onClick.AddListener (OnFlagClick);
			UIControllerStageSelect.Instance.SetTargetMark (transform);
			UIControllerStageSelect.Instance.SetCloud (_stageId);
			UIControllerStageSelect.Instance.SetScrollLimit ((float)_stageTemplate.uiNormalizedPos);

		} else {
			// unreachable
			transform.Find ("Unreach").gameObject.SetActive (true);
		}

		if (_stageId >= 10) {
			// For example, stage 23 uses the digit 2 for tens and 3 for ones. Stages below 10 hide
			// the tens image.
			transform.Find ("Number/Tens").GetComponent<Image> ().sprite = NumberCenter.Instance.GetNumber (Mathf.FloorToInt (_stageId / 10));
		} else {
			transform.Find ("Number/Tens").gameObject.SetActive (false);
		}
		transform.Find ("Number/Ones").GetComponent<Image> ().sprite = NumberCenter.Instance.GetNumber (_stageId % 10);

		// Shown only for a stage that names a hero whose level is below zero.
		if (_stageTemplate.unlockHero > 0 && GlobalData.Instance.GetHeroState(_stageTemplate.unlockHero).Level < 0) {
			transform.Find ("NewHeroMark").gameObject.SetActive (true);
		}
	}

	private void RefreshAsBoss() {
		if (_messageText == null) {
			_messageText = transform.Find ("Message/Text").GetComponent<Text> ();
		}

		// show proper button according to process
		if (GlobalData.Instance.StageCleared < _stageTemplate.stageReq) {
			transform.Find ("Unavailable").gameObject.SetActive (true);
			transform.Find ("Message").gameObject.SetActive (true);
			_messageText.text = string.Format ("通关第{0}关解锁", _stageTemplate.stageReq);
			_isCoolingDown = false;

		} else if (CheckIfCoolingDown ()) {
			transform.Find ("Unavailable").gameObject.SetActive (true);
			transform.Find ("Message").gameObject.SetActive (true);
			// Remaining time is the cooldown minus the elapsed time. For example, an 8-hour
			// cooldown with 2h15m30s elapsed leaves 5h44m30s: 344 minutes, 30 seconds on the
			// counter, and the text "05:44".
			_timeSpan = new System.TimeSpan (GlobalData.BOSS_CD_IN_HOURS, 0, 0).Subtract (_timeSpan);
			_minutesToGo = (long)System.Math.Floor (_timeSpan.TotalMinutes);
			_minuteCountDown = (float)(_timeSpan.TotalSeconds % 60.0);
			_messageText.text = string.Format ("{0:00}:{1:00}后开放", _minutesToGo / 60, _minutesToGo % 60);
			_isCoolingDown = true;

		} else {
			transform.Find ("Unavailable").gameObject.SetActive (false);
			transform.Find ("Message").gameObject.SetActive (false);
			transform.Find ("Available").gameObject.SetActive (true);
			transform.Find ("Available").GetComponent<Button> ().onClick.AddListener (OnFlagClick);
			_isCoolingDown = false;
		}
	}

	private bool CheckIfCoolingDown() {
		_lastClearTime = GlobalData.Instance.GetBossClearTime (_stageId);
		if (_lastClearTime < 0) {
			return false;
		}

		// A clear time in the future counts as no cooldown.
		if (_lastClearTime > System.DateTime.Now.Ticks) {
			return false;
		}

		_timeSpan = new System.TimeSpan (System.DateTime.Now.Ticks - _lastClearTime);

		// Leaves the elapsed time in _timeSpan, which RefreshAsBoss then uses to build the
		// countdown.
		return _timeSpan.TotalHours < GlobalData.BOSS_CD_IN_HOURS;
	}

	public void OnFlagClick() {
		UIControllerStageSelect.Instance.OnStageSelect (_stageId);
	}

	void Awake() {
		
		OnAwake ();
	}

	/// <summary>
	/// Hides every child except Number. This method is overridable, and the tutorial flag subclass
	/// leaves its children as they are.
	/// </summary>
	protected virtual void OnAwake () {
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild (i).name != "Number")
				transform.GetChild (i).gameObject.SetActive (false);
		}

		_isCoolingDown = false;
	}


	void FixedUpdate() {
		if (_isCoolingDown) {
			// Counts down the seconds part. At zero it adds 60 seconds and drops a minute, and
			// once the minutes go below zero the flag refreshes.
			_minuteCountDown -= Time.fixedDeltaTime;
			if (_minuteCountDown <= 0f) {
				_minuteCountDown += 60;
				_minutesToGo--;
				if (_minutesToGo < 0) {
					RefreshAsBoss ();
				} else {
					_messageText.text = string.Format ("{0:00}:{1:00}后开放", _minutesToGo / 60, _minutesToGo % 60);
				}
			}
		}
	}

	void OnEnable() {
		// FixedUpdate does not run while the flag is inactive, so a running boss countdown is
		// rebuilt from the clock when the flag is re-enabled.
		if (_stageType == GlobalEnum.StageType.Boss && _isCoolingDown) {
			RefreshAsBoss ();
		}
	}
}
