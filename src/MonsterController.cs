/*
 * Moves one monster along the waypoint path owned by its MonsterLeaderController. Its death,
 * pooling and status effects are forwarded to that controller, so the whole squad shares them.
 * Movement advances a distance along the current segment. On passing a waypoint, the monster snaps
 * to it, picks the next index and direction by the squad's path type, and carries the leftover
 * distance on. Stats, skills, sound ids and animation type come from the monster config for its
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterController : CritterController
{
    GameObject _go;

    MonsterLeaderController _monsterLeaderController;

    protected bool _isIndexAscending;
	
	void Awake()
	{
		_critterType = GlobalEnum.CritterType.Monster;
		OnAwake();
	}
    Vector3 pos1;
    Vector3 pos2;

    /// <summary>
    /// Bosses skip cloning the common effects but still run FindFx. Each clone keeps its prefab's
    /// name instead of Unity's "(Clone)" suffix and sits under the effect root.
    /// </summary>
    public void AddCommonFx(GameObject[] fx)
    {
        if (!_isBoss)
        {
            for (int i = 0; i < fx.Length; i++)
            {
                _go = Instantiate(fx[i], transform.position, transform.rotation) as GameObject;
                _go.name = fx[i].name;
                _go.transform.SetParent(_effectRoot);
            }
        }
        FindFx();
    }

    /// <summary>
    /// Called when a pooled monster joins a squad. It resets per-spawn state: loot not yet given,
    /// ascending path order, a 50/50 clockwise choice and a zeroed turn timer.
    /// </summary>
    public void SetMonsterLeaderController(MonsterLeaderController controller)
    {
        _monsterLeaderController = controller;
		_hasLoot = false;
        _isIndexAscending = true;
        _isClockwise = Random.value < 0.5f;
        _timeSinceLastTurn = 0;
    }

    protected override DataStructs.Waypoint NextWaypoint
    {
        get
        {
            return GetWaypointList()[_waypointIndex];
        }
    }

    /// <summary>
    /// If the step reaches past the next waypoint, the monster snaps onto it, turns and recurses
    /// with the rest, so one call can pass several waypoints. Example: a step of 3 with 1 left to
    /// the waypoint moves onto it and continues with 2 toward the following one.
    /// </summary>
    protected override void MoveAlongTheWay(float distance)
    {
        _distanceToNextWaypoint = GlobalMethods.GetDistanceByTheWayBetween(
            transform.position, NextWaypoint.Position
            );
        if (distance <= _distanceToNextWaypoint)
        {
            MoveTowards(_direction, distance);
        }
        else
        {
            distance -= _distanceToNextWaypoint;
            transform.position = NextWaypoint.Position;
            OnTurnAlongTheWay();
            CheckIfShow();
            MoveAlongTheWay(distance);
        }
    }

    /// <summary>
    /// Circulate loops from the last waypoint back to index 0. Backtrack walks back and forth,
    /// turning at either end: with three waypoints the index runs 0, 1, 2, 1, 0, 1. Each turn sets
    /// the direction from the current waypoint toward the new one before changing the index.
    /// </summary>
    void OnTurnAlongTheWay()
    {
        switch(_monsterLeaderController.WaypointListType)
        {
            case GlobalEnum.MonsterWaypointListType.Circulate:
                if (_waypointIndex >= GetWaypointList().Count - 1)
                {
                    SetDirection(GetDirectionByWaypoints(
                        GetWaypointList()[_waypointIndex],
                        GetWaypointList()[0]
                    ));
                    SetWaypointIndex(0);
                }
                else
                {
                    SetDirection(GetDirectionByWaypoints(
                        GetWaypointList()[_waypointIndex],
                        GetWaypointList()[_waypointIndex + 1]
                    ));
                    SetWaypointIndex(_waypointIndex + 1);
                }
                break;
            case GlobalEnum.MonsterWaypointListType.Backtrack:
                if (_isIndexAscending)
                {
                    if (_waypointIndex >= GetWaypointList().Count - 1)
                    {
                        SetDirection(GetDirectionByWaypoints(
                            GetWaypointList()[_waypointIndex],
                            GetWaypointList()[_waypointIndex - 1]
                        ));
                        SetWaypointIndex(_waypointIndex - 1);
                        _isIndexAscending = false;
                    }
                    else
                    {
                        SetDirection(GetDirectionByWaypoints(
                            GetWaypointList()[_waypointIndex],
                            GetWaypointList()[_waypointIndex + 1]
                        ));
                        SetWaypointIndex(_waypointIndex + 1);
                    }
                }
                else
                {
                    if (_waypointIndex <= 0)
                    {
                        SetDirection(GetDirectionByWaypoints(
                            GetWaypointList()[_waypointIndex],
                            GetWaypointList()[_waypointIndex + 1]
                        ));
                        SetWaypointIndex(_waypointIndex + 1);
                        _isIndexAscending = true;
                    }
                    else
                    {
                        SetDirection(GetDirectionByWaypoints(
                            GetWaypointList()[_waypointIndex],
                            GetWaypointList()[_waypointIndex - 1]
                        ));
                        SetWaypointIndex(_waypointIndex - 1);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// An x difference under 0.5 counts as vertical and z decides the direction; otherwise x
    /// decides. (0,0,0) to (0.3,0,5) is Up, and (4,0,0) to (1,0,2) is Left.
    /// </summary>
    GlobalEnum.DirectionEnum GetDirectionByWaypoints(DataStructs.Waypoint waypoint1, DataStructs.Waypoint waypoint2)
    {
        pos1 = waypoint1.Position;
        pos2 = waypoint2.Position;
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
    /// Acts only for a non-leader whose object is not active in the hierarchy, and only once it is
    /// past waypoint 0. It then activates every child of this transform.
    /// </summary>
    protected override void CheckIfShow()
    {
        if (_isLeader || gameObject.activeInHierarchy)
        {
            return;
        }
        if (_waypointIndex > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    protected override List<DataStructs.Waypoint> GetWaypointList()
    {
        return _monsterLeaderController.WaypointList;
    }

    protected override Vector3 GetLeaderPosition()
    {
        return _monsterLeaderController.transform.position;
    }

	protected override void OnCollideWithHero(Transform hero)
	{
	}

    void CollectWaitingHero(Transform hero)
    {
    }

    void CheckCollisionWithTeammate(Transform hero)
    {
    }

	protected override void OnCollideWithObstacle(List<Transform> obstacle)
	{
	}

    protected override void OnToDie(Transform target, bool isLeader)
    {
        _monsterLeaderController.OnTeamMemberDie(target, isLeader);
    }

    /// <summary>
    /// The kill is counted even when doLoot is false; loot needs both doLoot and visibility.
    /// </summary>
    public override void OnDie(bool doLoot = true)
    {
        base.OnDie(doLoot);
        StageController.Instance.AddMonsterKilled(1);

        if (_isVisible && doLoot)
        {
            GetLoot();
        }
    }

    /// <summary>
    /// _hasLoot is cleared in SetMonsterLeaderController, so each spawn makes at most one loot
    /// request. A boss makes a diamond of 1+3+5+3+1 = 13 requests at x and z offsets from -20 to 20
    /// in steps of 10, with |x|+|z| at most 20.
    /// </summary>
    void GetLoot()
    {
        if(!_isVisible)
        {
            return;
        }

        if(_hasLoot)
        {
            return;
        }
        _hasLoot = true;
		if(_isBoss)
		{
            for (int i = -2; i <= 2; i++)
            {
                _zFrom = -2 + Mathf.Abs(i);
                _zTo = 2 - Mathf.Abs(i);
                for (int j = _zFrom; j <= _zTo; j++)
                {
                    _monsterLeaderController.TryLootAt(_target, new Vector3(i * 10, 0, j * 10), true);
                }
            }
        }
        else
		{
			_monsterLeaderController.TryLootAt(_target, new Vector3(), true);
        }
    }

    int _zFrom;
    int _zTo;

    protected Transform _originRoot;

    /// <summary>
    /// Reparenting to the origin root comes before CheckIfAllMemberDie, so this monster no longer
    /// counts as a child of the leader object or the team root when the squad checks whether it is
    /// empty.
    /// </summary>
    protected override void ReturnCritterToPool()
    {
        base.ReturnCritterToPool();

        transform.SetParent(_originRoot);
        _monsterLeaderController.CheckIfAllMemberDie();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Freeze, paralysis and slow-down go to the leader controller, which applies them to the whole
    /// squad.
    /// </summary>
    protected override void SetFreeze(bool isActive, int id)
    {
        _monsterLeaderController.SetFrozen(isActive, id);
    }

    protected override void SetParalysed(bool isActive, int id)
    {
        _monsterLeaderController.SetParalysed(isActive, id);
    }

    protected override void SetSlowDown(bool isActive, int id)
    {
        _monsterLeaderController.SetSlowDown(isActive, id);
    }

    protected override DataStructs.TeamState GetLeaderState()
    {
        return _monsterLeaderController.TeamState;
    }

    /// <summary>
    /// Skills are set only when the property allows attacking, and the extra skill only for bosses.
    /// A non-empty anim type gets a leading underscore, so "Fly" becomes "_Fly".
    /// </summary>
    public override void SetProperty(int id, int level, Transform originRoot)
    {
        Id = id;
        _originRoot = originRoot;
        _aiType = (GlobalEnum.MonsterAIType)(ConfigLoader.GetMonster(id).aiType);
        _isBoss = (ConfigLoader.GetMonster(id).isBoss == 1);
        _property = new CritterProperty(GlobalEnum.CritterType.Monster, id, level);

        if (_property.CanAttack)
        {
            SetSkill("Skill", ConfigLoader.GetMonster(id).skill);
            if(_isBoss)
            {
                SetSkill("SkillEx", ConfigLoader.GetMonster(id).skillEx);
            }
        }
        _animType = ConfigLoader.GetMonster(id).animType;
        if (_animType != string.Empty)
        {
            _animType = "_" + _animType;
        }
    }

    public void RefreshProperty(int level)
    {
        _property = new CritterProperty(GlobalEnum.CritterType.Monster, Id, GetLevel(level));
        if (_property.CanAttack)
        {
            _skillController.RefreshSkillDamage();
        }
    }

    /// <summary>
    /// Levels 1–5 map to 1 and higher levels drop by 4, so 6 gives 2 and 10 gives 6. Only
    /// RefreshProperty uses this; SetProperty keeps its level unchanged.
    /// </summary>
    int GetLevel(int level)
    {
        if (level <= 5)
        {
            return 1;
        }
        else
        {
            return level - 4;
        }
    }

    protected override void SetSkill(string name, int id)
    {
        base.SetSkill(name, id);
    }

    public void ForceResetSkill()
    {
        ResetSkill();
    }

    /// <summary>
    /// The keys match the skill names given to SetSkill; any other name gets -1.
    /// </summary>
    public int GetSkillCastSfx(string skillType)
    {
        switch(skillType)
        {
            case "Skill":
                return ConfigLoader.GetMonster(Id).castSfx;
            case "SkillEx":
                return ConfigLoader.GetMonster(Id).exCastSfx;
            default:
                return -1;
        }
    }

    public int GetSkillHitSfx(string skillType)
    {
        switch(skillType)
        {
            case "Skill":
                return ConfigLoader.GetMonster(Id).hitSfx;
            case "SkillEx":
                return ConfigLoader.GetMonster(Id).exHitSfx;
            default:
                return -1;
        }
    }

	bool _hasLoot;
}
