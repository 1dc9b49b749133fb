/*
 * Runs one monster squad. It holds the flattened waypoint path, the leader, the members under a
 * sibling "Team" object, a shared TeamState with status buffers, and loot flags. Each enable
 * clears all of this and restarts the spawner. SetWaypointList must run before SetTeamMember, and
 * the leader must be set before any member, because members are placed behind the leader or the
 * last member. The squad root is deactivated once no monster remains.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterLeaderController : MonoBehaviour
{
    GlobalEnum.MonsterWaypointListType _waypointListType;
    public GlobalEnum.MonsterWaypointListType WaypointListType
    {
        get { return _waypointListType; }
    }

    List<DataStructs.Waypoint> _waypointList = new List<DataStructs.Waypoint>();
    public List<DataStructs.Waypoint> WaypointList
    {
        get { return _waypointList; }
    }

    Transform _leader;
    Transform _teamRoot;

    DataStructs.FloorInfo _floorInfo;

    List<Transform> _monsterList = new List<Transform>();
    public List<Transform> MonsterList
    {
        get { return _monsterList; }
    }

    TeamBufferController _teamBufferController;

    bool _isBoss;

    /// <summary>
    /// Boss squads are recognised by a grandparent named "Boss". The buffer controller is created
    /// here because OnEnable, which Unity runs after Awake, resets it.
    /// </summary>
    void Awake()
    {
        gameObject.AddComponent<CritterSpawner>().enabled = false;

        AddTeamBufferController();

        _isBoss = transform.parent.parent.name == "Boss";

        _teamRoot = transform.parent.Find("Team");
    }

    void OnEnable()
    {
        ResetState();
    }

    public void AddTeamBufferController()
    {
        _teamBufferController = gameObject.AddComponent<TeamBufferController>();
        _teamBufferController.BindTeam(this);
    }
    #region Set Team

    /// <summary>
    /// Awake and a leader death both leave the spawner disabled, so the next enable turns it on; if
    /// it is still enabled, it is reset instead.
    /// </summary>
    void ResetState()
    {
        _waypointList.Clear();
        _monsterList.Clear();
        _startDie = false;
        _hasLootHero = false;
		_isLeaderDied = false;
        if (gameObject.GetComponent<CritterSpawner>().enabled)
        {
            gameObject.GetComponent<CritterSpawner>().Reset();
        }
        else
        {
            gameObject.GetComponent<CritterSpawner>().enabled = true;
        }
        TeamState = new DataStructs.TeamState();
        _teamBufferController.Reset();
    }

    /// <summary>
    /// Every waypoint has its y set to 0. Only the first carries a direction, the one toward the
    /// second; a single waypoint gets Down. At least one transform is needed. Example: (0,3,0) and
    /// (0,3,10) become (0,0,0) heading Up and (0,0,10) with None.
    /// </summary>
    public void SetWaypointList(Transform[] waypointRefs, GlobalEnum.MonsterWaypointListType waypointListType)
    {
        _waypointListType = waypointListType;

        _waypointList.Clear();
        if (waypointRefs.Length > 1)
        {
            _waypointList.Add(new DataStructs.Waypoint(
                waypointRefs[0].position - new Vector3(0, waypointRefs[0].position.y, 0),
                GetDirectionByWaypoints(waypointRefs[0].position, waypointRefs[1].position)
            ));
            for (int i = 1; i < waypointRefs.Length; i++)
            {
                _waypointList.Add(new DataStructs.Waypoint(
                    waypointRefs[i].position - new Vector3(0, waypointRefs[i].position.y, 0),
                    GlobalEnum.DirectionEnum.None
                ));
            }
        }
        else
        {
            _waypointList.Add(new DataStructs.Waypoint(
                waypointRefs[0].position - new Vector3(0, waypointRefs[0].position.y, 0),
                GlobalEnum.DirectionEnum.Down
            ));
        }
    }

    GlobalEnum.DirectionEnum GetDirectionByWaypoints(Vector3 pos1, Vector3 pos2)
    {
        if (Mathf.Abs(pos1.x - pos2.x) < 0.5f)
        {
            if (pos1.z > pos2.z)
            {
                return GlobalEnum.DirectionEnum.Down;
            }
            else
            {
                return GlobalEnum.DirectionEnum.Up;
            }
        }
        else
        {
            if (pos1.x > pos2.x)
            {
                return GlobalEnum.DirectionEnum.Left;
            }
            else
            {
                return GlobalEnum.DirectionEnum.Right;
            }
        }
    }

    /// <summary>
    /// The leader is placed at waypoint 0, heading for index 1, and this object moves to the
    /// leader's position. Members take the current _leader, so it must already be set.
    /// </summary>
    public void SetTeamMember(Transform target, bool isLeader)
    {
        target.GetComponent<MonsterController>().SetMonsterLeaderController(this);
        if (isLeader)
        {
            _leader = target;
            transform.position = target.position;
            target.GetComponent<MonsterController>().SetLeader(_leader);
            target.GetComponent<MonsterController>().SetPosition(_waypointList[0], true, true);
            target.GetComponent<MonsterController>().SetWaypointIndex(1);
        }
        else
        {
            target.GetComponent<MonsterController>().SetLeader(_leader);
            AddMonsterMember(target);
        }
    }

    public void AddWayPoint(Vector3 position, GlobalEnum.DirectionEnum direction)
    {
        _waypointList.Add(new DataStructs.Waypoint(
            position, direction
            ));
    }

    public void AddMonsterToTeam(Transform monster)
    {
        _monsterList.Add(monster);
    }

    /// <summary>
    /// The member is activated so its components run, then hidden until CheckIfShow reveals it.
    /// </summary>
    void AddMonsterMember(Transform monster)
    {
		monster.parent = _teamRoot;
        monster.gameObject.SetActive(true);
        monster.GetComponent<MonsterController>().HideCritter();

        _monsterMemberController = monster.GetComponent<MonsterController>();
        _monsterMemberController.SetPosition(
            GetNewMonsterPositionInTeam(monster), 
            true,
            false
            );
        AddMonsterToTeam(monster);
    }
    MonsterController _monsterMemberController;

    Transform _targetMonster;
    float _gap;
    int _index;
    Vector3 _lastPosition;
    DataStructs.Waypoint _lastWaypoint = new DataStructs.Waypoint();

    /// <summary>
    /// _gap is read from GlobalData on first use, while it is still 0. Each member goes one gap
    /// behind the last member, or behind the leader if there is none, along waypoint 0's direction,
    /// and starts at index 0. If that direction's vector is (1,0,0) and the gap is 2, a member
    /// behind a leader at (10,0,0) is placed at (8,0,0).
    /// </summary>
    DataStructs.Waypoint GetNewMonsterPositionInTeam(Transform monster)
    {
        if (_gap == 0)
        {
            _gap = GlobalData.Instance.critterGap;
        }
        if (_monsterList.Count > 0)
        {
            _targetMonster = _monsterList[_monsterList.Count - 1];
        }
        else
        {
            _targetMonster = _leader;
        }

        _index = 0;
        _lastPosition = _targetMonster.position;
        _lastWaypoint = _waypointList[_index];
        monster.GetComponent<MonsterController>().SetWaypointIndex(_index);
        return new DataStructs.Waypoint(
            _lastPosition - GlobalMethods.GetDirectionVector(_lastWaypoint.Direction) * _gap,
            _lastWaypoint.Direction
            );
    }
    #endregion Set Team

    bool _startDie;
	bool _isLeaderDied;
    /// <summary>
    /// Leader death kills every member and disables spawning; the wave finish is reported at most
    /// once per enable and never for boss squads. A member death kills it and everyone after it
    /// under the team root.
    /// </summary>
    public void OnTeamMemberDie(Transform target, bool isLeader, bool playSFX = true, bool doLoot = true, bool informStageController = true)
    {
        if (isLeader)
        {
            if (transform.childCount > 0)
            {
                transform.GetChild(0).GetComponent<MonsterController>().OnDie(doLoot);
            }
            if (_teamRoot.childCount > 0)
            {
                for (int i = 0; i < _teamRoot.childCount; i++)
                {
                    _teamRoot.GetChild(i).GetComponent<MonsterController>().OnDie(doLoot);
                }
            }
            gameObject.GetComponent<CritterSpawner>().enabled = false;
			if(playSFX)
			{
				GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Death, 1f);
            }

			if (!_isLeaderDied)
			{
				if (!_isBoss && informStageController)
				{
					StageController.Instance.OnWaveFinish();
				}
				_isLeaderDied = true;
			}
        }
        else
        {
            // Team root child order is follow order, so the target and each later child die, each
            // with loot allowed. With children A, B, C, D and target B, the loop kills B, C and D.
            _startDie = false;
            for (int i = 0; i < _teamRoot.childCount; i++)
            {
                if (_teamRoot.GetChild(i) == target)
                {
                    _startDie = true;
                }
                if (_startDie)
                {
                    _teamRoot.GetChild(i).GetComponent<MonsterController>().OnDie(true);
                }
            }
            if(playSFX)
            {
                GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Death, 1f);
            }
        }
    }

    /// <summary>
    /// Called as each monster returns to its pool. Only when this object and the team root both
    /// have no children is the squad's parent deactivated.
    /// </summary>
    public void CheckIfAllMemberDie()
    {
        if (transform.childCount > 0)
        {
            return;
        }
        if (transform.parent.Find("Team").childCount > 0)
        {
            return;
        }
        transform.parent.gameObject.SetActive(false);
    }

    public void SetLootHero(bool hasLoot)
    {
        _hasLootHero = hasLoot;
    }

    public void SetLootItem(bool hasLoot)
    {
        _hasLootItem = hasLoot;
    }

    bool _hasLootHero = false;
    bool _hasLootItem = false;
    /// <summary>
    /// Requests a coin roll from GameController.GetLootAt at the target and offset, with the coin
    /// destroying itself.
    /// </summary>
    public void TryLootAt(Transform target, Vector3 offset, bool isCoin)
    {
        GameController.Instance.GetLootAt(target, offset, true, true, true, false, true);
    }

    #region State

    public DataStructs.TeamState TeamState { get; private set; }
    /// <summary>
    /// Needs _leader set; pushes the shared state to the leader and to every member under the team
    /// root.
    /// </summary>
    void SyncState()
    {
        _leader.GetComponent<MonsterController>().SyncStateWithLeader(TeamState);

        for (int i = 0; i < _teamRoot.childCount; i++)
        {
            _teamRoot.GetChild(i).GetComponent<MonsterController>().SyncStateWithLeader(TeamState);
        }
    }

    /// <summary>
    /// An unchanged value returns early, so repeating an activation adds no second buffer, and a
    /// buffer is added only on activation. Paralysis and slow-down follow the same rule.
    /// </summary>
    public void SetFrozen(bool isActive, int id)
    {
        if (TeamState.IsFrozen == isActive)
        {
            return;
        }

        TeamState.SetFrozen(isActive);
        if(isActive)
        {
            _teamBufferController.AddBuffer(id, false);
        }
        SyncState();
    }

    public void SetParalysed(bool isActive, int id)
    {
        if (TeamState.IsParalysed == isActive)
        {
            return;
        }

        TeamState.SetParalysed(isActive);
        if (isActive)
        {
            _teamBufferController.AddBuffer(id, false);
        }
        SyncState();
    }

    public void SetSlowDown(bool isActive, int id)
    {
        if (TeamState.IsSlowDown == isActive)
        {
            return;
        }

        TeamState.SetSlowDown(isActive);
        if (isActive)
        {
            _teamBufferController.AddBuffer(id, false);
        }
        SyncState();
    }
    #endregion State

    /// <summary>
    /// The leader is skipped while unset.
    /// </summary>
    public void ResetSkills()
    {
        if (_leader != null)
        {
            _leader.GetComponent<MonsterController>().ForceResetSkill();
        }
        if (_teamRoot.childCount > 0)
        {
            for (int i = 0; i < _teamRoot.childCount; i++)
            {
                _teamRoot.GetChild(i).GetComponent<MonsterController>().ForceResetSkill();
            }
        }
    }
}
