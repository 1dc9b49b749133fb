/*
 * Presents the first hero in GlobalData.HeroFromLottery as a reveal screen. OnEnable fills the
 * hero's quality, class, power, level and fragment gauge, hides the OK button, and starts a
 * coroutine that plays effects and sound before showing OK. Each frame, Update pins the 3D hero
 * and terrain models, drawn by a separate camera, onto dummy transforms in the UI. OK drops the
 * shown hero from the queue and reopens this panel while heroes remain; otherwise it goes to the
 * panel matching NewHeroSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIControllerNewHero : MonoBehaviour {
	public static UIControllerNewHero Instance;

	private Camera _uiCamera;
	private Camera _heroCamera;
	private Transform _heroDummy;
	private Transform _targetHero;
	private Transform _terrainDummy;
	private Transform _targetTerrain;

	private int _heroId;
	private ConfigLoader.Hero _heroTemplate;
	private Image _qualityText;
	private Text _heroName;
	private Transform _newMark;
	private Image _classIcon;
	private Text _powerValue;
	private Text _level;
	private Text _fragments;
	private Image _gaugeBar;
	private Transform _okButton;

	/// <summary>
	/// Not referenced.
	/// </summary>
	private static Dictionary<string, int> cd;

	///////////////////////////////  lifecycle   ///////////////////////////////
	private void Awake () {
		Instance = this;

		_heroDummy = this.transform.Find("HeroDummy");
		_terrainDummy = this.transform.Find("TerrainDummy");
		_qualityText = this.transform.Find("QualityText").GetComponent<Image>();
		_heroName = this.transform.Find("Name").GetComponent<Text>();
		_newMark = this.transform.Find("NewMark");
		_classIcon = this.transform.Find("ClassIcon").GetComponent<Image>();
		_powerValue = this.transform.Find("PowerValue").GetComponent<Text>();
		_level = this.transform.Find("Gauge/Level").GetComponent<Text>();
		_fragments = this.transform.Find("Gauge/Value").GetComponent<Text>();
		_gaugeBar = this.transform.Find("Gauge/Fill").GetComponent<Image>();
		_okButton = this.transform.Find("OK");
	}

	/// <summary>
	/// These are fetched in Start, which runs after the Awake calls that set the other controllers'
	/// Instance fields. Update projects through both cameras.
	/// </summary>
	void Start () {	
		_uiCamera = UIBgController.Instance.transform.GetChild(0).GetComponent<Camera>();
		_heroCamera = UIModelController.Instance.GetNewHeroCamera();
	}

	private void OnEnable () {
		RefreshHeroInfo();
		SetInfoState(false);
		StartCoroutine(WaitAndShowInfo());
	}

	/// <summary>
	/// Waiting one frame lets the panel finish enabling before effects play. Quality below 3 plays
	/// only FxLow; quality 3 and above plays FxHigh1 and, 0.2 s later, FxHigh2. OK appears about
	/// 0.8 s after that first frame.
	/// </summary>
	private IEnumerator WaitAndShowInfo () {
		yield return null;

		// quality text fx
		UIFXController.Instance.PlayFXAt("NewHero", _heroTemplate.quality < 3 ? "FxLow" : "FxHigh1", _qualityText.transform);

		UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.Firework);
		yield return new WaitForSeconds(0.2f);

		// rare+ hero appear fx
		if (_heroTemplate.quality >= 3) {
			UIFXController.Instance.PlayFXAt("NewHero", "FxHigh2", _qualityText.transform);
		}
		yield return new WaitForSeconds(0.6f);


		SetInfoState(true);
	}

	private void SetInfoState (bool isActive) {
		_okButton.gameObject.SetActive(isActive);
	}

	private void Update () {
		// 英雄贴到测量模型上
		if (_targetHero != null) {
			// The dummy's screen point from the UI camera keeps its z as a depth, so
			// ScreenToWorldPoint places the model that far in front of the hero camera.
			_targetHero.transform.position = _heroCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_heroDummy.position));
			_targetHero.transform.eulerAngles = new Vector3(0, -15, 0);
		}
		// 地块贴到测量模型上
		if (_targetTerrain != null) {
			// The terrain sits 5 units below its projected point, and both models keep a fixed yaw
			// of -15 degrees.
			_targetTerrain.position = _heroCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_terrainDummy.position)) + new Vector3(0,-5,0);
			_targetTerrain.eulerAngles = new Vector3(0, -15, 0);
		}
	}


	///////////////////////////////  methods   ///////////////////////////////

	public void AttachHero(Transform hero) {
		// Once stored, this model is moved by Update every frame; a null argument throws on the
		// next line.
		_targetHero = hero;
		if (!_targetHero.gameObject.activeInHierarchy) {
			_targetHero.gameObject.SetActive(true);
		}
		_targetHero.GetComponent<UIHeroModelController>().SetToWalk();
	}

	public void AttachTerrain(Transform terrain) {
		_targetTerrain = terrain;
		if (!_targetTerrain.gameObject.activeInHierarchy) {
			_targetTerrain.gameObject.SetActive(true);
		}
	}

	private void RefreshHeroInfo () {
		// Always reads index 0, because the head of the queue is the hero being shown and
		// OnOkButtonClick removes it.
		_heroId = GlobalData.Instance.HeroFromLottery[0];
		_heroTemplate = ConfigLoader.GetHero(_heroId);
		_qualityText.sprite = IconCenter.Instance.qualityTexts[_heroTemplate.quality];
		_heroName.text = GlobalMethods.GetHeroNameByQuality(_heroId);
		// The NEW mark shows only when the hero has zero fragments.
		_newMark.gameObject.SetActive(GlobalData.Instance.GetHeroFragment(_heroId) == 0);
		_classIcon.sprite = IconCenter.Instance.classIcons[_heroTemplate.heroClass];
		_powerValue.text = (GlobalData.Instance.GetHeroState(_heroId).BattlePower).ToString();
		_level.text = (GlobalData.Instance.GetHeroState(_heroId).Level).ToString();
		_fragments.text = string.Format("{0} / {1}", GlobalData.Instance.GetHeroFragment(_heroId), ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_heroId).Level, _heroTemplate.quality));
		// The gauge is fragments divided by the upgrade requirement for the current level and
		// quality: 3 fragments of 10 gives "3 / 10" and a fill of 0.3.
		_gaugeBar.fillAmount = (float)GlobalData.Instance.GetHeroFragment(_heroId) / (float)ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_heroId).Level, _heroTemplate.quality);
	}

	//////////////////////////////////////////////////
	///////////////////   events   ///////////////////
	//////////////////////////////////////////////////

	public void OnOkButtonClick () {
		// Removing the head before the check means the count tested is how many heroes are still
		// to show. If any remain, the panel is closed and reopened for the next hero.
		GlobalData.Instance.RemoveHeroFromLotteryAt(0);

		if (GlobalData.Instance.HeroFromLottery.Count == 0) {
			switch (GlobalData.Instance.NewHeroSource) {
			case "Shop":
				UIController.Instance.CloseAndOpenPanel("NewHero", "Shop");
				break;
			case "Video":
				UIController.Instance.CloseAndOpenPanel("NewHero", new string[2] { "Main", "Video" });
				break;
			case "Milestone":
				UIController.Instance.CloseAndOpenPanel("NewHero", new string[2] { "Main", "Milestone" });
				break;
			// Any other source opens nothing, so the panel stays open.
			default:

				break;
			}
		} else {
			UIController.Instance.CloseAndOpenPanel("NewHero", "NewHero");
		}
	}
}
