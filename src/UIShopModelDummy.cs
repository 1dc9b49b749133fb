/*
 * Ties a 3D shop model, its terrain and an info panel to a UI slot so they follow it on screen.
 * Each LateUpdate maps the slot's ModelDummy from the UI camera to a screen point and back into
 * the shop model camera's world, so the model tracks the UI element after its Update-time
 * movement. The Set methods only fill the slot's texts and background.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopModelDummy : MonoBehaviour
{
    private Transform _targetModel;
    private Transform _targetTerrain;
    private Camera _uiCamera;
    private Camera _modelCamera;

    private Transform _modelDummy;
    private Text _name;
    private Text _desc;
    private Image _bg;
    private Transform _infoRoot;

    private Text _gemValue;
    private Text _cashValue;

    /// <summary>
    /// For heroes this needs AttachInfo called first, since it writes name, class icon and a
    /// battle-power figure into the first child of the info root.
    /// </summary>
    public void AttachTargetModel(Transform target, bool isHero = false, int id = 0)
    {
        _targetModel = target;
        if (!_targetModel.gameObject.activeInHierarchy)
        {
            _targetModel.gameObject.SetActive(true);
        }
        if (isHero)
        {
            _targetModel.GetComponent<UIHeroModelController>().SetToWalk();
            _infoRoot.GetChild(0).Find("Name").GetComponent<Text>().text = GlobalMethods.GetHeroNameByQuality(id);
            _infoRoot.GetChild(0).Find("ClassIcon").GetComponent<Image>().sprite = IconCenter.Instance.classIcons[ConfigLoader.GetHero(id).heroClass];
            _infoRoot.GetChild(0).Find("BattlePower").GetComponent<Text>().text = GlobalMethods.GetBattlePower(id, 1).ToString();
        }
    }

    public void AttachTargetTerrain(Transform target)
    {
        _targetTerrain = target;
        if (!_targetTerrain.gameObject.activeInHierarchy)
        {
            _targetTerrain.gameObject.SetActive(true);
        }
    }

    public void SetNameAndDesc(string name, string desc)
    {
        _name.text = name;
        _desc.text = desc;
    }

    public void SetBg(Sprite bg)
    {
        _bg.sprite = bg;
    }

    public void AttachInfo(Transform infoRoot)
    {
        _infoRoot = infoRoot;
        infoRoot.gameObject.SetActive(true);
    }

    public void SetGemValue(string value)
    {
        _gemValue.text = value;
    }

    public void SetCashValue(string value)
    {
        _cashValue.text = value;
    }

    /// <summary>
    /// Needs UIBgController and UIModelController instances to exist already, as both are read
    /// here.
    /// </summary>
    void Awake()
    {
        _uiCamera = UIBgController.Instance.transform.GetChild(0).GetComponent<Camera>();
        _modelCamera = UIModelController.Instance.GetShopCamera();
        _modelDummy = transform.Find("ModelDummy");
        _name = transform.Find("Text/Name").GetComponent<Text>();
        _desc = transform.Find("Text/Desc").GetComponent<Text>();
        _bg = transform.Find("Bg").GetComponent<Image>();
        _gemValue = transform.Find("Gem/Value").GetComponent<Text>();
        _cashValue = transform.Find("Cash/Value").GetComponent<Text>();
    }

    void LateUpdate()
    {
        if (_targetModel != null)
        {
            // The screen point keeps its depth from the UI camera, which ScreenToWorldPoint then
            // uses as the distance from the model camera; the model is turned -15 degrees about y.
            _targetModel.position = _modelCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_modelDummy.position));
            _targetModel.eulerAngles = new Vector3(0, -15, 0);
        }
        if (_targetTerrain != null)
        {
            // Terrain sits 5 units below the model at the same angle.
            _targetTerrain.position = _modelCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_modelDummy.position)) + new Vector3(0, -5, 0);
            _targetTerrain.eulerAngles = new Vector3(0, -15, 0);
        }
        if (_infoRoot != null)
        {
            // The info root follows the dummy directly in world space.
            _infoRoot.position = _modelDummy.position;
        }
    }
}
