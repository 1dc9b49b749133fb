/*
 * Runs one session of consecutive sub-stages: it counts down a shared time limit, fills each
 * sub-stage with monsters or treasure loot from the current stage block, keeps coin, diamond, kill
 * and item tallies, and places waiting heroes for pickup. Monster roots and bosses are registered
 * from outside; Start then caches the team-base and hero roots that every spawn and cleanup step
 * uses. OnStartNextSubStage advances the index, clears the previous block and spawns anew, and
 * wave completions reported through OnWaveFinish open the next gate. A time-out or OnGameEnd
 * collapses the terrain, OnRevive rolls back and raises it, and SaveStageData commits the tallies
 * to GlobalData once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataStructs;

public class StageController : MonoBehaviour
{
	
    #region Declaration
    /// <summary>
    /// Index of the running sub-stage; -1 before the first one (set by OnGameStart in Awake), so
    /// the first OnStartNextSubStage call starts sub-stage 0.
    /// </summary>
    private int 				_subStage;
    private ConfigLoader.Stage  _stageTemplate;

    private List<Transform>     monsterWalkRoots            =   new List<Transform>();
    private List<Transform>     monsterStayRoots            =   new List<Transform>();
    /// <summary>
    /// Every registered root, whatever its AI type, without duplicates.
    /// </summary>
    private List<Transform>     monsterAllRoots             =   new List<Transform>();
    /// <summary>
    /// Boss candidates for GenerateBoss, which picks one at random per entry, so boss stages need
    /// at least one.
    /// </summary>
    private List<Transform>     _bossList                   =   new List<Transform>();

    /// <summary>
    /// Waves the current sub-stage needs before its gate opens, read from StageBlockManager when
    /// the sub-stage starts.
    /// </summary>
    private int                 _totalMonsterWaves;
    private int                 _waveFinished;

    private static StageController _instance;

    public                      delegate    void    GameEndDelegate (bool isSuccessful);

    private GameEndDelegate     _onGameEnd;

    /// <summary>
    /// Seconds left, lowered each physics step; its ratio to _startGameTime drives the progress
    /// display.
    /// </summary>
    private float               _gameTimeLeft;
    private float               _startGameTime;

    private bool                _isFirst        =   true;
    /// <summary>
    /// When true the next AddGameTime call is ignored; set in Start and again by OnRevive.
    /// </summary>
    private bool                _isFirstAdd;
    /// <summary>
    /// Keeps PrepareNextStage to one call per sub-stage; cleared in OnStartSubStage.
    /// </summary>
    private bool                _hasPrepared;

    private int                 _coinsFromStage;
    private int                 _diamondsFromStage;
    private int                 _monsterKilledInStage;
    /// <summary>
    /// Indexed by item type minus one; sized in Start from GlobalData.
    /// </summary>
    private int[]               _itemCollectedInStage;
    private Dictionary<int, int>
                                _heroFragmentsToRemove;
    private Dictionary<int,int>
                                _heroFragmentsFromStage =   new Dictionary<int, int> ();
    private int                 _heroFragmentsReq;
    

    /// <summary>
    /// Children of _activeMonsterRoot are reusable team bases; an inactive child counts as a free
    /// slot.
    /// </summary>
    private Transform           _activeMonsterRoot, _monsterRoot;
    private Transform           _target, _targetTeamBase;

    private FloorInfo           _floorInfo;

    private int                 _monsterLeft;
    private int                 _monsterCount;
    private Vector3             _generatePosition;
    /// <summary>
    /// Cleared by MonsterGenCollider when a hero contactor enters the spawn trigger.
    /// </summary>
    private bool                _isGenPosValid;

    private MonsterInfoStruct[] _monsterInfo;
    private Transform           _targetMonsterWalkRoot;
    private Transform           _targetMonsterStayRoot;
    private Transform           _targetMonster;

    private GlobalEnum.StageType
                                _stageType;

    private Transform           _boss;
    private bool                _bossGenerated;
    private MonsterInfoStruct   _treasureInfo;

    private bool                _isAllSubStageEnd;
    private bool                _isBossDie;

    private ConfigLoader.Stage  _rewardTemplate;
    private string[]            _fragmentTemp;

    private int                 _endlessFragmentTimes;

    private bool                _isSuccessful;
    /// <summary>
    /// Makes SetCurrentTerrainCollapse act only once per life; OnRevive clears it.
    /// </summary>
    private bool                _hasCollapse;
    /// <summary>
    /// Makes SaveStageData commit the tallies at most once.
    /// </summary>
    private bool                _hasSaveData;

    private Transform           _heroRoot;
    private int                 _heroCountInPool;
    private Transform           _targetHero;
    private Transform           _waitingRoot;
    private List<Transform>     _monstersInNext =   new List<Transform> ();
    private List<Transform>     _collectableInNext =    new List<Transform> ();

    private Dictionary<Transform, int>
                                _heroDic        =   new Dictionary<Transform, int> ();
    private List<Transform>     _waitingHeroInNext  =   new List<Transform>();

    public AudioClip gateSfx;

    /// <summary>
    /// Set by OnRevive when the next gate was still closed; the following OnStartSubStage then
    /// keeps the block's monsters and collectables, and TryPrepareNextStage does nothing while it
    /// is set.
    /// </summary>
    private bool _isRevive;

    #endregion
    
    #region Methods
    public int 			GetSubStage ()
	{
		return _subStage;
	}
    public static StageController Instance
    {
        get
        {
            return _instance;
        }
    }

    public void AttachGameEndDelegate(GameEndDelegate del)
    {
        _onGameEnd += del;
    }
    
    public void AddToHeroDic(Transform target, int id)
    {
        // Dictionary.Add throws on a transform that is already registered.
        _heroDic.Add(target, id);
    }

    public void AddToMonsterRoots(Transform root, int type)
    {
        // A root may be registered under both type lists; type values other than Walk or Stay only
        // join the all-roots list.
        if (!monsterAllRoots.Contains (root))
            monsterAllRoots.Add(root);
        switch(type)
        {
            case (int)GlobalEnum.MonsterAIType.Walk:
                //monsters walking around
                if (!monsterWalkRoots.Contains(root))
                {
                    monsterWalkRoots.Add(root);
                }
                break;

            case (int)GlobalEnum.MonsterAIType.Stay:
                //monsters stay in some place
                if (!monsterStayRoots.Contains(root))
                {
                    monsterStayRoots.Add(root);
                }
                break;
        }
    }

    public void AddToBossList(Transform boss)
    {
        if (!_bossList.Contains(boss))
            _bossList.Add(boss);
    }

    #endregion
    /// <summary>
    /// Sets the instance and puts the sub-stage index back to -1 before any sub-stage can start.
    /// </summary>
    void Awake ()
	{
        _instance = this;
        OnGameStart();
        _isRevive = false;
    }

	void Start () {
        // Needs children named "Active" under the monster root and "Wait" under the hero root;
        // later spawn and cleanup calls dereference these without checks.
        _monsterRoot        =   StageLoader.Instance.monsterRoot;
        _activeMonsterRoot  =   _monsterRoot.Find("Active");

        _heroRoot           = StageLoader.Instance.heroRoot;
        _waitingRoot        = _heroRoot.Find("Wait");

        _coinsFromStage         =   0;
        _diamondsFromStage      =   0;
        _monsterKilledInStage   =   0;
        _itemCollectedInStage   =   new int[GlobalData.Instance.GetItemCollectedLength()];
        _isFirstAdd             =   true;

        InitGameTime();
	}

    void FixedUpdate()
    {
        if (!GameController.Instance.IsGaming)
            return;

        // With fixedDeltaTime 0.02 and startGameTime 60, the limit runs out after 3000 physics
        // steps unless time is added.
        _gameTimeLeft   -=  Time.fixedDeltaTime;
        if (_gameTimeLeft <= 0)
        {
            _gameTimeLeft   =   0;
            // OnTimeUp calls SetGaming(false) before its first yield, so the next FixedUpdate
            // returns early and the coroutine starts only once.
            StartCoroutine(OnTimeUp());
        }

        // E.g. 15 seconds left of 60 reports 0.25; _startGameTime must be non-zero.
        GameUIController.Instance.UpdateStageProgress(_gameTimeLeft / _startGameTime);
        GameUIController.Instance.UpdateStageTimeLeft(_gameTimeLeft);
    }

    /// <summary>
    /// Stops play, shows the warning over the leader, collapses the terrain, drops the heroes after
    /// 0.8 s and kills the leader 0.5 s later.
    /// </summary>
    IEnumerator OnTimeUp()
    {
        GameController.Instance.SetGaming(false);
        GameUIController.Instance.SetExclamation(true, HeroLeaderController.Instance.transform.position);
        GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Exclamation, 1.0f);
        HeroLeaderController.Instance.SetArrow(false);

        SetCurrentTerrainCollapse();
        yield return new WaitForSeconds(0.8f);

        HeroLeaderController.Instance.StartAllHeroFall(true);
        GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Fall, 1.0f);

        yield return new WaitForSeconds(0.5f);
        HeroLeaderController.Instance.OnHeroLeaderDie();
    }

    #region Game

    public void InitGameTime()
    {
        _startGameTime  =   GlobalData.Instance.startGameTime;
        _gameTimeLeft   =   _startGameTime;

        GameUIController.Instance.UpdateStageProgress(_gameTimeLeft / _startGameTime);
    }

    /// <summary>
    /// The first call after Start or a revive is dropped; e.g. AddGameTime(5) twice after Start
    /// adds only 5 seconds.
    /// </summary>
    public void AddGameTime(float addValue)
    {
        if (_isFirstAdd)
        {
            _isFirstAdd = false;
            return;
        }
        _gameTimeLeft += addValue;
    }

    public void OnGameStart()
    {
        _subStage                   =   -1;
    }
    

    public bool CheckIfShowTutorial()
    {
        return false;
    }
    
    /// <summary>
    /// Prepares the next block once per sub-stage, only after sub-stage 0 has begun and never while
    /// a revive is pending.
    /// </summary>
    public void TryPrepareNextStage()
    {
		if (_isRevive)
			return;

        if (_hasPrepared)
            return;
        if (_subStage >= 0)
        {
            StageBlockManager.Instance.PrepareNextStage();
            _hasPrepared    =   true;
        }
    }

    private void OnStartSubStage(int subStage)
    {
        _subStage       = subStage;
		// Revive path: the block's monsters and heroes are kept, and the previous block is
		// finalized only when the next gate is already open and the index is above 1.
		if (_isRevive) {
			_isRevive	=	false;
			if (StageBlockManager.Instance.IsNextGateOpen() && subStage > 1)
			{
				StageBlockManager.Instance.FinalizeLastStage();
			}
		}
		else {
			// Normal path: clears what remains of the previous block first; finalizing is skipped
			// for sub-stage 0, which has no earlier block.
			KillAllMonsters();

			CollectableController.Instance.DestroyAll();
			DestroyAllWaitingHeroes();

			if (_subStage > 0)
			{
				StageBlockManager.Instance.FinalizeLastStage();
			}
		}
        _hasPrepared    =   false;

        GameUIController.Instance.UpdateCurrentStage(_subStage);

        _waveFinished       =   0;
        // The wave target must be read before GenerateMonster, because OnWaveFinish compares
        // against it.
        _totalMonsterWaves  =   StageBlockManager.Instance.GetCurrentMonsterCount();
        
        GenerateMonster();

        StageBlockManager.Instance.TryGenerateKeyOnCurrent();
    }

    /// <summary>
    /// Only active team bases are killed; each must have a "Leader" child carrying a
    /// MonsterLeaderController.
    /// </summary>
    private void KillAllMonsters ()
	{
		for (int a=0;a<_activeMonsterRoot.childCount;a++)
		{
			if (_activeMonsterRoot.GetChild(a).gameObject.activeInHierarchy)
				_activeMonsterRoot.GetChild(a).Find("Leader").GetComponent<MonsterLeaderController>().OnTeamMemberDie(null, true, false, false, false);
		}
	}
    
    private void SetStageConfig()
    {
		_waveFinished	=	0;
    }


    

    

    public int GetCoinsFromStage()
    {
        return _coinsFromStage;
    }

    public void AddCoin(int amount)
    {
        _coinsFromStage += amount;
        GameUIController.Instance.UpdateGemFromStage(_coinsFromStage);
    }

    public void OnVideoCoinBonus()
    {
        // Rounds down; e.g. 7 coins become 10, not 10.5.
        _coinsFromStage =   Mathf.FloorToInt(_coinsFromStage * 1.5f);
        GameUIController.Instance.UpdateGemFromStage(_coinsFromStage);
    }

    public int GetDiamondsFromStage()
    {
        return _diamondsFromStage;
    }

    public void AddDiamond(int amount)
    {
        _diamondsFromStage  +=  amount;
    }

    public int GetMonsterKilledInStage()
    {
        return _monsterKilledInStage;
    }

    public void AddMonsterKilled(int amount = 1)
    {
        _monsterKilledInStage  +=  amount;
    }

    public void AddItemCollectedInStage(int type, int amount = 1)
    {
        // Types are 1-based: type 1 fills slot 0, and type 0 or a type above the array length
        // throws IndexOutOfRangeException.
        _itemCollectedInStage[type - 1]    +=  amount;
    }

    public Dictionary<int, int> GetHeroFragmentsFromStage()
    {
        // Returns the field itself, so callers that change the dictionary change the controller's
        // data.
        return _heroFragmentsFromStage;
    }
    #endregion
    #region Participants

    public Transform GetActiveMonsterRoot()
    {
        return _activeMonsterRoot;
    }

    #endregion

    #region Stage

    /// <summary>
    /// Stage types other than Normal, Boss and Treasure spawn nothing.
    /// </summary>
    private void GenerateMonster()
    {
        _stageType      =   StageBlockManager.Instance.GetCurrentStageType();
        switch(_stageType)
        {
            case GlobalEnum.StageType.Normal:
                GenerateNormalMonsters();
                break;
            case GlobalEnum.StageType.Boss:
                GenerateBoss();
                break;
            case GlobalEnum.StageType.Treasure:
                GenerateTreasure();
                break;
        }
    }

    private void GenerateNormalMonsters()
    {
        // Each monsterInfo entry spawns one team led by a pooled monster of that entry's AI type.
        _monsterInfo            =   StageBlockManager.Instance.GetCurrentStageBlock().GetComponent<StageBlockController>().monsterInfo;
        for (int i=0;i<_monsterInfo.Length;i++)
        {
            _targetMonster      =   GetRandomNormalMonster(_monsterInfo[i].aiType);
            // Level is half the sub-stage index with integer division, at least 1: sub-stages 0 to
            // 3 give 1, 4 and 5 give 2, 7 gives 3.
            _targetMonster.GetComponent<MonsterController>().RefreshProperty(Mathf.Max(_subStage / 2, 1));
            
            _targetTeamBase     =   GetTargetTeamBase();
            // GetTargetTeamBase returns null when every team base is active, so the block may not
            // ask for more teams than there are free team bases.
            _targetTeamBase.gameObject.SetActive(true);
            _targetTeamBase.Find("Leader").GetComponent<MonsterLeaderController>().SetWaypointList(_monsterInfo[i].waypointRefList, _monsterInfo[i].waypointListType);
            // Spawns on the first waypoint flattened to height zero, e.g. (3, 2, 5) becomes (3, 0,
            // 5).
            MoveMonsterToActiveTeamBase(_targetMonster, true, _targetTeamBase, 
                _monsterInfo[i].waypointRefList[0].position - new Vector3(0, _monsterInfo[i].waypointRefList[0].position.y, 0));
        }
    }
    
    /// <summary>
    /// Retries random roots of the requested type until one still has a child and takes its first
    /// child; the loop only ends once such a root exists.
    /// </summary>
    private Transform GetRandomNormalMonster(GlobalEnum.MonsterAIType type)
    {
        switch(type)
        {
            case GlobalEnum.MonsterAIType.Walk:
                do
                {
                    _targetMonsterWalkRoot  =   monsterWalkRoots[Random.Range(0, monsterWalkRoots.Count)];
                } while (_targetMonsterWalkRoot.childCount == 0);
                return _targetMonsterWalkRoot.GetChild(0);

            case GlobalEnum.MonsterAIType.Stay:
                do {
                    _targetMonsterStayRoot  =   monsterStayRoots[Random.Range(0, monsterStayRoots.Count)];
                } while (_targetMonsterStayRoot.childCount == 0);
                return _targetMonsterStayRoot.GetChild(0);
                
        }
        // AI types other than Walk and Stay return null.
        return null;
    }   

    public void SetGenPosValidation(bool isValid)
    {
        _isGenPosValid = isValid;
    }

    private Transform GetTargetTeamBase()
    {
        for(int a=0;a<_activeMonsterRoot.childCount;a++)
        {
            if (!_activeMonsterRoot.GetChild(a).gameObject.activeInHierarchy)
                return _activeMonsterRoot.GetChild(a);
        }

        return null;
    }

    /// <summary>
    /// Only a leader is moved and switched on; other members are just parented under "Team". Both
    /// are then registered with the team's leader controller.
    /// </summary>
    private void MoveMonsterToActiveTeamBase(Transform monster, bool isLeader, Transform targetTeamBase, Vector3 position)
    {
        _target     =   monster;

        if (isLeader)
        {
            _target.position    =   position;
            _target.gameObject.SetActive(true);
        }
        _target.parent  =   isLeader? targetTeamBase.Find("Leader"): targetTeamBase.Find("Team");
        
        targetTeamBase.Find("Leader").GetComponent<MonsterLeaderController>().SetTeamMember(_target, isLeader);
            
    }

    public void SetBoss(Transform boss)
    {
        _boss       =   boss;
    }

    private void GenerateBoss()
    {
        _monsterInfo    =   StageBlockManager.Instance.GetCurrentStageBlock().GetComponent<StageBlockController>().monsterInfo;
        for (int i = 0; i < _monsterInfo.Length; i++)
        {
            // Picked independently for each entry, so the same boss can be drawn again.
            _targetMonster      =   _bossList[Random.Range(0, _bossList.Count)];
            _targetMonster.GetComponent<MonsterController>().RefreshProperty(Mathf.Max(_subStage / 2, 1));

            _targetTeamBase     =   GetTargetTeamBase();
            _targetTeamBase.gameObject.SetActive(true);
            _targetTeamBase.Find("Leader").GetComponent<MonsterLeaderController>().SetWaypointList(_monsterInfo[i].waypointRefList, _monsterInfo[i].waypointListType);
            MoveMonsterToActiveTeamBase(_targetMonster, true, _targetTeamBase,
                _monsterInfo[i].waypointRefList[0].position - new Vector3(0, _monsterInfo[i].waypointRefList[0].position.y, 0));
        }
    }

    private void GenerateTreasure()
    {
        _monsterInfo       =   StageBlockManager.Instance.GetCurrentStageBlock().GetComponent<StageBlockController>().monsterInfo;
        // Only one random entry is used; a Walk entry drops loot at each of its waypoints, and a
        // Stay entry produces nothing.
        _treasureInfo       =   _monsterInfo[Random.Range(0, _monsterInfo.Length)];
        switch(_treasureInfo.aiType)
        {
            case GlobalEnum.MonsterAIType.Walk:
                for (int a = 0; a < _treasureInfo.waypointRefList.Length; a++)
                {
                    GameController.Instance.GetLootAt(_treasureInfo.waypointRefList[a], Vector3.zero, true, false, false, true, false);
                }
                break;
            case GlobalEnum.MonsterAIType.Stay:
                break;
        }
    }

    public void OnWaveFinish()
    {
        // Waves are not counted during the start tutorial or on key-gated blocks.
        if (GameController.Instance.IsDoingTutorialOnStart)
            return;

        if (StageBlockManager.Instance.GetNextGateTypeOfCurrentStage() == GlobalEnum.NextGateType.Key)
            return;

        _waveFinished++;
        CheckIfSubStageEnd();
    }
    
    private void CheckIfSubStageEnd()
    {
        // Uses >= so extra wave reports still end the sub-stage, and any later report opens the
        // gate again.
        if (_waveFinished >= _totalMonsterWaves)
        {
            OnSubStageEnd();
        }
    }
    
    public void OnSubStageEnd()
    {
        // Opens the way on and points the leader's arrow at it; the next sub-stage starts only
        // when OnStartNextSubStage is called.
        StageBlockManager.Instance.OpenNextGate(false);
        HeroLeaderController.Instance.SetArrow(true);
    }

    private void OnAllSubStageEnd()
    {
        if (HeroLeaderController.Instance.IsTeamDying)
            return;
        _isAllSubStageEnd   =   true;
        CheckIfGameEnd();
    }

    public void OnBossDie()
    {
        _isBossDie  =   true;
        CheckIfGameEnd();
    }

    private void CheckIfGameEnd()
    {
    }
    #endregion

    public Transform GetNextArrowTarget()
    {
        return StageBlockManager.Instance.GetNextGate();
    }

    public Transform GetPortal()
    {
        return PortalController.Instance.transform;
    }

    public void OnStartNextSubStage()
    {
        // From the initial -1 this starts sub-stage 0; after a revive that stepped the index back
        // it replays the same sub-stage.
        OnStartSubStage(_subStage + 1);
    }

    public void SetCurrentTerrainCollapse()
    {
        // Collapses the current terrain and finalizes the last stage only once per life.
        if (_hasCollapse)
            return;
        _hasCollapse    =   true;
        StageBlockManager.Instance.SetCurrentTerrain("Collapse");
        StageBlockManager.Instance.FinalizeLastStage();
    }

    public void OnGameEnd(bool isSuccessful)
    {
        // Gates and terrain are settled before entities are cleared; the session then stops and
        // the handlers are told. _onGameEnd is called directly, so a handler must be attached.
        StageBlockManager.Instance.ResetGates();
        SetCurrentTerrainCollapse();

        KillAllMonsters();
        CollectableController.Instance.DestroyAll();
        CollectableController.Instance.DestroyAllKey();
        DestroyAllWaitingHeroes();
        GameController.Instance.SetGaming(false);
        _onGameEnd(isSuccessful);
    }

    public void SaveStageData()
    {
        if (_hasSaveData)
            return;

        GlobalData.Instance.ModCoin(_coinsFromStage);
        GlobalData.Instance.ModDiamond(_diamondsFromStage);
        GlobalData.Instance.AddMonstersKilled(_monsterKilledInStage);
        GlobalData.Instance.AddItemsCollected(_itemCollectedInStage);
        // The reached sub-stage index is recorded as the best endless wave.
        GlobalData.Instance.SetBestEndlessWave(_subStage);

        _hasSaveData    =   true;
    }

    void OnApplicationQuit()
    {
        // Saving on quit uses the same guard, so a session already saved is not added twice.
        SaveStageData();
    }

    #region Waiting Hero

    public void LootWaitingHeroAt(Transform target)
    {
        // Makes one random pick and gives up silently if that hero is already active or its stored
        // level is below zero.
        _heroCountInPool    =   _heroRoot.Find("Pool").childCount;
        if (_heroCountInPool == 0)
            return;

        _targetHero         =   _heroRoot.Find("Pool").GetChild(Random.Range(0, _heroCountInPool));
        if (_targetHero.gameObject.activeInHierarchy)
            return;

        // The picked hero must be in _heroDic, otherwise the indexer throws KeyNotFoundException.
        if (GlobalData.Instance.GetHeroState(_heroDic[_targetHero]).Level < 0)
            return;

        _targetHero.gameObject.layer = LayerMask.NameToLayer("WaitingHero");
        // Moving it under "Wait" makes DestroyAllWaitingHeroes and CheckIfFullHero see it as a
        // waiting hero.
        _targetHero.parent  =   _waitingRoot;
        _targetHero.GetChild(0).eulerAngles =   new Vector3(0, 180, 0);
        _targetHero.GetChild(0).GetComponent<Animator>().SetTrigger("Stand");
        _targetHero.gameObject.SetActive(true);
        _targetHero.GetComponent<HeroController>().StartWaiting(target);

        GameUIController.Instance.ShowHeroLabelOver(_targetHero);
        HeroLeaderController.Instance.CheckIfFullHero();
    }

    public void LootWaitingHeroAt(Vector3 position, string name)
    {
        _heroCountInPool = _heroRoot.Find("Pool").childCount;
        if (_heroCountInPool == 0)
            return;


        // Picks the hero by name and, unlike the random overload, does not check whether it is
        // already active; it is then placed at the given position instead of a target.
        _targetHero     =   _heroRoot.Find(string.Format("Pool/{0}", name));

        if (GlobalData.Instance.GetHeroState(_heroDic[_targetHero]).Level < 0)
            return;

        _targetHero.gameObject.layer = LayerMask.NameToLayer("WaitingHero");
        _targetHero.parent = _waitingRoot;
        _targetHero.position                =   position;
        _targetHero.GetChild(0).eulerAngles =   new Vector3(0, 180, 0);
        _targetHero.GetChild(0).GetComponent<Animator>().SetTrigger("Stand");
        _targetHero.gameObject.SetActive(true);
        _targetHero.GetComponent<HeroController>().StartWaiting(null);

        GameUIController.Instance.ShowHeroLabelOver(_targetHero);
        HeroLeaderController.Instance.CheckIfFullHero();
    }

    public void DestroyAllWaitingHeroes()
    {
        if (_waitingRoot.childCount == 0)
            return;

        // Walked from the last child, since CheckIfDestroy moves a destroyed hero out of Wait and
        // the heroes before it keep their index.
        for(int i=_waitingRoot.childCount-1;i>=0;i--)
        {
            _waitingRoot.GetChild(i).GetComponent<HeroController>().CheckIfDestroy();
        }
    }
    #endregion
	#region Special
    public bool IsRevive
    {
        get { return _isRevive; }
    }
	public void OnRevive ()
	{
		
		// With the next gate still closed, the index steps back so OnStartNextSubStage replays the
		// same sub-stage on the revive path; otherwise play goes on to the next one.
		if (StageBlockManager.Instance.IsNextGateOpen() == false)
        {
			_subStage--;
            _isRevive = true;
		}
 
        _hasCollapse    =   false;
		StageBlockManager.Instance.SetCurrentTerrain("Rise");
		
		StartCoroutine(WaitAndDoLateRevive());
        
        // Set so the first AddGameTime after the revive is ignored, as after Start.
        _isFirstAdd = true;
    }

    /// <summary>
    /// Opens the current gate when the next one is closed, else the next one; after one second it
    /// opens the next gate for Normal gate types and then hands control back to GameController.
    /// </summary>
    IEnumerator WaitAndDoLateRevive()
    {
		if (!StageBlockManager.Instance.IsNextGateOpen()) {
			StageBlockManager.Instance.OpenCurrentGate(false);
		} else {
			StageBlockManager.Instance.OpenNextGate(false);
		}
		yield return new WaitForSeconds(1.0f);

		if (StageBlockManager.Instance.GetNextGateTypeOfCurrentStage() == GlobalEnum.NextGateType.Normal)
        {
			StageBlockManager.Instance.OpenNextGate(false);
		}

		GameController.Instance.OnLateRevive();
	}

    void ResetMonsterSkills()
    {
        for (int i = 0; i < _activeMonsterRoot.childCount; i++)
        {
            _activeMonsterRoot.GetChild(i).Find("Leader").GetComponent<MonsterLeaderController>().ResetSkills();
        }
    }
	#endregion

    /// <summary>
    /// Gives the next gate once it is open, otherwise the current block's gate.
    /// </summary>
    public Transform GetLastGate()
    {
        if (StageBlockManager.Instance.IsNextGateOpen())
            return StageBlockManager.Instance.GetNextGate();
        return StageBlockManager.Instance.GetCurrentGate();
    }

    #region Effect
    public void PlayGateSfx()
    {
        GameSoundController.Instance.PlaySfx(gateSfx, 1.0f);
    }
    #endregion
}
