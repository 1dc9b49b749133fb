/*
 * Drives the stage-select panel: a scrollable map of flags, a stage-info popup, a warning popup
 * and a daily-limited endless entry. In Start, each flag sets itself up, and the flag for the next
 * stage calls back into SetTargetMark, SetCloud and SetScrollLimit to place the mark, cloud and
 * scroll limit on the map. Picking a flag or the endless entry records the stage in GlobalData and
 * fills the info popup from its config. Starting a run checks energy and the leader, spends the
 * cost, opens the Loading panel and loads the Loading scene. Update re-reads the endless tries
 * once a minute.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIControllerStageSelect : MonoBehaviour {
	/// <summary>
	/// Flag controllers reach this panel through Instance while Start runs SetFlags, so Awake must
	/// have set it first.
	/// </summary>
	private static UIControllerStageSelect _instance;

	private Transform _stageInfoRoot;
	private Transform _areaRoot;
	private Transform _flagRoot;
	private Transform _targetMark;
	private Transform _cloudRoot;
	private Transform _targetFlag;

	/// <summary>
	/// Holds the config of the last stage chosen through RefreshStageInfo. OnStartGameClick reads
	/// its type to choose between spending energy and spending an endless try, so a stage must be
	/// picked before starting.
	/// </summary>
	private ConfigLoader.Stage _stageTemplate;

	private Text _tip;
	private Transform _loadingFXDummy;

	private int _endlessStageSelected;

	private Transform _warningRoot;
	private Text _warningText;

	/// <summary>
	/// Remaining endless tries as last read. It changes only while the endless entry is active, and
	/// OnEndlessStageClick refuses when it is zero or below.
	/// </summary>
	private int _endlessToday;
	private Transform _endlessRoot;
	private Text _endlessTimes;

	public static UIControllerStageSelect Instance { get { return _instance; } }

	void Awake() {
		_instance = this;

		_warningRoot = transform.Find ("Warning");
		_warningText = _warningRoot.Find ("Bg/Text").GetComponent<Text> ();

		_stageInfoRoot = transform.Find ("StageInfo/UpperPanel/Info");
		_targetMark = transform.Find ("TargetMark");

		// The tip text and the FX anchor belong to the sibling Loading panel under the same
		// parent, not to this panel.
		_tip = transform.parent.Find ("Loading/Tip").GetComponent<Text> ();
		_loadingFXDummy = transform.parent.Find ("Loading/ProgressBarBg/Bar/FXDummy");

		_endlessRoot = transform.Find ("EndlessStage");
		_endlessTimes = _endlessRoot.Find ("LeftTimes/Text").GetComponent<Text> ();
	}

	// Use this for initialization
	void Start () {
		SetFlags ();

		// Hides the mark only if no flag claimed it. SetTargetMark reparents it under the next
		// flag to challenge, which makes this test false.
		if (_targetMark.parent == transform) 
			_targetMark.gameObject.SetActive (false);

		// For example, with an unlock stage of 10, 9 stages cleared keeps the endless entry
		// hidden, and 10 cleared shows it.
		_endlessRoot.gameObject.SetActive (GlobalData.Instance.StageCleared >= GlobalData.Instance.EndlessStageUnlockStage);
	}

	private void SetFlags() {
		_areaRoot = transform.Find ("Map/Content");
		_flagRoot = _areaRoot.Find ("Flags");
		for (int i = 0; i < _flagRoot.childCount; i++) {
			_flagRoot.GetChild (i).GetComponent<UIFlagController> ().SetStageIndex ();
		}

		// Once the normal cap is cleared, no flag is the next stage to challenge. The cloud and
		// scroll limit are therefore pinned to the cap stage here.
		if (GlobalData.Instance.StageCleared >= GlobalData.Instance.NormalStageCap) {
			SetCloud (GlobalData.Instance.NormalStageCap);
			SetScrollLimit ((float)ConfigLoader.GetStageConfig (GlobalData.Instance.NormalStageCap).uiNormalizedPos);
		}
	}

	public void SetTargetMark(Transform flag) {
		_targetMark.position = flag.position;
		_targetMark.SetParent (flag);
	}

	public void SetCloud(int stage) {
		// Flags are found by their name, which is their stage number. Stages below 3 clamp to flag
		// "3", so stage 1 puts the cloud at flag 3's height.
		_targetFlag = _flagRoot.Find ((stage >= 3 ? stage : 3).ToString());

		_cloudRoot = _areaRoot.Find ("Cloud");
		// Only y changes, so the cloud sits level with the flag while keeping its own x and z.
		_cloudRoot.position = new Vector3 (_cloudRoot.position.x, _targetFlag.position.y, _cloudRoot.position.z);
	}

	public void SetScrollLimit(float limit) {
		transform.Find ("Map").GetComponent<UIScrollLimiter> ().SetLimit (limit);
	}

	void OnEnable() {
		// Passing false closes both popups without the close sound, so reopening the panel starts
		// clean and silent.
		OnCloseInfoClick (false);
		OnAcceptWarning (false);

		// jump to target stage
		transform.Find ("Map").GetComponent<ScrollRect> ().normalizedPosition = new Vector2 (0f, (float)ConfigLoader.GetStageConfig (GlobalData.Instance.GetTargetStage ()).uiNormalizedPos);

		// Does nothing while the endless entry is hidden.
		RefreshEndlessLeftTimes ();
	}

	public void OnStageSelect(int stage) {
		GlobalData.Instance.SetStageSelected (stage);
		RefreshStageInfo (stage);

		transform.Find ("StageInfo").gameObject.SetActive (true);
		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIOpen);
	}

	private void RefreshStageInfo(int stage) {
		_stageTemplate = ConfigLoader.GetStageConfig (stage);

		_stageInfoRoot.Find ("DescTitle/Text").GetComponent<Text> ().text = _stageTemplate.name;
		// Endless stages show the saved best wave and most bosses killed instead of the config
		// description.
		_stageInfoRoot.Find ("Desc/Text").GetComponent<Text> ().text = _stageTemplate.stageType == (int)GlobalEnum.StageType.Endless ? 
			string.Format("最高波数纪录 ：{0}波\n最多BOSS击杀 ：{1}", GlobalData.Instance.BestEndlessWave, GlobalData.Instance.MostEndlessBossKilled) : _stageTemplate.desc;
		_stageInfoRoot.Find ("Preview").GetComponent<Image> ().sprite = IconCenter.Instance.GetStagePreview (_stageTemplate.preview);
	}

	public void OnCloseInfoClick(bool playSfx = true) {
		transform.Find ("StageInfo").gameObject.SetActive (false);
		UIController.Instance.SetStageDraggable (true);
		if (playSfx)
			UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIClose);
	}

	public void OnStartGameClick() {
		// Endless runs skip the energy check and cost a daily try instead of energy.
		if (_stageTemplate.stageType != (int)GlobalEnum.StageType.Endless && GlobalData.Instance.Energy <= 0) {
			ShowWarningSaying ("体力不足");
			return;
		}

		if (!UIStartHeroDragListener.Instance.HasLeader ()) {
			ShowWarningSaying ("请选择队长");
			return;
		}

		// An endless try, or one energy for any other stage, is spent only after both checks pass,
		// so a refused start costs nothing, and before LoadGame leaves this scene synchronously.
		if (_stageTemplate.stageType == (int)GlobalEnum.StageType.Endless)
			GlobalData.Instance.UseEndlessToday ();
		else
			GlobalData.Instance.UseEnergy (1);
		
		// Turns map dragging back on before leaving, the same as OnCloseInfoClick does.
		UIController.Instance.SetStageDraggable (true);

		UIStartHeroDragListener.Instance.SaveStartHeroes ();
		
		GlobalData.Instance.SetTipToShow ();
		UIController.Instance.OpenPanel ("Loading");

		UIFXController.Instance.PlayFXAt ("Loading", "LoadingFX", _loadingFXDummy.position);

		LoadGame ();
	}

	private void LoadGame() {
		
		GlobalData.Instance.SetSceneToLoad ("Game");

		// The scene name "Game" is stored before this synchronous load begins.
		Application.LoadLevel ("Loading");
	}

	private IEnumerator LoadLoadingScene() {
		AsyncOperation async = Application.LoadLevelAsync ("Loading");
		yield return async;
	}

	public void OnReturnClick() {
		UIController.Instance.ClosePanel ("StageSelect");
		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIClose);
	}

	public void OnEndlessStageClick() {
		if (_endlessToday <= 0)
			return;

		// A new random endless stage is drawn on every click, and the popup then shows that stage.
		_endlessStageSelected = ConfigLoader.GetRandomEndlessStage (-1);
		GlobalData.Instance.SetStageSelected (_endlessStageSelected);
		RefreshStageInfo (_endlessStageSelected);

		transform.Find ("StageInfo").gameObject.SetActive (true);
		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIOpen);
	}

	private void ShowWarningSaying(string text) {
		_warningText.text = text;
		_warningRoot.gameObject.SetActive (true);
		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIOpen);
	}

	public void OnAcceptWarning(bool playSfx = true) {
		_warningRoot.gameObject.SetActive (false);
		if (playSfx)
			UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIClose);
	}

	private void RefreshEndlessLeftTimes() {
		if (!_endlessRoot.gameObject.activeInHierarchy)
			return;

		_endlessToday = GlobalData.Instance.GetEndlessToday ();
		// For example, 2 tries left shows the count text, and 0 shows the used-up text instead.
		_endlessTimes.text = _endlessToday > 0 ? 
			string.Format("今日剩余次数：{0}", _endlessToday) : "今日次数已用尽";
	}

	private float _timeSinceLastRefresh = 0f;

	void Update() {
		_timeSinceLastRefresh += Time.deltaTime;
		if (_timeSinceLastRefresh >= 60f) {
			// Subtracting 60 instead of zeroing keeps any overshoot, so refreshes stay on a steady
			// one-minute cadence.
			_timeSinceLastRefresh -= 60f;
			RefreshEndlessLeftTimes ();
		}
	}
}
