/*
 * Keeps three stage slots, current, next and last, as child roots and fills them with blocks drawn
 * from named child pools. Advancing shifts current to last and next to current, then draws a new
 * next block and positions it after the current one. Finalizing collapses the last block and
 * returns it to its pool after one second. The static Instance must be set in Awake before other
 * code calls in.
 */
using UnityEngine;
using System.Collections;

public class StageBlockManager : MonoBehaviour
{
	public static StageBlockManager Instance
	{
		get;
		private set;
	}

	private Transform _currentBlockRoot;
	private Transform _nextBlockRoot;
	private Transform _lastBlockRoot;

	private Transform _blockPool;
	private Transform _bossBlockPool;
	private Transform _treasureBlockPool;
	private Transform _startBlockPool;

	private Transform _targetCurrent;
	private Transform _targetNext;

	private Transform _targetLast;

	private Transform _backObstacle;

	/// <summary>
	/// The treasure chance starts below zero so that treasure blocks are impossible at first. Each
	/// normal or boss pick adds 0.05, so three picks are needed before the chance exceeds zero.
	/// </summary>
	private float _treasureChance = -0.1f;

	public Transform GetLastBlockRoot()
	{
		return _lastBlockRoot;
	}

	public Transform GetCurrentStageBlock()
	{
		return _targetCurrent;
	}

	public Transform GetNextStageBlock()
	{
		return _targetNext;
	}

	void Awake()
	{
		StageBlockManager.Instance = this;

		// The Current, Next and Last children act as slot parents. Reparenting a block into a slot
		// also takes it out of its pool.
		_currentBlockRoot = transform.Find ("Current");
		_nextBlockRoot = transform.Find ("Next");
		_lastBlockRoot = transform.Find ("Last");

		_blockPool = transform.Find ("Pool");
		_bossBlockPool = transform.Find ("Boss");
		_treasureBlockPool = transform.Find ("Treasure");
		_startBlockPool = transform.Find ("Start");

		_backObstacle = transform.Find ("BackObstacle");
	}

	public int GetCurrentMonsterCount()
	{
		return _targetCurrent.GetComponent<StageBlockController> ().monsterInfo.Length;
	}

	public GlobalEnum.NextGateType GetNextGateTypeOfCurrentStage()
	{
		return _targetCurrent.GetComponent<StageBlockController> ().nextGateType;
	}

	public GlobalEnum.StageType GetCurrentStageType()
	{
		return _targetCurrent.GetComponent<StageBlockController> ().stageType;
	}

	public GlobalEnum.StageType GetNextStageType()
	{
		return _targetNext.GetComponent<StageBlockController> ().stageType;
	}

	/// <summary>
	/// 	Called when game startup
	/// </summary>
	public void PrepareFirstStage ()
	{
		// The first child of the start pool is used. Once it is moved to the current slot, it is
		// no longer counted in that pool.
		_targetCurrent = _startBlockPool.GetChild (0);
		_targetCurrent.SetParent (_currentBlockRoot);

		_targetCurrent.gameObject.SetActive (true);

		_targetCurrent.GetComponent<StageBlockController> ().SetGatesByNextGateType(GlobalEnum.NextGateType.None);
		// The start block gets no next-gate type, and its gate is opened without forcing.
		OpenCurrentGate(false);

		_targetCurrent.GetComponent<StageBlockController> ().SetTerrainState ("SetNormal");

		_targetNext = GetRandomStageFromPool ();
		_targetNext.SetParent (_nextBlockRoot);
		// The next block is placed where the current block says the following stage goes. Its
		// gates follow the current block's next-gate type.
		_targetNext.position = _targetCurrent.GetComponent<StageBlockController> ().GetPosForNextStage();

		_targetNext.gameObject.SetActive (true);

		_targetNext.GetComponent<StageBlockController> ().SetGatesByNextGateType(_targetCurrent.GetComponent<StageBlockController>().nextGateType);

		// Rise makes the next block's terrain pieces climb into place.
		_targetNext.GetComponent<StageBlockController> ().SetTerrainState ("Rise");
	}

	public void PrepareNextStage ()
	{
		// Current must move to last before next is promoted, or the old current block would no
		// longer be held anywhere.
		_targetLast = _targetCurrent;
		_targetLast.SetParent (_lastBlockRoot);

		_targetCurrent = _targetNext;
		_targetCurrent.SetParent (_currentBlockRoot);

		_targetNext = GetRandomStageFromPool ();
		_targetNext.SetParent (_nextBlockRoot);
		// The new block's position is taken from the freshly promoted current block.
		_targetNext.position = _targetCurrent.GetComponent<StageBlockController> ().GetPosForNextStage();

		_targetNext.gameObject.SetActive (true);

		_targetNext.GetComponent<StageBlockController> ().SetGatesByNextGateType(_targetCurrent.GetComponent<StageBlockController>().nextGateType);

		_targetNext.GetComponent<StageBlockController> ().SetTerrainState ("Rise");
	}

