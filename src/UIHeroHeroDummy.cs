/*
 * Shows a hero's name, class icon, battle power and level-up mark on a UI panel, and keeps an
 * attached 3D hero model placed under that panel. Each frame the panel's position is mapped from
 * the UI camera into the hero camera's view. The text and image references are found by child path
 * in Awake, and SetInfo finds them again if they are still null, so it also works when called
 * before Awake. The attached model is switched on whenever it is attached or when this panel is
 * enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroHeroDummy : MonoBehaviour {

	private Camera _uiCamera;
	private Camera _heroCamera;

	private Transform _targetHero;


	private Text _name;
	private Image _classIcon;
	private Text _battlePower;

	private Transform _levelUpMark;


	private int _id = -1;


	public Transform GetTargetHero() {
		return _targetHero;
	}


	public void AttachTargetHero(Transform hero) {
		_targetHero = hero;

		if (!_targetHero.gameObject.activeInHierarchy) {
			_targetHero.gameObject.SetActive(true);
		}
	}


	public void SetInfo(int id) {
		_id = id;

		if (_name == null) {
			_name = transform.Find("Info/Name").GetComponent<Text>();
			_classIcon = transform.Find("Info/ClassIcon").GetComponent<Image>();
			_battlePower = transform.Find("Info/BattlePower").GetComponent<Text>();

			_levelUpMark = transform.Find("Info/LevelUpMark");
		}

		_name.text = GlobalMethods.GetHeroNameByQuality(_id);
		_classIcon.sprite = IconCenter.Instance.classIcons[ConfigLoader.GetHero(_id).heroClass];
		_battlePower.text = GlobalData.Instance.GetHeroState(_id).BattlePower.ToString();

		// A negative level turns the mark off without looking up any upgrade requirement.
		// Otherwise the mark shows when the hero's fragment count reaches the requirement for its
		// current level and quality.
		if (GlobalData.Instance.GetHeroState(id).Level < 0) {
			SetLevelUpMark(false);
		}
		else {
			SetLevelUpMark(GlobalData.Instance.GetHeroFragment(_id) >= ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_id).Level, ConfigLoader.GetHero(_id).quality));
		}
	}

	public void RefreshBattlePower() {
		_battlePower.text = GlobalData.Instance.GetHeroState(_id).BattlePower.ToString();
	}


	private void Awake() {
		_name = transform.Find("Info/Name").GetComponent<Text>();
		_classIcon = transform.Find("Info/ClassIcon").GetComponent<Image>();
		_battlePower = transform.Find("Info/BattlePower").GetComponent<Text>();

		_levelUpMark = transform.Find("Info/LevelUpMark");
	}

	private void Start() {
		_uiCamera = UIFgController.Instance.transform.GetChild(0).GetComponent<Camera>();
		_heroCamera = UIModelController.Instance.GetHeroCamera();
	}

	private void OnEnable() {
		// Switches the attached model back on when this panel is enabled again, so the model shows
		// along with the panel.
		if (_targetHero != null && !_targetHero.gameObject.activeInHierarchy) {
			_targetHero.gameObject.SetActive(true);
		}
	}

	private void Update() {
		if (_targetHero == null) {
			return;
		}

		// The UI camera turns the panel's world position into a screen point, and its z holds the
		// distance from that camera. The hero camera then uses that same z as its own depth, so
		// the model lands under the panel at that distance.
		_targetHero.transform.position = _heroCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(transform.position));
		// Sets a fixed 15 degree yaw every frame, which replaces any rotation set elsewhere.
		_targetHero.transform.eulerAngles = new Vector3(0f, 15f, 0f);
	}


	public void ForceSetHeroVisible(bool isVisible) {
		if (_targetHero.gameObject.activeInHierarchy != isVisible) {
			_targetHero.gameObject.SetActive(isVisible);
		}
	}

	public void SetTargetHeroStand() {
		// When SetInfo has not run, _id is still -1 and is taken from the game object's name.
		if (_id < 0) {
			_id = GlobalMethods.GetIdByPanelName(gameObject.name);
		}


		if (_targetHero != null) {
			_targetHero.GetComponent<UIHeroModelController>().SetToStand();
		}
	}


	public void SetLevelUpMark(bool isActive) {
		_levelUpMark.gameObject.SetActive(isActive);
	}
}
