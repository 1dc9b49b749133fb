/*
 * Runs the game session as a singleton. Once the stage has loaded, it builds the starting hero
 * team. Once the GUI is ready, it either starts play or runs the basic-move tutorial first. The
 * gaming flag gates play, and clearing it also stops input movement. Loot drops go through
 * GetLootAt, which reloads the stage weights on every call, rolls nothing, coin, hero or item
 * against them, and picks a gem colour from weights that shift with the substage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by other objects through Instance, so it stays null until this
    /// component has awoken.
    /// </summary>
    static GameController _instance;
    public static GameController Instance
    {
        get { return _instance; }
    }

    bool _isGaming = false;
    public bool IsGaming
    {
        get { return _isGaming; }
    }

    /// <summary>
    /// Clearing the flag also tells the input listener to stop moving, so play pauses without
    /// leftover movement.
    /// </summary>
    public void SetGaming(bool isGaming)
    {
        _isGaming = isGaming;
        if (!isGaming)
        {
            InputListener.Instance.SetMoving(false);
        }
    }

    public bool IsDoingTutorialOnStart { get; private set; }
    public void SetDoingTutorial(bool isDoing)
    {
        IsDoingTutorialOnStart = isDoing;
    }

    public bool IsDoingTutorialOnEnd { get; private set; }

    public delegate void GameStartDelegate();
    GameStartDelegate onGameStart;
    public void AttachGameStartDelegate(GameStartDelegate del)
    {
        onGameStart += del;
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Subscribes to the stage-load and GUI-ready callbacks, so OnLoadFinish and OnGUIReady run
    /// later.
    /// </summary>
    void Start()
    {
        StageLoader.Instance.AttachLoadFinishDelegate(OnLoadFinish);
        GameUIController.Instance.AttachGUIReadyDelegate(OnGUIReady);
        GetLootWeights();
    }

    List<int> _startHeroIds;
    List<Transform> _startHeroes = new List<Transform>();
    int _startHeroCount;

    bool _isEndless;

    /// <summary>
    /// Builds the starting team from the stage's hero ids and skips ids of zero or below. The first
    /// built hero becomes leader and the rest are added with their list index, so ids {3, 0, 7}
    /// give leader 3 and hero 7 at index 1. At least one positive id is needed, or reading
    /// _startHeroes[0] fails.
    /// </summary>
    void OnLoadFinish()
    {
        _startHeroIds = new List<int>(GlobalData.Instance.GetStageStartHeroes());
        for (int i = 0; i < _startHeroIds.Count; i++)
        {
            if (_startHeroIds[i] > 0)
            {
                _startHeroes.Add(HeroLeaderController.Instance.GetHeroFromPool(_startHeroIds[i]));
            }
        }
        HeroLeaderController.Instance.SetStartList(_startHeroes);

        HeroLeaderController.Instance.SetLeader(_startHeroes[0]);
        for (int i = 1; i < _startHeroes.Count; i++)
        {
            HeroLeaderController.Instance.AddStartHero(_startHeroes[i], i);
        }

        StageBlockManager.Instance.PrepareFirstStage();
    }

    #region GUI&Tutorial

    GlobalEnum.Tutorial _tutorialDoing;

    public void OnGUIReady()
    {
        StartGame();
    }
    #region Start game
    /// <summary>
    /// Tutorial 0 is checked here and marked finished in BasicMove_Finish, so the tutorial runs
    /// until it has been completed once and afterwards play starts straight away.
    /// </summary>
    public void StartGame()
    {
        HeroLeaderController.Instance.StartGame();
        IsDoingTutorialOnStart = CheckTutorialOnStart();
        if (IsDoingTutorialOnStart)
        {
            StartTutorialOnStart();
        }
        else
        {
            RealStartGame();
        }
    }

    void RealStartGame()
    {
        SetGaming(true);
    }

    public bool CheckTutorialOnStart()
    {
        return !TutorialCenter.Instance.IsTutorialFinish(0);
    }

    void StartTutorialOnStart()
    {
        SetGaming(false);
        StartTutorial_BasicMove();
    }
    #endregion Start game

    /// <summary>
    /// Ignored while IsShowing is set. WaitAndEndShowing keeps it true for one second after a
    /// tutorial step appears, so an early input can't skip the step. Only the basic-move tutorial
    /// has a finishing action.
    /// </summary>
    public void OnFinishTutorialStep(Vector3 pos = new Vector3())
    {
        if (IsShowing)
        {
            return;
        }
        switch (_tutorialDoing)
        {
            case GlobalEnum.Tutorial.BasicMove:
                GameTutorialController.Instance.HideTutorial();
                BasicMove_Finish();
                break;
            default:
                break;
        }
    }

    public bool IsShowing { get; private set; }

    IEnumerator WaitAndEndShowing()
    {
        IsShowing = true;
        yield return new WaitForSeconds(1f);
        IsShowing = false;
    }

    void StartTutorial_BasicMove()
    {
        _tutorialDoing = GlobalEnum.Tutorial.BasicMove;
        StartCoroutine(BasicMove_Start());
    }

    int _step;
    /// <summary>
    /// Lets the game run for 0.8 seconds with player input off and the tutorial forcing Right, so
    /// the team moves on its own. It then pauses play, turns input back on and shows the next
    /// tutorial step.
    /// </summary>
    IEnumerator BasicMove_Start()
    {
        _step = 0;
        SetGaming(true);
        InputListener.Instance.SetListening(false);
        InputListener.Instance.SetDoingTutorial(true, GlobalEnum.DirectionEnum.Right);
        GameTutorialController.Instance.SetTutorial(GlobalEnum.Tutorial.BasicMove);

        HeroLeaderController.Instance.StartGame();
        yield return new WaitForSeconds(0.8f);

        SetGaming(false);
        InputListener.Instance.SetListening(true);
        GameTutorialController.Instance.MoveToNextStep();
        StartCoroutine(WaitAndEndShowing());
    }

    /// <summary>
    /// Marks tutorial 0 finished so CheckTutorialOnStart returns false next time, resumes play and
    /// returns input to normal with no forced direction.
    /// </summary>
    void BasicMove_Finish()
    {
        SetDoingTutorial(false);
        SetGaming(true);
        TutorialCenter.Instance.FinishTutorial(0);
        InputListener.Instance.SetListening(true);
        InputListener.Instance.SetDoingTutorial(false, GlobalEnum.DirectionEnum.None);
    }
    #endregion


    #region Loot
    /// <summary>
    /// The template must be stored before GetHeroLootWeightPara runs, because that method reads its
    /// hero upper bound.
    /// </summary>
    void GetLootWeights()
    {
        _stageTemplate = ConfigLoader.GetStageConfig(GlobalData.Instance.StageSelected, 1);
        _lootWeight_Nothing = _stageTemplate.lootChanceNothing;
        _lootWeight_Coin = _stageTemplate.lootChanceCoin;
        _lootWeight_Item = _stageTemplate.lootChanceItem;
		GetHeroLootWeightPara();

        GetCoinLootWeight();

        _lootRed = true;
    }
    ConfigLoader.Stage _stageTemplate;

    int _lootWeight_Nothing;
    int _lootWeight_Coin;
    int _lootWeight_Hero;
	float _heroLootWeightParaA;
	float _heroLootWeightParaB;
    int _lootWeight_Item;

    int _currentSubstage;
    int _coinLootWeight;
    int _greenLootWeight;
    int _blueLootWeight;
    int _redLootWeight;
    int _diamondLootWeight;

    /// <summary>
    /// Gem weights by substage (clamped to at least 1). Up to 30: green 30 and blue equal to the
    /// substage. 31–60: green falls toward 0 while blue stays 30. 61–90: blue falls and red rises.
    /// Above 90: only red 30. Substage 75 gives blue 15 and red 15.
    /// </summary>
    void GetCoinLootWeight()
    {
        _currentSubstage = StageController.Instance.GetSubStage();
        if (_currentSubstage < 1)
        {
            _currentSubstage = 1;
        }

        _coinLootWeight = 0;
        _diamondLootWeight = 0;

        if (_currentSubstage <= 30)
        {
            _greenLootWeight = 30;
            _blueLootWeight = _currentSubstage;
            _redLootWeight = 0;
        }
        else
        {
            if (_currentSubstage <= 60)
            {
                _greenLootWeight = 60 - _currentSubstage;
                _blueLootWeight = 30;
                _redLootWeight = 0;
            }
            else
            {
                if (_currentSubstage <= 90)
                {
                    _greenLootWeight = 0;
                    _blueLootWeight = 90 - _currentSubstage;
                    _redLootWeight = _currentSubstage - 60;
                }
                else
                {
                    _greenLootWeight = 0;
                    _blueLootWeight = 0;
                    _redLootWeight = 30;
                }
            }
        }
    }

	/// <summary>
	/// Hero weight is linear in the hero count: A·n + B, with A = upper/(1 - start) and B = upper -
	/// A, giving upper at n=1 and 0 at n=start. Example: upper 20, start 5 → A=-5, B=25; n=3 → 10.
	/// </summary>
	void GetHeroLootWeightPara()
	{
		if (GlobalData.Instance.GetStartHeroCount() <= 1)
		{
			_heroLootWeightParaA = 0;
			_heroLootWeightParaB = 0;
		}
		else
		{
			_heroLootWeightParaA = (float)_stageTemplate.lootChanceHeroUpper / (1 - GlobalData.Instance.GetStartHeroCount());
			_heroLootWeightParaB = _stageTemplate.lootChanceHeroUpper - _heroLootWeightParaA;
		}
	}

	/// <summary>
	/// Counts active and waiting heroes together. With A=-5 and B=25, six heroes give -5, which
	/// GetLootAt clamps to 0. When A=B=0, the hero weight is 0.
	/// </summary>
	int GetHeroLootWeight()
	{
		return Mathf.FloorToInt(_heroLootWeightParaA * (HeroLeaderController.Instance.GetHeroCount() + 
			HeroLeaderController.Instance.GetWaitingHeroCount()) + _heroLootWeightParaB);
	}

    int _sumWeight;
    int _roll;
    /// <summary>
    /// Weights are reloaded first, so the mustLoot override of the nothing weight lasts for this
    /// roll only.
    /// </summary>
    public void GetLootAt(Transform target, Vector3 offset, bool isCoin, bool hasLootHero = false, 
		bool hasLootItem = false, bool mustLoot = false, bool isCoinDoSelfDestroy = true)
    {
        GetLootWeights();
        if (mustLoot)
        {
            _lootWeight_Nothing = 0;
        }
		_lootWeight_Hero = GetHeroLootWeight();
		if (_lootWeight_Hero < 0)
		{
			_lootWeight_Hero = 0;
		}
        // Coin roll: _roll lies in [0, nothing+coin), so a coin drops with chance
        // coin/(nothing+coin).
        // If the sum is 0, Range(0,0) returns 0 and nothing drops.
        if (isCoin)
        {
            _sumWeight = _lootWeight_Nothing + _lootWeight_Coin;
            _roll = Random.Range(0, _sumWeight);
            if (_roll >= _lootWeight_Nothing && _roll < _sumWeight)
            {
                CollectableController.Instance.LootCoinAt(target, offset, GetCoinType(), isCoinDoSelfDestroy);
            }
        }
        else
        {
            if(hasLootHero && hasLootItem)
            {
                return;
            }
            // A category already looted is left out of the sum. Example: nothing 50, hero 10, item
            // 40 gives a sum of 100. A roll of 55 leaves 5 after subtracting nothing, which is
            // under 10, so a hero drops. A roll of 70 leaves 10 after also subtracting hero, which
            // is under 40, so an item drops.
            _sumWeight = _lootWeight_Nothing + (hasLootHero ? 0 : _lootWeight_Hero) + (hasLootItem ? 0 : _lootWeight_Item);
            _roll = Random.Range(0, _sumWeight);
            if (_roll < _lootWeight_Nothing)
            {
                return;
            }
            _roll -= _lootWeight_Nothing;
            if (!hasLootHero)
            {
                if (_roll < _lootWeight_Hero)
                {
                    StageController.Instance.LootWaitingHeroAt(target);
                    return;
                }
                _roll -= _lootWeight_Hero;
            }
            if (!hasLootItem)
            {
                if (_roll < _lootWeight_Item)
                {
                    CollectableController.Instance.LootItemAt(target);
                    return;
                }
            }
        }
    }

    bool _lootRed;

    /// <summary>
    /// Blue counts only above substage 20 and red only above 50, using the live substage. At
    /// substage 45, green is 15 and blue 30, so rolls 0–14 give green and 15–44 give blue. At
    /// substage 10 the sum is green alone, so the result is green.
    /// </summary>
    GlobalEnum.CoinType GetCoinType()
    {
        _sumWeight = _greenLootWeight + (StageController.Instance.GetSubStage() > 20 ? _blueLootWeight : 0) + (StageController.Instance.GetSubStage() > 50 ? _redLootWeight : 0);
        _roll = Random.Range(0, _sumWeight);
        if (_roll < _greenLootWeight)
        {
            return GlobalEnum.CoinType.GreenGem;
        }
        _roll -= _greenLootWeight;
        if (_roll < _blueLootWeight)
        {
            return GlobalEnum.CoinType.BlueGem;
        }
        _roll -= _blueLootWeight;
        if (_roll < _redLootWeight)
        {
            return GlobalEnum.CoinType.RedGem;
        }
        _roll -= _redLootWeight;
        return GlobalEnum.CoinType.BlueGem;
    }
    #endregion Loot

    public void OnHeroLeaderDie()
    {
        StageController.Instance.OnGameEnd(true);
    }

    public void OnRevive()
    {
        StageController.Instance.OnRevive();
        HeroLeaderController.Instance.OnRevive();
    }

    /// <summary>
    /// Second step of a revive, after OnRevive: game time is reset before play resumes.
    /// </summary>
    public void OnLateRevive()
    {
        HeroLeaderController.Instance.OnLateRevive();
        StageController.Instance.InitGameTime();
        SetGaming(true);
    }
}