	public void FinalizeLastStage()
	{
		// With nothing in the last slot, for example right after the first stage, there is nothing
		// to collapse.
		if (_targetLast == null)
			return;
		
		_targetLast.GetComponent<StageBlockController> ().SetTerrainState ("Collapse");

		// The block is returned after one second, which leaves time for the collapse to play.
		StartCoroutine (WaitAndRemoveLast ());

		SetBackObstacle ();
	}

	private void SetBackObstacle ()
	{
		// The back obstacle is moved to the current block's gates.
		_backObstacle.position = GetCurrentGate ().position;
	}

	private Transform GetRandomStageFromPool ()
	{
		// A boss block is chosen when sub-stage plus 2 is a multiple of 10, for example at
		// sub-stages 8, 18 and 28. A boss pick still raises the treasure chance.
		if((StageController.Instance.GetSubStage()+2)%10 == 0)
		{
			_treasureChance += 0.05f;
			// The integer Random.Range excludes its upper bound, so any child index from 0 to
			// count minus 1 can be chosen.
			return _bossBlockPool.GetChild(Random.Range(0, _bossBlockPool.childCount));
		}

		// A treasure pick resets the chance to -0.1. A normal pick raises it by 0.05, so after
		// four normal picks it is 0.1.
		if(Random.value < _treasureChance)
		{
			_treasureChance = -0.1f;
			return _treasureBlockPool.GetChild(Random.Range(0, _treasureBlockPool.childCount));
		}
		else
		{
			_treasureChance += 0.05f;
			return _blockPool.GetChild(Random.Range(0, _blockPool.childCount));
		}
	}

	private IEnumerator WaitAndRemoveLast()
	{
		yield return new WaitForSeconds (1f);

		if (_targetLast != null)
		{
			// A block tagged StartStage goes back to the start pool. Any other block is returned
			// by its stage type.
			if(_targetLast.tag == "StartStage")
			{
				_targetLast.SetParent(_startBlockPool);
			}
			else
			{
				switch (_targetLast.GetComponent<StageBlockController> ().stageType)
				{
				case GlobalEnum.StageType.Normal:
					_targetLast.SetParent(_blockPool);
					break;
				case GlobalEnum.StageType.Boss:
					_targetLast.SetParent(_bossBlockPool);
					break;
				case GlobalEnum.StageType.Treasure:
					_targetLast.SetParent(_treasureBlockPool);
					break;

				}
			}

			// The slot is cleared so that a later finalize with nothing new in it returns early.
			_targetLast.gameObject.SetActive (false);
			_targetLast = null;
		}
	}

	public void SetCurrentTerrain (string state)
	{
		_targetCurrent.GetComponent<StageBlockController> ().SetTerrainState (state);
	}

	public void TryGenerateKeyOnCurrent()
	{
		_targetCurrent.GetComponent<StageBlockController> ().GenerateKey ();
	}

	public void OpenCurrentGate(bool isForced = false)
	{
		_targetCurrent.GetComponent<StageBlockController> ().OpenGate (1, isForced);
	}

	public void OpenNextGate(bool isForced = false)
	{
		_targetNext.GetComponent<StageBlockController> ().OpenGate (1, isForced);
	}

	public void TryOpenNextGateByKey()
	{
		// Only a key-type gate ends the sub-stage here. Any other gate type leaves the call with
		// no effect.
		if (_targetCurrent.GetComponent<StageBlockController> ().nextGateType == GlobalEnum.NextGateType.Key) {
			StageController.Instance.OnSubStageEnd ();
		}
	}

	public Transform GetCurrentGate()
	{
		// Gates are found by the path Entrance/Gates inside the block.
		return (_targetCurrent.Find ("Entrance/Gates"));
	}

	public Transform GetNextGate()
	{
		return (_targetNext.Find ("Entrance/Gates"));
	}

	public void ResetGates()
	{
		_targetCurrent.GetComponent<StageBlockController> ().ResetGates ();
		_targetNext.GetComponent<StageBlockController> ().ResetGates ();
	}

	public bool IsNextGateOpen()
	{
		// The next gate counts as open while its LastOpen value is above zero.
		return GetNextGate ().GetComponent<GateController> ().LastOpen > 0;
	}
}
