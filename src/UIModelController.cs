/*
 * Owns the 3D hero models, terrains and shop items behind the UI panels, and shows, places and
 * hides them as panels open and close. LoadHeroes fills a pool of hidden hero instances where hero
 * id n is pool child n - 1, and every panel takes its heroes from that pool by id. OpenPanel and
 * ClosePanel share one switch that toggles each panel root along with the shared terrain and
 * shop-item roots, and closing hides what opening showed. Awake must run before other scripts use
 * Instance or the camera getters.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIModelController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and null before it runs.
    /// </summary>
    private static UIModelController _instance;

    public GameObject dragListnerPref;

    private GameObject _go;
    private GameObject _dragListener;
    private Transform _heroPoolRoot;
    private List<string> _specialList;
    public float heroScaleOnMain;
    public float heroScaleOnHero;
    private Transform _targetHeroOnMain;
    private Transform _currentHeroOnHero;
    private Transform _heroDummyRootOnMain;
    private Transform _heroDummyOnHero;
    private Camera _heroCamera;
    private Camera _mainSceneCamera;
    private Camera _shopCamera;
    private Camera _videoCamera;
    private Camera _heroInfoCamera;
    private Camera _newHeroCamera;

    private Transform _terrainRoot;
    private Transform _shopItemRoot;

    private int[] _startHeroes;
    private Transform _heroLevelUpEffect;
    private Transform _heroLevelUpFX;
    private List<Transform> _heroList = new List<Transform>();
    private List<Transform> _terrainList = new List<Transform>();

    public static UIModelController Instance
    {
        get { return _instance; }
    }

    public Camera GetHeroCamera()
    {
        return _heroCamera;
    }

    public Camera GetMainSceneCamera()
    {
        return _mainSceneCamera;
    }

    public Camera GetShopCamera()
    {
        return _shopCamera;
    }

    public Camera GetVideoCamera()
    {
        return _videoCamera;
    }

    public Camera GetHeroInfoCamera()
    {
        return _heroInfoCamera;
    }

    public Camera GetNewHeroCamera()
    {
        return _newHeroCamera;
    }

    void Awake()
    {
        _instance = this;

        // All references come from fixed child paths; a renamed child makes Find return null and
        // the GetComponent calls throw.
        _heroDummyRootOnMain = transform.Find("Main/UIScene/Hero");
        _heroDummyOnHero = transform.Find("Hero/HeroDummy");
        _heroPoolRoot = transform.Find("Pool");
        _specialList = new List<string> { "Emblem", "Achievement", "Shop" };

        _heroCamera = transform.Find("Hero/Camera/Camera").GetComponent<Camera>();
        _mainSceneCamera = transform.Find("Main/Camera/Camera").GetComponent<Camera>();
        _shopCamera = transform.Find("Shop/Camera/Camera").GetComponent<Camera>();
        _videoCamera = transform.Find("Video/Camera/Camera").GetComponent<Camera>();
        _heroInfoCamera = transform.Find("HeroInfo/Camera/Camera").GetComponent<Camera>();
        _newHeroCamera = transform.Find("NewHero/Camera/Camera").GetComponent<Camera>();
        _terrainRoot = transform.Find("Terrain");
        _shopItemRoot = transform.Find("ShopItem");
        _heroLevelUpFX = transform.Find("HeroInfo/FX/HeroLevelUp");
    }

    /// <summary>
    /// Each prefab becomes one hidden child of the pool with id i + 1, so prefab 0 is hero 1; ids
    /// are resolved later by GetChild(id - 1), so pool order must not change. Each model's first
    /// child is turned 180 degrees about y.
    /// </summary>
    public void LoadHeroes(GameObject[] heroPrefs)
    {
        for (int i = 0; i < heroPrefs.Length; i++)
        {
            _go = Instantiate(heroPrefs[i], Vector3.zero, Quaternion.identity) as GameObject;
            _go.AddComponent<UIHeroModelController>().SetId(i + 1);
            _go.transform.parent = _heroPoolRoot;
            _go.transform.GetChild(0).localEulerAngles = new Vector3(0, 180, 0);
            _go.SetActive(false);
        }
    }

    public void OpenPanel(string name)
    {
        SetPanelState(name, true);
    }

    public void ClosePanel(string name)
    {
        SetPanelState(name, false);
    }

    /// <summary>
    /// Names without a case toggle a direct child of that name if one exists and are otherwise
    /// ignored.
    /// </summary>
    private void SetPanelState(string name, bool isActive)
    {
        switch (name)
        {
            case "Main":
                transform.Find("Main").gameObject.SetActive(isActive);
                _terrainRoot.gameObject.SetActive(false);
                // Start slot i holding id n > 0 shows pool child n - 1 at dummy i and hands it to
                // that dummy; 0 leaves the slot empty. Example: start heroes {3, 0, 1} fill slot 0
                // with pool child 2 and slot 2 with pool child 0.
                if (isActive)
                {
                    _startHeroes = GlobalData.Instance.GetStartHeroes();
                    for (int i = 0; i < _startHeroes.Length; i++)
                    {
                        if (_startHeroes[i] > 0)
                        {
                            _targetHeroOnMain = _heroPoolRoot.GetChild(_startHeroes[i] - 1);
                            _targetHeroOnMain.gameObject.SetActive(true);
                            _targetHeroOnMain.position = _heroDummyRootOnMain.GetChild(i).position;
                            _heroDummyRootOnMain.GetChild(i).GetComponent<UIMainHeroDummy>().AttachHero(_targetHeroOnMain);
                        }
                    }
                }
                else
                {
                    ResetHeroPool();
                }
                break;
            case "Hero":
                transform.Find("Hero").gameObject.SetActive(isActive);
                _terrainRoot.gameObject.SetActive(false);
                // Both animators get the same trigger so the scene and its hero slots move
                // together; closing also hides every pooled hero, including the one
                // OnHeroSelectOnHero showed.
                if (isActive)
                {
                    transform.Find("Main").GetChild(0).GetComponent<Animator>().SetTrigger("ToHero");
                    _heroDummyRootOnMain.GetComponent<Animator>().SetTrigger("ToHero");
                }
                else
                {
                    transform.Find("Main").GetChild(0).GetComponent<Animator>().SetTrigger("ToMain");
                    _heroDummyRootOnMain.GetComponent<Animator>().SetTrigger("ToMain");
                    ResetHeroPool();
                }
                break;
            case "Shop":
                transform.Find("Shop").gameObject.SetActive(isActive);
                // Opening shows the terrain and shop-item roots for the shop controller to fill;
                // closing hides every pooled hero, terrain and shop item. Video below works the
                // same way.
                if (isActive)
                {
                    _terrainRoot.gameObject.SetActive(true);
                    _shopItemRoot.gameObject.SetActive(true);
                    UIControllerShopBg.Instance.AttachShopModels();
                }
                else
                {
                    ResetHeroPool();
                    ResetTerrain();
                    ResetShopItem();
                }
                break;
            case "Video":
                transform.Find("Video").gameObject.SetActive(isActive);
                // Main-scene hero dummies stop updating while Video is open and resume when it
                // closes.
                for(int i = 0; i < _heroDummyRootOnMain.childCount; i++)
                {
                    _heroDummyRootOnMain.GetChild(i).GetComponent<UIMainHeroDummy>().SetUpdating(!isActive);
                }
                if (isActive)
                {
                    _terrainRoot.gameObject.SetActive(true);
                    _shopItemRoot.gameObject.SetActive(true);
                    UIControllerVideo.Instance.AttachVideoModels();
                }
                else
                {
                    ResetHeroPool();
                    ResetTerrain();
                    ResetShopItem();
                }
                break;
            case "HeroInfo":
                transform.Find("HeroInfo").gameObject.SetActive(isActive);
                // HeroInfo takes the Hero panel's place while open and gives it back on close;
                // dummies pause only once start heroes are chosen.
                transform.Find("Hero").gameObject.SetActive(!isActive);
                if (GlobalData.Instance.IsStartHeroSelected)
                {
                    for (int i = 0; i < _heroDummyRootOnMain.childCount; i++)
                    {
                        _heroDummyRootOnMain.GetChild(i).GetComponent<UIMainHeroDummy>().SetUpdating(!isActive);
                    }
                }

                if (isActive)
                {
                    _terrainRoot.gameObject.SetActive(isActive);
                    // Hero info uses the selected hero by 1-based id and always the first terrain
                    // child.
                    UIControllerHeroInfo.Instance.AttachHero(_heroPoolRoot.GetChild(GlobalData.Instance.SelectedHeroId - 1));
                    UIControllerHeroInfo.Instance.AttachTerrain(_terrainRoot.GetChild(0));
                }
                else
                {
                    // Closing hides terrain only; pooled heroes keep their state for the Hero
                    // panel shown again.
                    ResetTerrain();
                }
                // Hidden on both open and close so no level-up FX carries over.
                _heroLevelUpFX.gameObject.SetActive(false);
                break;
            case "NewHero":
                transform.Find("NewHero").gameObject.SetActive(isActive);
                switch (GlobalData.Instance.NewHeroSource)
                {
                    case "Shop":
                        break;
                    case "Video":
                        break;
                    case "Milestone":
                        break;
                }
                if (isActive)
                {
                    _terrainRoot.gameObject.SetActive(isActive);
                    // Takes the first lottery id and the last terrain child.
                    UIControllerNewHero.Instance.AttachHero(_heroPoolRoot.GetChild(GlobalData.Instance.HeroFromLottery[0] - 1));
                    UIControllerNewHero.Instance.AttachTerrain(_terrainRoot.GetChild(_terrainRoot.childCount - 1));
                }
                else
                {
                    ResetHeroPool();
                    ResetTerrain();
                }
                break;
            case "HeroBonus":
                // HeroBonus has no root toggled here: it hides the Hero panel and stops hero
                // dragging while open, and reverses both on close.
                transform.Find("Hero").gameObject.SetActive(!isActive);
                UIHeroSelectDragListener.Instance.SetListening(!isActive);
                break;
            default:
                if (transform.Find(name) != null)
                {
                    transform.Find(name).gameObject.SetActive(isActive);
                }
                break;
        }
    }

    /// <summary>
    /// Only children active in the hierarchy are hidden; one whose parent is inactive is skipped
    /// even if it is active itself.
    /// </summary>
    private void ResetHeroPool()
    {
        for (int i = 0; i < _heroPoolRoot.childCount; i++)
        {
            if (_heroPoolRoot.GetChild(i).gameObject.activeInHierarchy)
            {
                _heroPoolRoot.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Children are hidden before the root: once the root is inactive every child reports
    /// activeInHierarchy false, the check would skip them and they would stay active for the next
    /// time the root is shown.
    /// </summary>
    private void ResetTerrain()
    {
        for (int i = 0; i < _terrainRoot.childCount; i++)
        {
            if (_terrainRoot.GetChild(i).gameObject.activeInHierarchy)
            {
                _terrainRoot.GetChild(i).gameObject.SetActive(false);
            }
        }
        _terrainRoot.gameObject.SetActive(false);
    }

    private void ResetShopItem()
    {
        for (int i = 0; i < _shopItemRoot.childCount; i++)
        {
            if (_shopItemRoot.GetChild(i).gameObject.activeInHierarchy)
            {
                _shopItemRoot.GetChild(i).gameObject.SetActive(false);
            }
        }

        _shopItemRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// The previous hero is hidden, then pool child id - 1 is put on the hero dummy facing 180
    /// degrees, scaled to heroScaleOnHero on each axis, with its DragListner child on. It stays
    /// under the pool root, so ResetHeroPool hides it too.
    /// </summary>
    public void OnHeroSelectOnHero(int id)
    {
        if (_currentHeroOnHero != null)
        {
            _currentHeroOnHero.gameObject.SetActive(false);
        }
        _currentHeroOnHero = _heroPoolRoot.GetChild(id - 1);
        _currentHeroOnHero.position = _heroDummyOnHero.position;
        _currentHeroOnHero.eulerAngles = new Vector3(0, 180, 0);
        _currentHeroOnHero.localScale = new Vector3(heroScaleOnHero, heroScaleOnHero, heroScaleOnHero);
        _currentHeroOnHero.Find("DragListner").gameObject.SetActive(true);
        _currentHeroOnHero.gameObject.SetActive(true);
    }

    /// <summary>
    /// The effect is looked up on first call and cached. Turning it off before on means a call
    /// while it still shows re-enables it, so whatever starts on enable starts again.
    /// </summary>
    public void ShowHeroLevelUpEffect()
    {
        if (_heroLevelUpEffect == null)
        {
            _heroLevelUpEffect = transform.Find("Hero/Effect/HeroLevelUp");
        }

        if (_heroLevelUpEffect.gameObject.activeInHierarchy)
        {
            _heroLevelUpEffect.gameObject.SetActive(false);
        }
        _heroLevelUpEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns null for an index at or past the pool size; index n holds hero id n + 1.
    /// </summary>
    public Transform GetHeroFromPool(int index)
    {
        if (index >= _heroPoolRoot.childCount)
        {
            return null;
        }

        return _heroPoolRoot.GetChild(index);
    }

    public Transform GetHeroDummy(int index)
    {
        if (index >= _heroDummyRootOnMain.childCount)
        {
            return null;
        }

        return _heroDummyRootOnMain.GetChild(index);
    }

    /// <summary>
    /// Places one start slot as opening Main does; an id of 0 or less clears the slot by attaching
    /// null.
    /// </summary>
    public void AttachStartHero(int index, int id)
    {
        if (id > 0)
        {
            _targetHeroOnMain = _heroPoolRoot.GetChild(id - 1);
            _targetHeroOnMain.gameObject.SetActive(true);
            _targetHeroOnMain.position = _heroDummyRootOnMain.GetChild(index).position;
            _heroDummyRootOnMain.GetChild(index).GetComponent<UIMainHeroDummy>().AttachHero(_targetHeroOnMain);
        }
        else
        {
            _heroDummyRootOnMain.GetChild(index).GetComponent<UIMainHeroDummy>().AttachHero(null);
        }
    }

    /// <summary>
    /// Returns the one shared list, refilled on each call, so a kept reference changes on the next
    /// call; GetTerrainList does the same.
    /// </summary>
    public List<Transform> GetHeroPoolList()
    {
        _heroList.Clear();

        for (int i = 0; i < _heroPoolRoot.childCount; i++)
        {
            _heroList.Add(_heroPoolRoot.GetChild(i));
        }

        return _heroList;
    }

    public List<Transform> GetTerrainList()
    {
        _terrainList.Clear();

        for (int i = 0; i < _terrainRoot.childCount; i++)
        {
            _terrainList.Add(_terrainRoot.GetChild(i));
        }

        return _terrainList;
    }

    public Transform GetShopItem(int index)
    {
        if (index >= _shopItemRoot.childCount)
        {
            return null;
        }

        return _shopItemRoot.GetChild(index);
    }

    /// <summary>
    /// Moved to the position first, then restarted as in ShowHeroLevelUpEffect.
    /// </summary>
    public void PlayHeroLevelUpFXAt(Vector3 position)
    {
        _heroLevelUpFX.position = position;

        if (_heroLevelUpFX.gameObject.activeInHierarchy)
        {
            _heroLevelUpFX.gameObject.SetActive(false);
        }

        _heroLevelUpFX.gameObject.SetActive(true);
    }
}
