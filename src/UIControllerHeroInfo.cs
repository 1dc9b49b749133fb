/*
 * Shows the details of the selected hero and lets the player spend fragments to level it up. On
 * enable and after each upgrade, RefreshHeroInfo reads the selected id from GlobalData and fills
 * the labels, the fragment gauge and the upgrade button from the hero's config and saved state. A
 * 3D hero model and terrain passed in through AttachHero and AttachTerrain are moved every frame
 * so they sit under a UI anchor, as seen through a separate hero camera.
 */
using UnityEngine;
using UnityEngine.UI;
using static ConfigLoader;
using GlobalEnum;

/// <summary>
/// 英雄详情面板
/// </summary>  
public class UIControllerHeroInfo : MonoBehaviour {

    public static UIControllerHeroInfo Instance;

    private Camera _uiCamera;
    private Camera _heroCamera;

    /// <summary>
    /// UI-space anchor whose position the hero model, the terrain and the level-up effect are
    /// projected from.
    /// </summary>
    private Transform _heroDummy;

    private Transform _targetHero;
    private Transform _targetTerrain;
    private int _heroId;
    /// <summary>
    /// Config template of the selected hero, re-read on every refresh; its class and quality index
    /// the icon and name tables.
    /// </summary>
    private Hero _heroTemplate;

    private Image _classIconUpper;
    private Text _classNameUpper;
    private Image _qualityText;
    private Text _heroName;
    private Image _classIcon;
    private Text _powerValue;
    private Text _powerAddValue;
    private Text _level;
    private Text _fragments;
    private Image _gaugeBar;
    private Button _upgradeButton;
    private Text _battlePowerAdd;

    void Awake() {
        Instance = this;

        _heroDummy = transform.Find("HeroDummy");

        _classIconUpper = transform.Find("ClassIconUpper").GetComponent<Image>();
        _classNameUpper = _classIconUpper.transform.Find("Text").GetComponent<Text>();
        _qualityText = transform.Find("QualityText").GetComponent<Image>();
        _heroName = transform.Find("Name").GetComponent<Text>();
        _classIcon = transform.Find("ClassIcon").GetComponent<Image>();
        _powerValue = transform.Find("PowerValue").GetComponent<Text>();
        _powerAddValue = transform.Find("PowerAddValue").GetComponent<Text>();
        _level = transform.Find("Gauge/Level").GetComponent<Text>();
        _fragments = transform.Find("Gauge/Value").GetComponent<Text>();
        _gaugeBar = transform.Find("Gauge/Fill").GetComponent<Image>();
        _upgradeButton = transform.Find("LevelUp").GetComponent<Button>();
        _battlePowerAdd = transform.Find("BattlePowerAdd").GetComponent<Text>();
    }

	void Start () {
        // Start runs after every active object's Awake, so these lookups rely on those controllers
        // having set Instance by then; Update and the upgrade effect need both cameras.
        _uiCamera = UIFgController.Instance.transform.GetChild(0).GetComponent<Camera>();
        _heroCamera = UIModelController.Instance.GetHeroInfoCamera();
	}

    void OnEnable() {
        RefreshHeroInfo();
        _battlePowerAdd.gameObject.SetActive(false);
    }

