/*
 * Runs one hero critter and hands nearly all team-level work to the HeroLeaderController
 * singleton: waypoints, leader position, team state, status effects and collision outcomes. Only
 * the leader reports body and obstacle collisions, while a non-leader that touches a monster goes
 * down the death path. A waiting hero dies on its own; any other hero's death is routed through
 * the leader controller. Pursuit is a two-step cycle: StartPursuit adds distance to cover, and
 * CalcPursuitDistance uses it up frame by frame until normal speed returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroController : CritterController
{
    /// <summary>
    /// Scratch reference that holds only the most recently instantiated effect.
    /// </summary>
    GameObject _go;
    RedFlashController _rfController;
    Transform _modelRoot;
    float _pursuitDistance;

    void Awake()
    {
        // The type is assigned before OnAwake runs.
        _critterType = GlobalEnum.CritterType.Hero;
        OnAwake();
    }

    #region FX
    public void AddCommonFx(GameObject[] fx)
    {
        for (int i = 0; i < fx.Length; i++)
        {
            // Each effect spawns at the hero's pose and is renamed to its prefab's name, replacing
            // the "(Clone)" suffix Unity appends.
            _go = Instantiate(fx[i], transform.position, transform.rotation) as GameObject;
            _go.name = fx[i].name;
            _go.transform.SetParent(_effectRoot);
        }

        // Called once, after every effect has been parented under _effectRoot.
        FindFx();
    }

    public void AddRedFlashController(RuntimeAnimatorController redFlashAnimator)
    {
        _rfController = GetRedFlashController();
        _rfController.AddAnimator(redFlashAnimator);
    }

    RedFlashController GetRedFlashController()
    {
        // Takes the first child as the model root and searches only its direct children; it
        // returns the first RedFlashController found, or null if there is none.
        _modelRoot = transform.GetChild(0);

        for (int i = 0; i < _modelRoot.childCount; i++)
        {
            if (_modelRoot.GetChild(i).GetComponent<RedFlashController>() != null)
            {
                return _modelRoot.GetChild(i).GetComponent<RedFlashController>();
            }
        }

        return null;
    }

    public void StartRedFlash()
    {
        // AddRedFlashController must have set _rfController first.
        _rfController.StartFlash();
    }

    #endregion

    protected override void AddTeamWaypoint(GlobalEnum.DirectionEnum direction)
    {
        // The waypoint is taken at the leader controller's position, not at this hero's.
        HeroLeaderController.Instance.AddWayPoint(HeroLeaderController.Instance.transform.position, direction);
    }

    protected override List<DataStructs.Waypoint> GetWaypointList()
    {
        return HeroLeaderController.Instance.WaypointList;
    }

    protected override Vector3 GetLeaderPosition()
    {
        return HeroLeaderController.Instance.transform.position;
    }

    protected override void OnCollideWithHero(Transform hero)
    {
        // Only the leader reports, so a crash into a teammate is handled once.
        if (_isLeader)
        {
            CheckCollisionWithTeammate(hero);
        }
    }

    protected override void OnCollideWithWaitingHero(Transform waitingHero)
    {
        CollectWaitingHero(waitingHero);
    }

    void CollectWaitingHero(Transform hero)
    {
        HeroLeaderController.Instance.AddWaitingHero(hero);
    }

    void CheckCollisionWithTeammate(Transform hero)
    {
        HeroLeaderController.Instance.OnCollideWithBody(hero);
    }

    protected override void OnCollideWithObstacle(List<Transform> obstacle)
    {
        if (!_isLeader) return;

        // Passes whether any obstacle is a gate, then clears the waiting flag.
        HeroLeaderController.Instance.OnHeroLeaderCrashObstacle(CheckIfDoor(obstacle));
        _isWaiting = false;
    }

    bool CheckIfDoor(List<Transform> obstacles)
    {
        for (int i = 0; i < obstacles.Count; i++)
        {
            // The match is by parent name; an empty list yields false.
            if (obstacles[i].parent.name == "Gates")
            {
                return true;
            }
        }
        return false;
    }

    protected override void OnCollideWithMonster(Transform monster)
    {
        if (_isLeader)
        {
            HeroLeaderController.Instance.OnHeroLeaderCrashMonster(monster);
        }
        else
        {
            // Passes _target rather than the monster that was hit.
            OnToDie(_target, _isLeader);
        }
    }

    protected override void OnToDie(Transform target, bool isLeader)
    {
        // A hero still waiting to be collected dies without involving the team.
        if (_isWaiting)
        {
            OnDie(true);
        }
        else
        {
            HeroLeaderController.Instance.OnHeroDie(target, isLeader);
        }
    }

    public override void OnDie(bool doLoot = true)
    {
        base.OnDie(doLoot);

        // Restores the Hero layer if it was changed while the hero was alive.
        if (gameObject.layer != LayerMask.NameToLayer("Hero"))
        {
            gameObject.layer = LayerMask.NameToLayer("Hero");
        }

        // Reparents the hero under the "Pool" sibling of its current parent.
        transform.parent = transform.parent.parent.Find("Pool");
    }

    protected override void ReturnCritterToPool()
    {
        base.ReturnCritterToPool();

        // A pooled hero goes back to waiting with no pursuit left and is hidden before the leader
        // controller rechecks the team size.
        _isWaiting = true;
        _pursuitDistanceToGo = 0;
        gameObject.SetActive(false);

        HeroLeaderController.Instance.CheckIfFullHero();
    }

    public void StartPursuit()
    {
        if (!_isPursuit)
        {
            _isPursuit = true;
        }

        _walkSpeed = _pursuitSpeed;
        // Calls add up, so two calls with a gap of 1 leave 2 units to catch up.
        _pursuitDistanceToGo += GlobalData.Instance.critterGap;
    }

    protected override void CalcPursuitDistance(bool isSlowDown)
    {
        // This is the extra distance this frame beyond normal walking. For example, with
        // _moveDistance 5, speed 3 and deltaTime 0.1, it is 5 − 0.3 = 4.7.
        _pursuitDistance = _moveDistance - (isSlowDown ? _normalWalkSpeed * _slowDownRatio : _normalWalkSpeed) * Time.deltaTime;

        if (_pursuitDistanceToGo < _pursuitDistance)
        {
            // If only 2 units remain, the move is capped at 2 + 0.3 = 2.3, the remainder drops to
            // 0, and pursuit ends below.
            _moveDistance = _pursuitDistanceToGo + (isSlowDown ? _normalWalkSpeed * _slowDownRatio : _normalWalkSpeed) * Time.deltaTime;
            _pursuitDistanceToGo = 0;
        }
        else
        {
            _pursuitDistanceToGo -= _pursuitDistance;
        }

        if (_pursuitDistanceToGo <= 0)
        {
            _isPursuit = false;
            _walkSpeed = _normalWalkSpeed;
        }
    }

    protected override DataStructs.TeamState GetLeaderState()
    {
        return HeroLeaderController.Instance.TeamState;
    }

    protected override void SetFreeze(bool isActive, int id)
    {
        HeroLeaderController.Instance.SetFrozen(isActive, id);
    }

    protected override void SetInvulnerable(bool isActive, int id)
    {
        HeroLeaderController.Instance.SetInvulnerable(isActive, id);
    }

    protected override void SetSlowDown(bool isActive, int id)
    {
        HeroLeaderController.Instance.SetSlowDown(isActive, id);
    }

    protected override void SetTerrainSlow(bool isActive)
    {
        HeroLeaderController.Instance.SetTerrainSlow(isActive);
    }

    #region SET PROPERTIES AND SKILLS
    public override void SetProperty(int id)
    {
        Id = id;
        _property = new CritterProperty(GlobalData.Instance.GetHeroState(id));
        // Stats come from the stored hero state, with modifiers then applied.
        _property.ApplyPropertyMod();

        SetSkill("Skill", ConfigLoader.GetHero(id).skill);

        _animType = ConfigLoader.GetHero(id).animType;
        if (_animType != string.Empty)
        {
            // A non-empty type gets an underscore prefix, so "X" becomes "_X", while an empty type
            // stays empty.
            _animType = "_" + _animType;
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
    #endregion

    public void OnTerrainDamage(GlobalEnum.SpecTerrainType type, float percentage)
    {
        // The effect name is "TerrainDmg" followed by the enum member's name.
        PlayFx(string.Format("TerrainDmg{0}", type.ToString()), true);

        DamageInPercentage(percentage, false);
    }

    #region SFXs
    public int GetSkillCastSfx()
    {
        // Uses the Id assigned in SetProperty.
        return ConfigLoader.GetHero(Id).castSfx;
    }

    public int GetSkillHitSfx()
    {
        return ConfigLoader.GetHero(Id).hitSfx;
    }
    #endregion
}
