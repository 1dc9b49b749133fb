/*
 * Base Unity component for heroes and monsters that moves a critter, runs its skill cooldowns,
 * resolves its collisions and applies damage, healing and death. Each LateUpdate while gaming, the
 * critter advances (a hero leader walks straight ahead, others trace waypoints toward the leader,
 * stay monsters rotate on a timer), accrues cooldown and tries a cast, then handles the collisions
 * its trigger callback gathered since the last frame. Team status arrives as a TeamState object
 * through SyncStateWithLeader and gates movement, casting and damage. Subclasses supply waypoints,
 * leader position, leader state and the collision and status handlers through virtual hooks, and
 * _critterType and _property must be set before OnAwake and Start read them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CritterController : MonoBehaviour {

	#region Protected Variables
	protected GlobalEnum.CritterType _critterType;
	public int Id {get; protected set;}
	protected bool _isBoss;
	public bool IsBoss {
		get {return _isBoss;}
	}
	protected GlobalEnum.MonsterAIType _aiType;

	protected bool _isLeader;
	protected GlobalEnum.DirectionEnum _direction;
	/// <summary>
	/// Holds the absolute difference between two direction values in OnDirectionChange.
	/// </summary>
	int _deltaDirection;
	public GlobalEnum.DirectionEnum Direction {
		get {return _direction;}
	}
	protected float _distanceToNextWaypoint;
	protected Transform _target;
	protected Transform _leader;
	protected int _waypointIndex;
	/// <summary>
	/// Past the end of the recorded list this yields the leader's current position with the current
	/// facing, so a follower that has caught up keeps chasing the leader.
	/// </summary>
	protected virtual DataStructs.Waypoint NextWaypoint {
		get {
			if (_waypointIndex >= GetWaypointList().Count)
			{
				return new DataStructs.Waypoint(GetLeaderPosition(), _direction);
			}
			else return GetWaypointList()[_waypointIndex];
		}
	}

	protected CritterProperty _property;
	protected SkillController _skillController;
	protected SkillController _skillExController;
	bool _isExSkill;
	/// <summary>
	/// Both cooldown timers grow only while the critter may attack, is not paralysed and is not
	/// casting.
	/// </summary>
	protected float _timeFromLastSkill;
	protected float _timeFromLastEx;
	/// <summary>
	/// Set by TryCastSkill and cleared by SkillHit or OnSkillFinish; while set, neither cooldown
	/// accrues.
	/// </summary>
	protected bool _isCasting;
	protected Transform _effectRoot;


	/// <summary>
	/// Starts true, so LateUpdate leaves the critter inert until SetPosition, or SetLeader on
	/// itself, clears it; DestroySelf acts only while it is still true.
	/// </summary>
	protected bool _isWaiting = true;
	protected bool _isVisible = true;
	protected bool _isPursuit;
	protected float _pursuitDistanceToGo;
	protected float _walkSpeed;
	protected float _slowDownRatio;
	protected float _normalWalkSpeed;
	protected float _pursuitSpeed;
	protected float _moveDistance;
	protected float _attackAccelRatio;
	protected bool _isDying;

	//for StayMonster
	protected string _animType;
	protected bool _isClockwise;
	protected float _timeSinceLastTurn;
	#endregion

	#region Protected Methods
	protected virtual void AddTeamWaypoint(GlobalEnum.DirectionEnum direction) {}
	protected virtual List<DataStructs.Waypoint> GetWaypointList() {return new List<DataStructs.Waypoint>();}
	protected virtual Vector3 GetLeaderPosition() {return Vector3.zero;}
	public float GetWalkSpeed() {return _walkSpeed;}
	protected virtual void CalcPursuitDistance(bool isSlowDown){}
	#endregion

	#region Awake
	/// <summary>
	/// Called by subclasses rather than by Unity, after _critterType is set, since the switch reads
	/// it. A hero must have a "Skill" child, while for a monster both skill children are optional.
	/// </summary>
	protected void OnAwake () {
		if (_target == null) {
			_target = transform;
		}
		AttachCollider();
		_effectRoot = transform.Find("Effects");
		switch(_critterType) {
			case GlobalEnum.CritterType.Hero :
				_skillController = transform.Find("Skill").GetComponent<SkillController>();
				break;
			case GlobalEnum.CritterType.Monster :
				if (transform.Find("Skill") != null) {
					_skillController = transform.Find("Skill").GetComponent<SkillController>();
				}
				if (transform.Find("SkillEx") != null) {
					_skillExController = transform.Find("SkillEx").GetComponent<SkillController>();
				}
				break;
		}
	}
	/// <summary>
	/// Needs _effectRoot from OnAwake; the three effects found here are the ones restarted by hit,
	/// heal and blast handling.
	/// </summary>
	protected void FindFx() {
		_normalHitEffect = _effectRoot.Find("HitNormal");
		_normalHealEffect = _effectRoot.Find("HealNormal");
		_blastHitEffect = _effectRoot.Find("BlastHit");
	}

	/// <summary>
	/// Turning off every effect child keeps a pooled critter from reappearing mid-effect; the first
	/// child is expected to hold the model's Animator.
	/// </summary>
	void OnEnable()
	{
		if (_effectRoot != null)
		{
			for (int i = 0; i < _effectRoot.childCount; i++)
			{
				_effectRoot.GetChild(i).gameObject.SetActive(false);
			}
		}	
		transform.GetChild(0).GetComponent<Animator>().SetTrigger("Stand" + _animType);
	}
	#endregion

	#region Start & Update & LateUpdate
	void Start () {
		// suppose original speed come from config
		_walkSpeed = GlobalData.Instance.walkSpeed * (_critterType == GlobalEnum.CritterType.Monster ? GlobalData.Instance.monsterWalkSpeedMod : 1);
		_slowDownRatio = GlobalData.Instance.slowDownRatio;
		_normalWalkSpeed = GlobalData.Instance.walkSpeed;
		_pursuitSpeed = GlobalData.Instance.pursuitSpeed;
		_attackAccelRatio = GlobalData.Instance.attackAccelRatio;
		if (_property.CanAttack) {
			if (_skillController == null) {
				_skillController = transform.Find("Skill").GetComponent<SkillController>();
				_skillController.AttachSkillCastDelegate(OnSkillCast);
			}
			if (_skillExController == null && transform.Find("SkillEx") != null) {
				_skillExController = transform.Find("SkillEx").GetComponent<SkillController>();
				_skillExController.AttachSkillCastDelegate(OnExSkillCast);
			}
			// The model's SkillAnim calls OnSkill at the attack moment of the animation, which
			// plays the attack effect.
			transform.GetChild(0).GetComponent<SkillAnim>().AttachSkillAnimDelegate(OnSkill);
			_skillEffect = transform.Find("Effects/Attack");
			_skillExEffect = transform.Find("Effects/AttackEx");
		}

	}

	void LateUpdate() {	
		// The guards run in order, so a frozen team neither moves, casts nor resolves collisions.
		if (!GameController.Instance.IsGaming) {
			return;
		}
		if (_isDying) {
			return;
		}
		if (_teamState.IsFrozen) {
			return;
		}
		if (_isWaiting) {
			return;
		}
		if (_critterType == GlobalEnum.CritterType.Monster && _aiType == GlobalEnum.MonsterAIType.Stay) {
			_timeSinceLastTurn += Time.deltaTime;
			if (_timeSinceLastTurn >= GlobalData.Instance.stayMonsterTurnInterval) {
				// Subtracting the interval instead of zeroing keeps the overshoot: interval 2 and
				// 2.1 accumulated leaves 0.1, so turns stay on schedule.
				_timeSinceLastTurn -= GlobalData.Instance.stayMonsterTurnInterval;
				StayMonsterTurn(_isClockwise);
			}
		}
		else {
			// Example: speed 3, slow ratio 0.5 and a 0.02 s frame give 0.03 units this frame.
			_moveDistance = Time.deltaTime * (_teamState.IsSlowDown ? _walkSpeed * _slowDownRatio : _walkSpeed);
			if (_critterType == GlobalEnum.CritterType.Hero && _isPursuit) {
				CalcPursuitDistance(_teamState.IsSlowDown);
			}
			if (_critterType == GlobalEnum.CritterType.Hero && _isLeader) {
				// walk in idle
				MoveTowards(_direction, _moveDistance);
			}
			else {
				// walk with leader
				MoveAlongTheWay(_moveDistance);
			}
		}
		// cast skill
		if (_property.CanAttack && !_teamState.IsParalysed && !_isCasting) {
			// An accel ratio of 2 fills both cooldowns twice as fast; the EX timer is only
			// consumed in TryCastSkill.
			_timeFromLastSkill += _teamState.IsAttackAccel ? Time.deltaTime * _attackAccelRatio : Time.deltaTime;
			_timeFromLastEx += _teamState.IsAttackAccel ? Time.deltaTime * _attackAccelRatio : Time.deltaTime;
			if (_timeFromLastSkill >= _property.AttackInterval) {
				TryCastSkill();
			}
		}
		// Runs for every critter, but only leaders gather collisions, so for followers the lists
		// stay empty.
		ApplyCollision();
	}
	#endregion
	#region Com I/O
	public int GetAttackPower() {
		return _property.AttackPower;
	}

	public float GetHpInProportion() {
		return _property.GetHpInProportion();
	}

	public int GetWaypointIndex() {
		return _waypointIndex;
	}
	public void ResetWaypointIndex() {
		_waypointIndex = 0;
	}
	/// <summary>
	/// A leader starts moving at once and targets its parent, so MoveTowards shifts the whole team
	/// root; a follower targets itself and walks waypoints. The state is read from GetLeaderState
	/// in either case.
	/// </summary>
	public void SetLeader(Transform leader) {
		if (leader == transform) {
			_isLeader = true;
			_isWaiting = false;
			_target = transform.parent;
		}
		else {
			_leader = leader;
			_target = transform;			
		}
		// sync state with leader
		SyncStateWithLeader(GetLeaderState());
	}

	/// <summary>
	/// SetDirection here also records a team waypoint when the critter is a hero leader.
	/// </summary>
	public void SetPosition(DataStructs.Waypoint waypoint, bool startWalk = true, bool playEffect = false) {
		transform.position = waypoint.Position;
		_direction = waypoint.Direction;
		SetDirection(_direction);
		_isWaiting = false;
		if (startWalk) {
			StartWalk();
		}
		if (playEffect) {
			OnSpawn();
		}
	}

	/// <summary>
	/// Reuses the "Die" effect as a spawn flash; switching it off first restarts it if it is
	/// already playing.
	/// </summary>
	void OnSpawn()
	{
		_targetSpawnEffect = _effectRoot.Find("Die");
		if (_targetSpawnEffect.gameObject.activeInHierarchy) {
			_targetSpawnEffect.gameObject.SetActive(false);
		}
		_targetSpawnEffect.gameObject.SetActive(true);			
	}

	public void SetPosition(Vector3 position, GlobalEnum.DirectionEnum direction, bool startWalk = true) {
		transform.position = position;
		_direction = direction;
		SetDirection(_direction);
		_isWaiting = false;
		if (startWalk) {
			StartWalk();
		}
	}

	public void StartWalk() {
		transform.GetChild(0).GetComponent<Animator>().SetTrigger("Walk");
	}

	public void SetWaypointIndex(int index) {
		_waypointIndex = index;
	}

	protected virtual void CheckIfShow() {
		
	}

	protected virtual void OnToDie(Transform target, bool isLeader){}
	public void KillSelf() {
		OnToDie(transform, _isLeader);
	}

	/// <summary>
	/// Hides every child except the effect root, restarts "Die" and stops all other effects. A
	/// coroutine cannot start on an inactive object, so that case goes straight back to the pool.
	/// </summary>
	public virtual void OnDie(bool doLoot = true)
	{
		_isDying = true;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i) != _effectRoot)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < _effectRoot.childCount; i++)
		{
			if (_effectRoot.GetChild(i).name == "Die")
			{
				if (_effectRoot.GetChild(i).gameObject.activeInHierarchy) {
					_effectRoot.GetChild(i).gameObject.SetActive(false);
				}
				_effectRoot.GetChild(i).gameObject.SetActive(true);
			}
			else if (_effectRoot.GetChild(i).gameObject.activeInHierarchy)
			{
				_effectRoot.GetChild(i).gameObject.SetActive(false);					
			}

			
		}
		RemoveHpBar();
		if (gameObject.activeInHierarchy) {
			StartCoroutine(WaitAndReset());
		}
		else {
			ReturnCritterToPool();
		}
	}

	public void RemoveHpBar() {
		GameUIController.Instance.RemoveHpBar(gameObject);
	}

	/// <summary>
	/// The half-second pause gives the "Die" effect time to play before the children come back.
	/// </summary>
	protected IEnumerator WaitAndReset() {
		yield return new WaitForSeconds(.5f);
		ReturnCritterToPool();
	}

	/// <summary>
	/// Undoes OnDie by reactivating all children, then resets both skills and HP; overrides extend
	/// this.
	/// </summary>
	protected virtual void ReturnCritterToPool() {
		_isDying = false;
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
		GameUIController.Instance.RemoveFromDyingList(gameObject);
		ResetSkill();
		_property.ResetHp();
	}

	protected void ResetSkill() {
		if (_skillController != null) {
			_skillController.ResetSkill();
		}
		if (_skillExController != null) {
			_skillExController.ResetSkill();
		}
	}

	/// <summary>
	/// Only children are disabled, so the component keeps running; CritterSpawner treats an
	/// inactive first child as hidden.
	/// </summary>
	public void HideCritter() {
		_isVisible = false;
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Restarts the stand and walk animations and the spawn flash, since the model was disabled.
	/// </summary>
	public void ShowCritter() {
		_isVisible = true;
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(true);
		}
		transform.GetChild(0).GetComponent<Animator>().SetTrigger("Stand" + _animType);
		transform.GetChild(0).GetComponent<Animator>().SetTrigger("Walk");
		OnSpawn();
	}
	#endregion

	#region State
	/// <summary>
	/// Base returns null; subclasses provide the team's shared state.
	/// </summary>
	protected virtual DataStructs.TeamState GetLeaderState() {

		return null;
	}
	/// <summary>
	/// A default state lets LateUpdate and Damage read flags before the first sync. Team members
	/// given the same object see the same flags.
	/// </summary>
	DataStructs.TeamState _teamState = new DataStructs.TeamState();
	public void SyncStateWithLeader(DataStructs.TeamState state) {
		_teamState = state;
		if (!_isDying) {
			PlayEffectsByState();
		}
	}

	/// <summary>
	/// Only visible monsters show Frozen and Paralysed effects; comparing first avoids restarting
	/// an effect already in the right state.
	/// </summary>
	void PlayEffectsByState() {
		if (_critterType == GlobalEnum.CritterType.Monster) {
			if (!_isVisible) {
				return;
			}
			if (_effectRoot.Find("Frozen").gameObject.activeInHierarchy != _teamState.IsFrozen) {
				_effectRoot.Find("Frozen").gameObject.SetActive(_teamState.IsFrozen);
			}
			if (_effectRoot.Find("Paralysed").gameObject.activeInHierarchy != _teamState.IsParalysed) {
				_effectRoot.Find("Paralysed").gameObject.SetActive(_teamState.IsParalysed);
			}
		}
		else if (_critterType == GlobalEnum.CritterType.Hero) {

		}
	}
	/// <summary>
	/// Activating an already active effect restarts it; deactivating just switches it off.
	/// </summary>
	protected void PlayFx(string name, bool isActive) {
		if (isActive && _effectRoot.Find(name).gameObject.activeInHierarchy) {
			_effectRoot.Find(name).gameObject.SetActive(false);
		}
		_effectRoot.Find(name).gameObject.SetActive(isActive);
	}
	#endregion

	#region Waypoint
	/// <summary>
	/// The argument is dereferenced, so it must not be null despite its default; subtracting the
	/// terrain's height puts the target at y = 0 under the terrain.
	/// </summary>
	public void	StartWaiting(Transform targetTerrain = null) {
		_targetTerrain = targetTerrain;
		_target.position = _targetTerrain.position - new Vector3(0,_targetTerrain.position.y, 0);
		_timeLeft = GlobalData.Instance.CollectableWait;
	}
	Transform _targetSpawnEffect;
	float _timeLeft = 0;
	Transform _targetTerrain;
	/// <summary>
	/// A waiting critter is removed when its terrain is gone or inactive, or its stage block sits
	/// under the last block root.
	/// </summary>
	public void CheckIfDestroy() {
		if (_targetTerrain == null) {
			DestroySelf();
			return;
		}
		if (!_targetTerrain.gameObject.activeInHierarchy) {
			DestroySelf();
		}
		else if (_targetTerrain.GetComponent<TerrainBlockController>().stageBlockController.transform.parent == StageBlockManager.Instance.GetLastBlockRoot()) {
			DestroySelf();
		}
	}
	/// <summary>
	/// Only a critter still waiting is removed, closing its label before KillSelf.
	/// </summary>
	void DestroySelf() {
		if (_isWaiting) {
			GameUIController.Instance.CloseHeroLabelOver(transform);
			KillSelf();
		}
	}

	/// <summary>
	/// Direction values are 90° apart, so a difference of 0 is the same way and 2 is the opposite
	/// way; both are ignored, leaving only quarter turns.
	/// </summary>
	public void OnDirectionChange(GlobalEnum.DirectionEnum direction) {
		_deltaDirection = Mathf.Abs(direction - _direction);
		if (_deltaDirection == 0 || _deltaDirection == 2) {
			return;
		}
		else {
			SetDirection(direction);
		}
	}

	/// <summary>
	/// Rotates the model only, without turning the skill searchers or recording a waypoint.
	/// </summary>
	public void SetLeaderDirection(GlobalEnum.DirectionEnum direction) {
		_direction = direction;
		transform.GetChild(0).localEulerAngles = new Vector3(0, ((int)direction) * 90, 0);
	}

	/// <summary>
	/// Yaw is the direction value times 90°. The skill searchers turn with the model, and a hero
	/// leader records a team waypoint so followers turn at the same spot.
	/// </summary>
	public void SetDirection(GlobalEnum.DirectionEnum direction) {
		_direction = direction;
		transform.GetChild(0).localEulerAngles = new Vector3(0, ((int)direction) * 90, 0);
		if (_skillController != null) {
			_skillController.SetSearcherDirection(new Vector3(0, ((int)direction) * 90, 0));
		}
		if (_skillExController != null) {
			_skillExController.SetSearcherDirection(new Vector3(0, ((int)direction) * 90, 0));
		}
		if (_critterType == GlobalEnum.CritterType.Hero && _isLeader) {
			AddTeamWaypoint(direction);
		}
	}
	/// <summary>
	/// Moves _target, which is the team root for a hero leader and the critter itself otherwise.
	/// </summary>
	protected void MoveTowards(GlobalEnum.DirectionEnum direction, float distance) {
		_target.position = _target.position + distance * GlobalMethods.GetDirectionVector(direction);
	}
	/// <summary>
	/// Distance left over after reaching a waypoint carries past it. Example: move 0.5 with 0.2
	/// left to the waypoint snaps there, turns, then recurses with 0.3. Past the recorded
	/// waypoints the target is the leader's position, where the move ends.
	/// </summary>
	protected virtual void MoveAlongTheWay(float distance) {
		if (_waypointIndex >= GetWaypointList().Count) {
			_distanceToNextWaypoint = GlobalMethods.GetDistanceByTheWayBetween(transform.position, GetLeaderPosition());
		}
		else {
			_distanceToNextWaypoint = GlobalMethods.GetDistanceByTheWayBetween(transform.position, NextWaypoint.Position);
		}
		if (distance <= _distanceToNextWaypoint) {
			MoveTowards(_direction, distance);
		}
		else {
			distance -= _distanceToNextWaypoint;
			transform.position = NextWaypoint.Position;
			SetDirection(NextWaypoint.Direction);
			// At the leader's position there is no later waypoint, so the index stops advancing
			// here.
			if (_waypointIndex >= GetWaypointList().Count) {
				return;
			}
			SetWaypointIndex(_waypointIndex + 1);
			// Called once for each waypoint passed, before the leftover distance carries on.
			CheckIfShow();
			MoveAlongTheWay(distance);
		}
	}

	/// <summary>
	/// Steps the direction value by one and wraps: clockwise from 3 gives Up, counterclockwise
	/// below 0 gives Left.
	/// </summary>
	void StayMonsterTurn(bool isClockwise) {
		if (isClockwise) {
			_targetDirection = (GlobalEnum.DirectionEnum)((int)_direction + 1);
			if ((int)_targetDirection > 3) {
				_targetDirection = GlobalEnum.DirectionEnum.Up;
			}
		}
		else {
			_targetDirection = (GlobalEnum.DirectionEnum)((int)_direction - 1);
			if (_targetDirection < 0) {
				_targetDirection = GlobalEnum.DirectionEnum.Left;
			}			
		}
		SetDirection(_targetDirection);
	}
	GlobalEnum.DirectionEnum _targetDirection;
	protected virtual void GetNewWaypoint() {}
	#endregion
	#region Collision
	/// <summary>
	/// Filled by the trigger callback between frames and emptied in ApplyCollision.
	/// </summary>
	List<Transform> _collideListHero = new List<Transform>();
	List<Transform> _collideListMonster = new List<Transform>();
	List<Transform> _collideListObstacle = new List<Transform>();
	List<Transform> _collideListWaitingHero = new List<Transform>();
	void AttachCollider() {
		transform.Find("Collider").GetComponent<CritterCollider>().AttachColliderTriggerDelegate(OnColliderTriggerEnter);
	}
	/// <summary>
	/// Only leaders gather collisions; followers are ignored. The layer of the collider's parent
	/// decides the bucket, and layer 27 and the wall layer both count as obstacles.
	/// </summary>
	void OnColliderTriggerEnter(Collider other) {
		if (!_isLeader) {
			return;
		}
		switch (other.transform.parent.gameObject.layer) {
			case Global.LAYER_HERO :
				_collideListHero.Add(other.transform.parent);
				break;
			case Global.LAYER_CRITTER :
				_collideListMonster.Add(other.transform.parent);
				break;
			case 27 :
			case (int)GlobalEnum.TerrainLayer.Wall :
				_collideListObstacle.Add(other.transform.parent);
				break;
			case 28 :
				_collideListWaitingHero.Add(other.transform.parent);
				break;
		}
	}
	/// <summary>
	/// Obstacles win and end processing, then monsters end it too; lists that are skipped keep
	/// their entries for a later frame.
	/// </summary>
	void ApplyCollision() {

		if (_collideListObstacle.Count > 0) {
			OnCollideWithObstacle(_collideListObstacle);
			_collideListObstacle.Clear();
			return;
		}

		if (_collideListMonster.Count > 0) {
			for (int i = 0; i < _collideListMonster.Count; i++) {
				OnCollideWithMonster(_collideListMonster[i]);
			}
			_collideListMonster.Clear();
			return; // if hit a monster, ignore following code (hero & waitingHero)
		}

		if (_collideListHero.Count > 0) {
			for (int i = 0; i < _collideListHero.Count; i++) {
				OnCollideWithHero(_collideListHero[i]);
			}
			_collideListHero.Clear();
		}

		if (_collideListWaitingHero.Count > 0) {
			for (int i = 0; i < _collideListWaitingHero.Count; i++) {
				OnCollideWithWaitingHero(_collideListWaitingHero[i]);
			}
			_collideListWaitingHero.Clear();
		}

	}
	protected virtual void OnCollideWithHero(Transform hero) {}
	protected virtual void OnCollideWithMonster(Transform monster) {}
	protected virtual void OnCollideWithObstacle(List<Transform> obstacle) {}
	protected virtual void OnCollideWithWaitingHero(Transform waitingHero) {}
	#endregion

	#region Skills
	/// <summary>
	/// Only critters that can attack get skills; the name picks the normal or EX slot, and each
	/// slot gets its cast delegate and skill id.
	/// </summary>
	protected virtual void SetSkill(string name, int id) {
		if (_property.CanAttack) {
			if (name == "Skill") {
				_skillController = transform.Find(name).GetComponent<SkillController>();
				_skillEffect = transform.Find("Effects/Attack");
				_skillController.AttachSkillCastDelegate(OnSkillCast);
				_skillController.SetSkill(id);
			}
			else if (name == "SkillEx") {
				_skillExController = transform.Find(name).GetComponent<SkillController>();
				_skillExEffect = transform.Find("Effects/AttackEx");
				_skillExController.AttachSkillCastDelegate(OnExSkillCast);
				_skillExController.SetSkill(id);
			}
		}
	}

	/// <summary>
	/// A boss monster uses EX when its EX cooldown is ready, otherwise the normal skill: attack
	/// interval 1 and EX interval 5 make roughly every fifth cast EX. _isExSkill tells OnSkill
	/// which effect to play.
	/// </summary>
	void TryCastSkill() {
		_isCasting = true;
		_timeFromLastSkill = 0;
		if (_critterType == GlobalEnum.CritterType.Monster && _isBoss && _timeFromLastEx >= _property.SkillExInterval) {
			_skillExController.TryCastSkill();
			_isExSkill = true;
			_timeFromLastEx = 0;
		}
		else {
			_skillController.TryCastSkill();
			_isExSkill = false;
		}
	}

	public void SkillHit() {
		_isCasting = false;
	}
	/// <summary>
	/// The Animator is cached on first use. A boss is reset to its configured stand pose and walk
	/// before the attack trigger fires.
	/// </summary>
	void OnSkillCast(List<GameObject> targetList) {
		if (_targetAnimator == null) {
			_targetAnimator = transform.GetChild(0).GetComponent<Animator>();
		}
		if (_critterType == GlobalEnum.CritterType.Monster && _isBoss) {
			_targetAnimator.SetTrigger(string.Format("Stand_{0}", ConfigLoader.GetMonster(Id).animType));
			_targetAnimator.SetTrigger("Walk");
		}
		_targetAnimator.SetTrigger("Attack");
	}

	void OnExSkillCast(List<GameObject> targetList) {
		if (_targetAnimator == null) {
			_targetAnimator = transform.GetChild(0).GetComponent<Animator>();
		}
		if (_critterType == GlobalEnum.CritterType.Monster && _isBoss) {
			_targetAnimator.SetTrigger(string.Format("Stand_{0}", ConfigLoader.GetMonster(Id).exAnim));
			_targetAnimator.SetTrigger("Walk");
		}
		_targetAnimator.SetTrigger("Attack");
	}

	/// <summary>
	/// Turns the chosen attack effect to the current facing and restarts it; a missing effect is
	/// skipped.
	/// </summary>
	void OnSkill() {
		_targetEffect = _isExSkill ? _skillExEffect : _skillEffect;
		if (_targetEffect == null) {
			return;
		}
		_targetEffect.localEulerAngles = new Vector3(0, ((int)_direction) * 90, 0);
		if (_targetEffect.gameObject.activeInHierarchy) {
			_targetEffect.gameObject.SetActive(false);
		}
		_targetEffect.gameObject.SetActive(true);
	}

	public void OnSkillFinish() {
		_isCasting = false;
	}

	Animator _targetAnimator;
	Transform _skillEffect;
	Transform _skillExEffect;
	Transform _targetEffect;
	#endregion
	#region Damage & Heal
	/// <summary>
	/// Checked in order: a team that is invulnerable, a shielded leader, and heroes made
	/// invulnerable by config each block all damage.
	/// </summary>
	public void Damage(int damage, bool showNormalHitEffect = false) {
		if (_teamState.IsInvulnerable) {
			return;
		}
		if (_isLeader && _teamState.IsShielded) {
			return;
		}
		if (_critterType == GlobalEnum.CritterType.Hero && GlobalData.Instance.invulnerableHeroes) {
			return;
		}
		if (GameController.Instance.IsDoingTutorialOnStart) { // just one hit to die
			_property.ModifyCurrentHpInPercentage(-1);
		}
		else {
			_property.ModifyCurrentHp(-damage);
		}
		if (showNormalHitEffect) {
			ShowNormalHitEffect();
		}
		CheckIfAlive();
	}
	public void DamageInPercentage(float percent, bool showNormalHitEffect = false) {
		if (_teamState.IsInvulnerable) {
			return;
		}
		if (_isLeader && _teamState.IsShielded) {
			return;
		}
		if (_critterType == GlobalEnum.CritterType.Hero && GlobalData.Instance.invulnerableHeroes) {
			return;
		}
		_property.ModifyCurrentHpInPercentage(-percent);
		if (showNormalHitEffect) {
			ShowNormalHitEffect();
		}
		CheckIfAlive();
	}

	Transform _normalHitEffect;
	void ShowNormalHitEffect() {
		if (_normalHitEffect.gameObject.activeInHierarchy) {
			_normalHitEffect.gameObject.SetActive(false);
		}
		_normalHitEffect.gameObject.SetActive(true);
	}
	/// <summary>
	/// HP at or below zero routes death through OnToDie; otherwise the HP bar is shown.
	/// </summary>
	void CheckIfAlive() {
		if (_property.CurrentHp <= 0) {
			OnToDie(transform, _isLeader);
		}
		else {
			ShowHpBar();
		}
	}

	/// <summary>
	/// Healing has no guards; ShowHpBar itself skips dying, hidden, inactive or waiting critters.
	/// </summary>
	public void Heal(int heal, bool showNormalHealEffect = false) {
		_property.ModifyCurrentHp(heal);
		if (showNormalHealEffect) {
			ShowNormalHealEffect();
		}
		ShowHpBar();
	}
	public void HealInPercentage(float percent, bool showNormalHealEffect = false) {
		_property.ModifyCurrentHpInPercentage(percent);
		if (showNormalHealEffect) {
			ShowNormalHealEffect();
		}
		ShowHpBar();
	}

	Transform _normalHealEffect;
	void ShowNormalHealEffect() {
		if (_normalHealEffect.gameObject.activeInHierarchy) {
			_normalHealEffect.gameObject.SetActive(false);
		}
		_normalHealEffect.gameObject.SetActive(true);
	}

	void ShowHpBar() {
		if (_isDying || !_isVisible || !gameObject.activeInHierarchy || _isWaiting) {
			return;
		}
		GameUIController.Instance.ShowHpBarOver(gameObject);
	}
	#endregion
	#region Critter Effects

	Transform _blastHitEffect;
	/// <summary>
	/// The blast effect plays even when the guards in DamageInPercentage block the damage.
	/// </summary>
	public void OnBlastHit(float damagePercent) {
		DamageInPercentage(damagePercent);
		PlayBlastHitEffect();
	}
	void PlayBlastHitEffect() {
		if (_blastHitEffect.gameObject.activeInHierarchy) {
			_blastHitEffect.gameObject.SetActive(false);
		}
		_blastHitEffect.gameObject.SetActive(true);
	}

	/// <summary>
	/// The status entry points forward to protected hooks that are empty here.
	/// </summary>
	public void OnFreeze(bool isActive, int id) {
		SetFreeze(isActive, id);
	}
	protected virtual void SetFreeze(bool isActive, int id) {}


	public void OnFlash(bool isActive, int id) {
		SetParalysed(isActive, id);
	}
	protected virtual void SetParalysed(bool isActive, int id) {}

	public void OnInvulnerable(bool isActive, int id) {
		SetInvulnerable(isActive, id);
	}
	protected virtual void SetInvulnerable(bool isActive, int id) {}

	public void OnSlowDown(bool isActive, int id) {
		SetSlowDown(isActive, id);
	}
	protected virtual void SetSlowDown(bool isActive, int id) {}

	public void OnTerrainSlow(bool isActive) {
		SetTerrainSlow(isActive);
	}
	protected virtual void SetTerrainSlow(bool isActive){}
	#endregion
	public virtual void SetProperty(int id) {}
	public virtual void SetProperty(int id, int level, Transform originRoot) {}
}