    void Update() {
        if (_targetHero != null) {
            // The dummy goes to a screen point through the UI camera, then to a world point
            // through the hero camera; the screen point's z is the dummy's depth from the UI
            // camera, which ScreenToWorldPoint reuses as the distance from the hero camera.
            _targetHero.position = _heroCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_heroDummy.position));
            _targetHero.eulerAngles = new Vector3(0.0f, -15.0f, 0.0f);
        }
        if (_targetTerrain != null) {
            // Same projection as the hero, shifted 5 world units down so the terrain sits beneath
            // the model.
            _targetTerrain.position = _heroCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_heroDummy.position)) + new Vector3(0.0f, -5.0f, 0.0f);
            _targetTerrain.eulerAngles = new Vector3(0.0f, -15.0f, 0.0f);
        }
    }

    public void AttachHero(Transform hero) {
        _targetHero = hero;
        // Activates the model if it is not active in the hierarchy, then switches it to its walk
        // state; from then on Update keeps it over the dummy.
        if (! _targetHero.gameObject.activeInHierarchy) {
            _targetHero.gameObject.SetActive(true);
        }
        _targetHero.GetComponent<UIHeroModelController>().SetToWalk();
    }

    public void AttachTerrain(Transform terrain) {
        _targetTerrain = terrain;
        if (! _targetTerrain.gameObject.activeInHierarchy) {
            _targetTerrain.gameObject.SetActive(true);
        }
    }

    private void RefreshHeroInfo() {
        _heroId = GlobalData.Instance.SelectedHeroId;
        _heroTemplate = ConfigLoader.GetHero(_heroId);

        _classIconUpper.sprite = IconCenter.Instance.classIcons[_heroTemplate.heroClass];
        _classNameUpper.text = GlobalData.Instance.classNames[_heroTemplate.heroClass];
        _qualityText.sprite = IconCenter.Instance.qualityTexts[_heroTemplate.quality];

        _heroName.text = GlobalMethods.GetHeroNameByQuality(_heroId);
        _classIcon.sprite = IconCenter.Instance.classIcons[_heroTemplate.heroClass];
        _powerValue.text = GlobalData.Instance.GetHeroState(_heroId).BattlePower.ToString();
        // Shows the gain from the next level: battle power at Level + 1 with the hero's property
        // mod, minus the current battle power, so 150 and 120 give "+30".
        _powerAddValue.text = string.Format("+{0}", GlobalMethods.GetBattlePowerWithMod(_heroId, GlobalData.Instance.GetHeroState(_heroId).Level + 1, GlobalData.Instance.GetHeroPropertyMod(_heroId)) - GlobalData.Instance.GetHeroState(_heroId).BattlePower);
        _battlePowerAdd.text = _powerAddValue.text;
        _level.text = GlobalData.Instance.GetHeroState(_heroId).Level.ToString();
        // At the level cap there is no next requirement to show or meet.
        if (GlobalData.Instance.GetHeroState(_heroId).Level >= GlobalData.HERO_LEVEL_CAP) {
            _fragments.text = GlobalData.Instance.GetHeroFragment(_heroId).ToString();
            _gaugeBar.fillAmount = 1f;
            _upgradeButton.interactable = false;
            return;
        }
        _fragments.text = string.Format("{0} / {1}", GlobalData.Instance.GetHeroFragment(_heroId), ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_heroId).Level, _heroTemplate.quality));

        // 15 fragments against a requirement of 20 gives a fill of 0.75; the float casts avoid
        // integer division, which would give 0 until the requirement is met.
        _gaugeBar.fillAmount = (float) GlobalData.Instance.GetHeroFragment(_heroId) / (float) ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_heroId).Level, _heroTemplate.quality);
        _upgradeButton.interactable = GlobalData.Instance.GetHeroFragment(_heroId) >= ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_heroId).Level, _heroTemplate.quality);
    }

    public void OnReturnButtonClick() {
        UIController.Instance.ClosePanel("HeroInfo", false);
        UIControllerHero.Instance.SetDoWait(false);
        UIHeroSelectDragListener.Instance.SetDoWait(false);
        UIFgController.Instance.OpenPanel("Hero");
        UISoundController.Instance.PlaySFX(UISFX.UIClose);
    }
    
    public void OnUpgradeButtonClick() {
        // The requirement is read at the current level before HeroLevelUp runs; swapping these
        // calls would charge the next level's requirement.
        GlobalData.Instance.UseHeroFragment(_heroId, ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_heroId).Level, _heroTemplate.quality));
        GlobalData.Instance.HeroLevelUp(_heroId);
        UIModelController.Instance.PlayHeroLevelUpFXAt(_heroCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_heroDummy.position)));
        UISoundController.Instance.PlaySFX(UISFX.HeroLevelUp);

        // Deactivating first makes the following SetActive(true) fire the popup's enable again,
        // even when it is still showing from an earlier click.
        if (_battlePowerAdd.gameObject.activeInHierarchy) {
            _battlePowerAdd.gameObject.SetActive(false);
        }

        _battlePowerAdd.gameObject.SetActive(true);
        RefreshHeroInfo();
    }    
}
