/*
 * Builds every pooled object for a run in one coroutine started from Start. Stage blocks, heroes,
 * monsters, bosses, UI bars, labels, collectables, coins and keys are instantiated, most of them
 * inactive, and registered with the stage and hero controllers. The coroutine waits a frame
 * between batches so the loading screen can update. Update reports progress each frame through the
 * load-update delegates. Once loading is done, the coroutine fires the finish delegates, clears
 * the first-load flag and deactivates this loader.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;


public class StageLoader : MonoBehaviour
{
	public Transform sceneRoot,
                     heroRoot,
                     monsterRoot,
                     bossRoot,
                     stagePoolRoot,
                     bossStagePoolRoot,
                     treasureStagePoolRoot,
                     startStagePoolRoot;
    public GameObject mainLight;

    /// <summary>
    /// The Serializable StageScene and TestMonster structs let these arrays be edited in the Unity
    /// inspector.
    /// </summary>
    public StageScene[] stagePrefs;
    public GameObject[] stageBlocks,
                        bossBlocks,
                        treasureBlocks,
                        startBlocks;
    
    public GameObject[] heroPrefs;
    public GameObject[] heroCommonFx;
    public RuntimeAnimatorController redFlashController;

    public GameObject[] monsterPrefs;
    public GameObject monsterTeamBase;
    public GameObject[] monsterCommonFx;
    
    public GameObject[] bossPrefs;
    public GameObject[] elitePrefs;

    public Transform uiRoot;
    private Transform _hpBarRoot;
    private Transform _heroLabelRoot;

    public Transform collectableItemRoot;

    public GameObject[] collectableItemPrefs;
    public Transform coinRoot;
    public GameObject coinPref;
    public Transform keyRoot;
    public GameObject keyPref;

    public GameObject hpBarPref, heroLabelPref;
    public GameObject[] leaderSkillPrefs;
    public GameObject chestPref;
    public GameObject portalPref;

    //DELEGATES
    public delegate void LoadUpdateDelegate(float loadPercent);
    public delegate void LoadFinishDelegate();
    private LoadUpdateDelegate   onLoadUpdate;
    private LoadFinishDelegate   onLoadFinish;
    //
    private int                  _overallProgress;
    private int                  _currentProgress;
    //
    public static StageLoader Instance
    {
        get { return _instance; }
    }
    private static StageLoader _instance;

    private GameObject _go;
    /// <summary>
    /// _leaderSkillId is 0 and is never reassigned here, so the first leader skill prefab is always
    /// used.
    /// </summary>
    private int _index = 0, _leaderSkillId = 0;
    private string[] _tempStrArr;
    private GameObject _targetObj;
    private GameObject _theRoot;
    /// <summary>
    /// 1-based hero ids chosen for the run, read from GlobalData before heroes are built.
    /// </summary>
    private int[] _startHeroes;

    #region DELEGATE RELATED
    public void AttachLoadUpdateDelegate(LoadUpdateDelegate del)
    {
        onLoadUpdate += del;
    }

    public void SendLoadUpdateDelegate(float loadPercent)
    {
        // Invoking a null delegate throws, so both Send methods do nothing when no listener is
        // attached.
        if (onLoadUpdate != null)
            onLoadUpdate(loadPercent);
    }

    public void AttachLoadFinishDelegate(LoadFinishDelegate del)
    {
        onLoadFinish += del;
    }

    public void SendLoadFinishDelegate()
    {
        if (onLoadFinish != null)
            onLoadFinish();
    }
    #endregion

    [System.Serializable]
    public struct StageScene
    {
        public string name;
        public GameObject[] prefs;
    }
    [System.Serializable]
    public struct TestMonster
    {
        public int id;
        public GameObject pref;
    }

    void Awake()
    {
        _instance = this;
        _hpBarRoot = uiRoot.Find("HpBarRoot");
        _heroLabelRoot = uiRoot.Find("HeroLabelRoot");

        // The hero prefab list comes from GlobalData, replacing whatever the inspector assigned.
        heroPrefs    = GlobalData.Instance.idleHeroes;
    }

    // Use this for initialization
    void Start ()
    {
	    // Example: 8 hero prefabs and 5 monster prefabs give a denominator of 8 + 15 = 23 for the
	    // percentage reported in Update.
	    _overallProgress = heroPrefs.Length + 
                           monsterPrefs.Length * 3;
        _currentProgress = 0;
        StartCoroutine(LoadScene());
	}
	
	// Update is called once per frame
	void Update () 
    {
	    // The float cast avoids integer division, which would report 0 until the end.
	    SendLoadUpdateDelegate((float)_currentProgress / _overallProgress);
	}

    IEnumerator LoadScene()
    {
        //CREATE STAGE BLOCKS
        for (int i = 0; i < stageBlocks.Length; i++)
        {
            // Stage blocks are pooled inactive at the origin under their pool root and placed
            // later by other code.
            _go = Instantiate(stageBlocks[i], Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.SetParent(stagePoolRoot);
            _go.SetActive(false);
        }

        // Each yield return 0 waits one frame between batches.
        yield return 0;
        //----
        //CREATE BOSS STAGE BLOCKS
        for (int i = 0; i < bossBlocks.Length; i++)
        {
            _go = Instantiate(bossBlocks[i], Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.SetParent(bossStagePoolRoot);
            _go.SetActive(false);
        }

        yield return 0;
        //---
        //CREATE TREASURE STAGE BLOCKS
        for (int i = 0; i < treasureBlocks.Length; i++)
        {
            _go = Instantiate(treasureBlocks[i], Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.SetParent(treasureStagePoolRoot);
            _go.SetActive(false);
        }

        yield return 0;
        //---
        //CREATE START STAGE BLOCKS
        for (int i = 0; i < startBlocks.Length; i++)
        {
            _go = Instantiate(startBlocks[i], Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.SetParent(startStagePoolRoot);
            _go.SetActive(false);
        }

        //CREATE HERO BUFF CONTROLLER
        HeroLeaderController.Instance.AddTeamBufferController();

        _startHeroes = GlobalData.Instance.GetStartHeroes();

        //-----------
        //CREATE HEROES
        for (int i = 0; i < heroPrefs.Length; i++)
        {
            // Only heroes whose 1-based id (array index + 1) is among the start heroes are built;
            // the others are never instantiated.
            if (IsInStartHero(i+1))
            {
                _go = Instantiate(heroPrefs[i], heroPrefs[i].transform.position, heroPrefs[i].transform.rotation) as GameObject;
                _go.name = heroPrefs[i].name;
                // Heroes keep the prefab's position and rotation and wait inactive in heroRoot's
                // Pool child.
                _go.transform.parent = heroRoot.Find("Pool");

                _go.transform.Find("Collider").gameObject.AddComponent<CritterCollider>();
                _go.AddComponent<HeroController>().SetProperty(i + 1);
                _go.GetComponent<HeroController>().AddCommonFx(heroCommonFx);
                _go.GetComponent<HeroController>().AddRedFlashController(redFlashController);
                _go.SetActive(false);
                // Each built hero is registered by its id with both the hero leader pool and the
                // stage's hero dictionary.
                HeroLeaderController.Instance.AddHeroToPoolList(i + 1, _go.transform);

                _currentProgress++;
                StageController.Instance.AddToHeroDic(_go.transform, i + 1);
            }
        }

        //CREATE LEADER SKILL
        HeroLeaderController.Instance.AddLeaderSkill(leaderSkillPrefs[_leaderSkillId], ConfigLoader.GetHero(_startHeroes[0]).skill);

        yield return 0;
        //------------
        //CREATE ACTIVE MONSTERS BY DEFAULT
        for (int i = 0; i < 10; i++)
        {
            _go             = Instantiate(monsterTeamBase, Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.parent = monsterRoot.Find("Active");
            _go.transform.Find("Leader").gameObject.AddComponent<MonsterLeaderController>();
            _go.SetActive(false);
            _currentProgress++;
        }
        //------------

        //CREATE MONSTERS
        for (int i = 0; i < monsterPrefs.Length; i++)
        {
            // Each monster prefab gets its own group root, named after the prefab and registered
            // with the AI type read from config id i + 1.
            _theRoot        = new GameObject(monsterPrefs[i].name);
            _theRoot.transform.SetParent(monsterRoot.Find("Pool"));
            StageController.Instance.AddToMonsterRoots(_theRoot.transform, ConfigLoader.GetMonster(i+1).aiType);
            // Three copies are pooled per monster type, each pointing back to its group root.
            for (int j = 0; j < 3; j++)
            {
                _go         = Instantiate(monsterPrefs[i], Vector3.zero, Quaternion.identity) as GameObject;
                _go.transform.SetParent(_theRoot.transform);

                _go.transform.Find("Collider").gameObject.AddComponent<CritterCollider>();
                _go.AddComponent<MonsterController>().SetProperty(i + 1, 1, _theRoot.transform);
                _go.GetComponent<MonsterController>().AddCommonFx(monsterCommonFx);
                _go.SetActive(false);
            }
        }

        yield return 0;
        //----------
        //CREATE BOSSES
        for (int i = 0; i < bossPrefs.Length; i++)
        {
            _go = Instantiate(bossPrefs[i], Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.SetParent(bossRoot);

            _go.transform.Find("Collider").gameObject.AddComponent<CritterCollider>();
            // Boss ids start at 101, so bossPrefs[0] is 101 and bossPrefs[2] is 103.
            _go.AddComponent<MonsterController>().SetProperty(i + 101, 1, bossRoot);
            _go.GetComponent<MonsterController>().AddCommonFx(monsterCommonFx);
            _go.SetActive(false);
            StageController.Instance.AddToBossList(_go.transform);
        }
       
        yield return 0;
        //CREATE HP BARS
        for (int i = 0; i < 10 + heroPrefs.Length; i++)
        {
            _go = Instantiate(hpBarPref, Vector3.zero, Quaternion.identity) as GameObject;
            // Passing false keeps the prefab's local layout when parenting under the UI root.
            _go.transform.SetParent(_hpBarRoot, false);
        }

        //------
        //CREATE HERO LABELS
        for (int i = 0; i < 4; i++)
        {
            _go = Instantiate(heroLabelPref, Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.SetParent(_heroLabelRoot, false);
            _go.SetActive(false);
        }
        //-------------------

        //CREATE COLLECTABLE ITEMS
        yield return 0;
        for (int i = 0; i < collectableItemPrefs.Length; i++)
        {
            _targetObj = collectableItemPrefs[i];
            // Empty entries in the collectable list are skipped; every other entry gets two pooled
            // copies.
            if (_targetObj == null) continue;
            for (int j = 0; j < 2; j++)
            {
                _go = Instantiate(_targetObj, Vector3.zero, Quaternion.identity) as GameObject;
                _go.transform.parent = collectableItemRoot;
                _go.SetActive(false);
            }
        }
        
        //CREATE COINS
        for (int i = 0; i < 20; i++)
        {
            _go = Instantiate(coinPref, Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.parent = coinRoot;
            _go.SetActive(false);
        }
        //CREATE KEY
        for (int i = 0; i < 3; i++)
        {
            _go = Instantiate(keyPref, Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.SetParent(keyRoot);
            _go.SetActive(false);
        }
        //-----------
        _currentProgress++;
        yield return 0;
        //-----------
        GameUIController.Instance.EndLoadingFX();
        SendLoadFinishDelegate();
        yield return 0;
        //-------
        //Set first load to false after done loading
        if (GlobalData.Instance.IsFirstLoad)
        {
            GlobalData.Instance.FinishFirstLoad();
        }
        //-------

        gameObject.SetActive(false);
    }

    private bool IsInStartHero(int id)
    {
        // Linear scan; true when the id appears anywhere in the start-hero list.
        for (int i = 0; i < _startHeroes.Length; i++)
        {
            if (_startHeroes[i] == id)
            {
                return true;
            }
        }
        return false;
    }
}
