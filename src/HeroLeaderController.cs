/*
 * Runs a follow-the-leader team. The leader is parented under this object, and followers sit under
 * a sibling "Team" transform in order from front to tail; sibling "Pool" and "Wait" transforms
 * hold heroes not yet in the team. Waypoints record the leader's turns. A joining hero is placed
 * by walking back along those waypoints from the current tail by one gap. Death, falling and
 * revival all run through here. Team-wide effects are stored in TeamState, pushed to every hero by
 * SyncState, and registered as buffers with the TeamBufferController. Awake looks up the sibling
 * roots before SetLeader is called, Start creates TeamState and registers StartGame, and
 * AddTeamBufferController must run before any effect is switched on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataStructs;

/// <summary>
/// Singleton component; the Team, Pool and Wait roots must be siblings of this object under one
/// parent, and Magnet, Effects, Arrow and LeaderSkillRoot must be its own children.
/// </summary>
public class HeroLeaderController : MonoBehaviour {

				/// <summary>
				/// Assigned in Awake, so the most recently awakened instance is the one returned by
				/// Instance.
				/// </summary>
				private static				HeroLeaderController 	_instance;

				/// <summary>
				/// The leading hero; SetLeader parents it under this transform and snaps it to this
				/// position.
				/// </summary>
				private						Transform				_leader;
				/// <summary>
				/// Children of these roots are moved between them, so a hero's parent tells which
				/// group it currently belongs to.
				/// </summary>
				private						Transform				_heroPool;
				private						Transform				_waitPool;
				private						Transform				_teamRoot;
				private						Transform				_leaderEffectRoot;
				private						Transform				_magnetRoot;

				private						TeamBufferController	_teamBufferController;
				
				/// <summary>
				/// Turn points in the order they were added; index 0 is the starting point, and
				/// GetNewHeroPositionInTeam walks from the end back toward index 0.
				/// </summary>
				private						List<Waypoint>			_waypointList					= new List<Waypoint>();
				/// <summary>
				/// Dictionary.Add throws on a repeated id, so each id can be registered only once.
				/// </summary>
				private						Dictionary<int, Transform> _heroPoolList				= new Dictionary<int, Transform>();

				private						LeaderSkillController	_leaderSkillController;

				/// <summary>
				/// Stays at -1 until SetLeader loads the start hero count from GlobalData; any
				/// value at or below zero is reloaded.
				/// </summary>
				private						int						_availableHero					= -1;

				/// <summary>
				/// Read by LateUpdate to slide the leader from _startPos to _endPos.
				/// </summary>
				private						bool					_isLeaderFalling				= false;
				private						float					_timeSinceFall					= 0f;
				private						Vector3					_startPos;
				private						Vector3					_endPos;

				/// <summary>
				/// Read by LateUpdate to drop the whole team to _heightForAll.
				/// </summary>
				private						bool					_isAllFalling					= false;
				private						float					_timeSinceAllFall				= 0f;
				private						float					_heightForAll					= 0f;

				private						int[]					_endlessHeroes					= null;

				/// <summary>
				/// Scratch state for GetNewHeroPositionInTeam, overwritten on each call.
				/// </summary>
				private						HeroController			_waitingHeroController			= null;
				private						Transform				_targetHero						= null;
				private						float					_gap							= 0f;
				private						int						_index							= 0;
				private						Vector3					_lastPosition;
				private						Waypoint				_lastWaypoint					= new Waypoint();
				private						float					_distanceFromLastWaypoint		= 0f;

				/// <summary>
				/// Reused buffer: heroes are collected first and OnDie is called afterwards, so the
				/// pass over _teamRoot's children is finished before any hero reacts.
				/// </summary>
				private						List<Transform>			_toDieList						= new List<Transform>();
				private						bool					_startDie						= false;
				private						bool					_includeLeaderWhenAllFall		= false;
				private						Transform				_toDieHero						= null;

				/// <summary>
				/// GetHeroList returns this same list on every call, so a caller keeping it sees it
				/// refilled by the next call.
				/// </summary>
				private						List<GameObject>		_resultList						= new List<GameObject>();

				private						int						_heroReadyInPool				= 0;

				/// <summary>
				/// True for one second after a shield absorbs a monster hit; further monster
				/// crashes are ignored while it is set.
				/// </summary>
				private						bool					_isProtected					= false;

				private						float					_potionRegenPercent;

				/// <summary>
				/// Set by SetStartList; OnLateRevive re-adds its entries from index 1 onward.
				/// </summary>
				private						List<Transform>			_startList						= new List<Transform>();

				private						GameObject				_go								= null;

				/// <summary>
				/// Stored by OnRevive and read by OnLateRevive, so OnRevive must run first.
				/// </summary>
				private						Transform				_lastGate						= null;

				private						float					_angle;

				public						static		HeroLeaderController	Instance {
								get {
												return _instance;
								}
				}

				public						List<Waypoint>			WaypointList {
								get {
												return _waypointList;
								}
				}

				public						Transform				GetLeader() {
												return _leader;
								}

				public						void					AddHeroToPoolList(int id, Transform hero) {
												_heroPoolList.Add(id, hero);
								}

				public						Transform				GetWaitPool() {
												return _waitPool;
								}

				void						Awake() {
												_instance = this;

												// Transform.Find returns null for a missing child,
												// and the later uses of these roots would then
												// throw.
												_heroPool = transform.parent.Find("Pool");
												_waitPool = transform.parent.Find("Wait");

												_teamRoot = transform.parent.Find("Team");
												_magnetRoot = transform.Find("Magnet");

												_magnetRoot.gameObject.layer = LayerMask.NameToLayer("Magnet");
												_magnetRoot.gameObject.SetActive(true);

												_leaderEffectRoot = transform.Find("Effects");
												// Every effect under Effects starts hidden;
												// SetShield later shows the one named "Shield".
												for (int i=0; i<_leaderEffectRoot.childCount; i++) {
																if (_leaderEffectRoot.GetChild(i).gameObject.activeInHierarchy) {
																				_leaderEffectRoot.GetChild(i).gameObject.SetActive(false);
																}
												}

												IsTeamDying = false;
								}

								/// <summary>
								/// TeamState is created here, so calling any Set* effect method
								/// before Start would dereference null.
								/// </summary>
								void						Start() {
												GameController.Instance.AttachGameStartDelegate(this.StartGame);

												TeamState = new TeamState();

												// OnHeroLeaderDie turns this spawner off and
												// OnLateRevive turns it back on through
												// GetComponent.
												this.gameObject.AddComponent<CritterSpawner>();
								}

								/// <summary>
								/// Runs after Update, so these fall positions override any movement
								/// made during the frame.
								/// </summary>
								void						LateUpdate() {
												if (_isLeaderFalling) {
																_timeSinceFall += Time.deltaTime;
																// Lerp clamps its t to 1, and t is twice the elapsed
																// time, so the slide finishes after 0.5 s; that
																// matches the 0.5 s wait in WaitAndEndLeaderFall.
																_leader.transform.position = Vector3.Lerp(_startPos, _endPos, _timeSinceFall * 2f);
												}

												if (_isAllFalling) {
																_timeSinceAllFall += Time.deltaTime;

																// The height is absolute, not an offset: after 0.25
																// s, t is 0.5 and every affected hero is set to y =
																// -25, whatever its starting height.
																_heightForAll = Mathf.Lerp(0f, -50f, _timeSinceAllFall * 2f);

																if (_includeLeaderWhenAllFall) {
																				_leader.transform.position = new Vector3(_leader.transform.position.x, _heightForAll, _leader.transform.position.z);
																}

																if (_teamRoot.childCount > 0) {
																				for (int i=0; i<_teamRoot.childCount; i++) {
																								_teamRoot.GetChild(i).position = new Vector3(_teamRoot.GetChild(i).position.x, _heightForAll, _teamRoot.GetChild(i).position.z);
																				}
																}
												}
								}

				public						void					AddTeamBufferController() {
												_teamBufferController = this.gameObject.AddComponent<TeamBufferController>();
												_teamBufferController.BindTeam(this);
								}

				public						Transform				GetHeroFromPool(int id) {
												return _heroPoolList[id];
								}

				/// <summary>
				/// Besides placing the leader, it points every pool hero at the leader, seeds a
				/// waypoint facing Up if none exists, and faces the leader along waypoint 0.
				/// </summary>
				public						void					SetLeader(Transform leader) {
												this._leader = leader;

												_leader.position = this.transform.position;
												_leader.parent = this.transform;
												_leader.GetComponent<HeroController>().SetLeader(this._leader);

												_leader.gameObject.SetActive(true);

												for (int i=0; i<_heroPool.childCount; i++) {
																_heroPool.GetChild(i).GetComponent<HeroController>().SetLeader(this._leader);
												}

												if (_waypointList.Count <= 0) {
																AddWayPoint(this.transform.position, GlobalEnum.DirectionEnum.Up);
												}

												_leader.GetComponent<HeroController>().SetLeaderDirection(_waypointList[0].Direction);

												if (_availableHero <= 0) {
																_availableHero = GlobalData.Instance.GetStartHeroCount();
												}

												UpdateHeroCountOnUI();
								}

				public						void					StartGame() {
												StartWalk();

												// Input is only wired once the game starts, so
												// direction changes before then are not received
												// here.
												InputListener.Instance.AttachDirectionChangeDelegate(this.OnDirectionChange);
								}

				private						void					StartWalk() {
												_leader.GetComponent<HeroController>().StartWalk();

												for (int i=0; i<_teamRoot.childCount; i++) {
																_teamRoot.GetChild(i).GetComponent<HeroController>().StartWalk();
												}
								}

				private						void					OnDirectionChange(GlobalEnum.DirectionEnum direction) {
												// None is dropped here, so the leader only ever
												// receives a concrete direction.
												if (direction == GlobalEnum.DirectionEnum.None) {
																return;
												}

												_leader.GetComponent<HeroController>().OnDirectionChange(direction);
								}

				public						void					AddWayPoint(Vector3 position, GlobalEnum.DirectionEnum direction) {
												_waypointList.Add(new Waypoint(position, direction));
								}

				/// <summary>
				/// With the default of -1 it returns the newest waypoint, and throws if the list is
				/// empty. With 0 it returns an empty Waypoint. With n it returns the waypoint
				/// before waypoint n; for example, index 3 gives _waypointList[2].
				/// </summary>
				public						Waypoint				GetLastWaypoint(int index = -1) {
												if (index == -1) {
																return _waypointList[_waypointList.Count-1];
												}
												else if (index == 0) {
																return new Waypoint();
												}

												return _waypointList[index-1];
								}

				/// <summary>
				/// The first child of the team root is the follower directly behind the leader.
				/// </summary>
				public						Transform				GetSecondHeroInTeam() {
												if (_teamRoot.childCount > 0) {
																return _teamRoot.GetChild(0);
												}

												return null;
								}

				/// <summary>
				/// The added 1 counts the leader, which is not under _teamRoot.
				/// </summary>
				public						int						GetHeroCount() {
												return _teamRoot.childCount+1;
								}

				public						int						GetWaitingHeroCount() {
												return _waitPool.childCount;
								}

				/// <summary>
				/// The leader's id goes in slot 0 and follower ids follow in team order, so an
				/// array of length followers + 1 is filled completely.
				/// </summary>
				public						void					SaveEndlessHeroes() {
												_endlessHeroes = new int[_teamRoot.childCount+1];

												_endlessHeroes[0] = _leader.GetComponent<HeroController>().Id;

												if (_teamRoot.childCount > 0) {
																for (int i=0; i<_teamRoot.childCount; i++) {
																				_endlessHeroes[i+1] = _teamRoot.GetChild(i).GetComponent<HeroController>().Id;
																}
												}

												GlobalData.Instance.SetEndlessHeroes(_endlessHeroes);
								}
				
				private						void					UpdateHeroCountOnUI() {
								}

				/// <summary>
				/// Places a start hero index gaps behind the leader along waypoint 0's direction,
				/// without going through the waypoint walk.
				/// </summary>
				public						void					AddStartHero(Transform hero, int index) {
												hero.gameObject.SetActive(true);

												hero.SetParent(_teamRoot);
												hero.GetComponent<HeroController>().HideCritter();
												hero.GetComponent<HeroController>().SetPosition(_leader.transform.position + GetOffsetByIndex(index), _waypointList[0].Direction, false);

												UpdateHeroCountOnUI();
								}

				/// <summary>
				/// The offset points opposite the starting direction. For Right with critterGap 2
				/// and index 3, it is (-2,0,0) * 3 = (-6,0,0). Any other direction falls back to
				/// the Up case.
				/// </summary>
				private						Vector3					GetOffsetByIndex(int index) {
												switch (_waypointList[0].Direction) {
																case GlobalEnum.DirectionEnum.Up:
																				return new Vector3(0f, 0f, -GlobalData.Instance.critterGap)*index;
																case GlobalEnum.DirectionEnum.Right:
																				return new Vector3(-GlobalData.Instance.critterGap, 0f, 0f)*index;
																case GlobalEnum.DirectionEnum.Down:
																				return new Vector3(0f, 0f, GlobalData.Instance.critterGap)*index;
																case GlobalEnum.DirectionEnum.Left:
																				return new Vector3(GlobalData.Instance.critterGap, 0f, 0f)*index;
																default:
																				return new Vector3(0f, 0f, -GlobalData.Instance.critterGap)*index;
												}
								}

				/// <summary>
				/// Hands a hero to the team. The hero is moved onto the Hero layer, placed one gap
				/// behind the current tail, parented as the new tail and has its label closed, and
				/// a collect sound plays.
				/// </summary>
				public						void					AddWaitingHero(Transform hero) {
												if (!hero.gameObject.activeInHierarchy) {
																hero.gameObject.SetActive(true);
												}

												hero.gameObject.layer = LayerMask.NameToLayer("Hero");

												_waitingHeroController = hero.GetComponent<HeroController>();

												// The position must be computed before SetParent,
												// because GetNewHeroPositionInTeam treats the
												// current last child as the tail; reparenting first
												// would make the hero its own target.
												_waitingHeroController.SetPosition(GetNewHeroPositionInTeam(hero), true, true);

												hero.SetParent(_teamRoot);

												GameUIController.Instance.CloseHeroLabelOver(hero);

												UpdateHeroCountOnUI();

												GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Collect, 1f);
								}

				/// <summary>
				/// Walks backward along the waypoints from the tail, or from the leader if there
				/// are no followers, using up critterGap. Each waypoint whose distance fits inside
				/// the remaining gap is stepped past. The hero is placed inside the first segment
				/// that is longer than what is left, and it is also given the waypoint index to
				/// head for next.
				/// </summary>
				private						Waypoint				GetNewHeroPositionInTeam(Transform hero) {
												_gap = GlobalData.Instance.critterGap;

												if (_teamRoot.childCount > 0) {
																_targetHero = _teamRoot.GetChild(_teamRoot.childCount-1);
																// The tail's waypoint index is the point it is
																// heading for, so subtracting 1 gives the last
																// waypoint it has passed.
																_index = _targetHero.GetComponent<HeroController>().GetWaypointIndex() - 1;

																// A tail still heading for point 0 has not passed
																// any turn yet. The distance it still has to reach
																// point 0 is added to the gap first.
																if (_index < 0) {
																				_gap += GlobalMethods.GetDistanceByTheWayBetween(_targetHero.position, _waypointList[0].Position);
																}

																_lastPosition = _targetHero.position;
												}
												else {
																// The leader is always at or past the newest
																// waypoint, so the walk starts from the end of the
																// list.
																_targetHero = _leader;
																_index = _waypointList.Count-1;

																_lastPosition = _targetHero.position;
												}

												do {
																if (_index >= 0) {
																				_lastWaypoint = _waypointList[_index];
																}
																else {
																				hero.GetComponent<HeroController>().SetWaypointIndex(_index+1);

																				// Because the gap already includes the tail's
																				// distance to point 0, this lands one gap behind the
																				// tail. With a gap of 2 and the tail 3 short of
																				// point 0, the gap is 5, giving point 0 minus 5
																				// along its direction.
																				return new Waypoint(_waypointList[0].Position-GlobalMethods.GetDirectionVector(_waypointList[0].Direction)*_gap, _waypointList[0].Direction);
																}

																// This is the length from the current position back
																// to the previous turn.
																_distanceFromLastWaypoint = GlobalMethods.GetDistanceByTheWayBetween(_lastPosition, _lastWaypoint.Position);

																// Example: the leader is at (0,0,10), the last
																// waypoint B is at (0,0,7) and the gap is 5. The
																// distance of 3 is used up, leaving 2, and the walk
																// moves to the waypoint before B. If that segment is
																// at least 2 long, the hero lands 2 back from B
																// against that waypoint's direction.
																if (_gap > _distanceFromLastWaypoint) {
																				_gap -= _distanceFromLastWaypoint;

																				_lastPosition = _lastWaypoint.Position;

																				_index--;
																}
																else {
																				// An exact fit (gap equal to distance) lands here,
																				// putting the hero right on the waypoint.
																				hero.GetComponent<HeroController>().SetWaypointIndex(_index+1);

																				return new Waypoint(_lastPosition-GlobalMethods.GetDirectionVector(_lastWaypoint.Direction)*_gap, _lastWaypoint.Direction);
																}
												} while (_gap > 0f);

												// Not reached: each pass either returns or leaves
												// a positive gap.
												return new Waypoint();
								}

				/// <summary>
				/// Kills the struck follower and every follower behind it. A hit on the follower
				/// directly behind the leader is ignored.
				/// </summary>
				public						void					OnCollideWithBody(Transform hero) {
												if (hero == GetSecondHeroInTeam()) {
																return;
												}

												_toDieList.Clear();

												_startDie = false;

												// The flag turns on at the struck hero and stays on,
												// so the struck hero and everything after it in
												// child order is collected. A hero not found in the
												// team collects nothing, but the death sound still
												// plays.
												for (int i=0; i<_teamRoot.childCount; i++) {
																if (_teamRoot.GetChild(i) == hero) {
																				_startDie = true;
																}

																if (_startDie) {
																				_toDieList.Add(_teamRoot.GetChild(i));
																}
												}

												for (int i=0; i<_toDieList.Count; i++) {
																_toDieList[i].GetComponent<HeroController>().OnDie(true);
												}

												GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Death, 2f);
								}

				/// <summary>
				/// A door kills the leader at once; any other obstacle runs the timed fall
				/// sequence.
				/// </summary>
				public						void					OnHeroLeaderCrashObstacle(bool isDoor) {
												if (isDoor) {
																OnHeroLeaderDying();
												}
												else {
																StartCoroutine(WaitAndFallAndDie());
												}
								}

				/// <summary>
				/// Timeline: gameplay stops and the terrain collapses, after 0.8 s the whole team
				/// including the leader starts falling, and after another 0.5 s the fall has
				/// finished and the leader dies.
				/// </summary>
				private						IEnumerator				WaitAndFallAndDie() {
												GameController.Instance.SetGaming(false);

												GameUIController.Instance.SetExclamation(true, transform.position);
												GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Exclamation, 1f);

												SetArrow(false);

												StageController.Instance.SetCurrentTerrainCollapse();

												yield return new WaitForSeconds(.8f);

												StartAllHeroFall(true);

												GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Fall, 1f);

												yield return new WaitForSeconds(.5f);

												OnHeroLeaderDie();
								}

				private						void					StartLeaderFall() {
												this._isLeaderFalling = true;
												this._timeSinceFall = 0f;
												this._startPos = this.transform.position;
												// The slide drops 50 units straight down from this
												// object's position, over the 0.5 s set by
												// LateUpdate's doubled time.
												this._endPos = _startPos - new Vector3(0f, 50f, 0f);

												StartCoroutine(WaitAndEndLeaderFall());
								}

				private						IEnumerator				WaitAndEndLeaderFall() {
												yield return new WaitForSeconds(.5f);
												// The extra frame gives LateUpdate at least one more
												// step of the fall before the flag is cleared.
												yield return null;

												this._isLeaderFalling = false;
								}

				/// <summary>
				/// Effects and HP bars are cleared before the drop starts, so no effect visuals or
				/// bars follow the falling heroes.
				/// </summary>
				public						void					StartAllHeroFall(bool includeLeader) {
												ResetTeamState();

												RemoveHpBarOnHeroes();

												this._isAllFalling = true;
												this._timeSinceAllFall = 0f;

												this._includeLeaderWhenAllFall = includeLeader;

												StartCoroutine(WaitAndEndAllFall());
								}

				private						void 					RemoveHpBarOnHeroes() {
												_leader.GetComponent<HeroController>().RemoveHpBar();

												for (int i=0; i<_teamRoot.childCount; i++) {
																_teamRoot.GetChild(i).GetComponent<HeroController>().RemoveHpBar();
												}
								}

				private						IEnumerator				WaitAndEndAllFall() {
												yield return new WaitForSeconds(.5f);
												yield return null;

												this._isAllFalling = false;
								}

				/// <summary>
				/// A shield absorbs exactly one hit: it is switched off, a non-boss monster is
				/// killed, and one second of protection follows. Without a shield the leader dies.
				/// </summary>
				public						void					OnHeroLeaderCrashMonster(Transform monster) {
												if (_isProtected) {
																return;
												}

												if (TeamState.IsShielded) {
																SetShield(false, 0);

																if (!monster.GetComponent<MonsterController>().IsBoss) {
																				monster.GetComponent<MonsterController>().KillSelf();
																}

																LeaderProtect();
												}
												else {
																OnHeroLeaderDying();
												}
								}

				private						void					OnHeroLeaderDying() {
												StartCoroutine(WaitAndRedFlashAndHeroLeaderDie());
								}

				/// <summary>
				/// Set true by OnHeroLeaderDie and false in Awake and OnRevive.
				/// </summary>
				public						bool					IsTeamDying {
												get;
												private set;
								}

				/// <summary>
				/// All the work happens on the coroutine's first step, so the leader dies in the
				/// same frame StartCoroutine is called.
				/// </summary>
				private						IEnumerator				WaitAndRedFlashAndHeroLeaderDie() {
												GameController.Instance.SetGaming(false);

												GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Death, 5f);

												OnHeroLeaderDie();

												yield return null;
								}

				/// <summary>
				/// Stops spawning and clears effects, then kills the leader and every follower,
				/// hides the arrow, destroys the waiting heroes and finally reports to
				/// GameController.
				/// </summary>
				public						void					OnHeroLeaderDie() {
												IsTeamDying = true;

												if (this.gameObject.GetComponent<CritterSpawner>().enabled) {
																this.gameObject.GetComponent<CritterSpawner>().enabled = false;
												}

												ResetTeamState();

												_leader.GetComponent<HeroController>().OnDie(true);

												_toDieList.Clear();
												for (int i=0; i<_teamRoot.childCount; i++) {
																_toDieList.Add(_teamRoot.GetChild(i));
												}

												for (int i=0; i<_toDieList.Count; i++) {
																_toDieList[i].GetComponent<HeroController>().OnDie(true);
												}

												SetArrow(false);

												GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Death, 2f);

												StageController.Instance.DestroyAllWaitingHeroes();

												GameController.Instance.OnHeroLeaderDie();
								}

				/// <summary>
				/// For a follower, only the heroes behind it start pursuing, to close the gap;
				/// heroes in front of it are untouched. A leader death goes through the dying path
				/// instead.
				/// </summary>
				public						void					OnHeroDie(Transform hero, bool isLeader) {
												if (isLeader) {
																OnHeroLeaderDying();
												}
												else {
																_startDie = false;
																for (int i=0; i<_teamRoot.childCount; i++) {
																				if (_teamRoot.GetChild(i) == hero) {
																								_startDie = true;
																				}
																				else if (_startDie) {
																								_teamRoot.GetChild(i).GetComponent<HeroController>().StartPursuit();
																				}
																}

																hero.GetComponent<HeroController>().OnDie(true);

																GameSoundController.Instance.PlayCommonSfx((int)GlobalEnum.GameCommonSfx.Death, 2f);
												}

												UpdateHeroCountOnUI();
								}

				/// <summary>
				/// Kills the first follower; GetChild(0) throws if the team is empty.
				/// </summary>
				public						void					HeroDieTest() {
												_toDieHero = transform.parent.Find("Team").GetChild(0);
												OnHeroDie(_toDieHero, false);
								}

				public						List<GameObject>		GetHeroList() {
												_resultList.Clear();

												_resultList.Add(_leader.gameObject);

												for (int i=0; i<_teamRoot.childCount; i++) {
																_resultList.Add(_teamRoot.GetChild(i).gameObject);
												}

												return _resultList;
								}

				/// <summary>
				/// Counts the inactive pool children into _heroReadyInPool; nothing is returned.
				/// </summary>
				public						void					CheckIfFullHero() {
												_heroReadyInPool = 0;

												for (int i=0; i<_heroPool.childCount; i++) {
																if (!_heroPool.GetChild(i).gameObject.activeInHierarchy) {
																				_heroReadyInPool++;
																}
												}
								}

				public						TeamState				TeamState {
												get;
												set;
								}

				/**
				 * Item
				 */

				private						void					LeaderProtect() {
												_isProtected = true;

												StartCoroutine(WaitAndQuitProtect());
								}

				private						IEnumerator				WaitAndQuitProtect() {
												yield return new WaitForSeconds(1f);

												_isProtected = false;
								}

				/// <summary>
				/// Pushes the shared TeamState to the leader and every follower. Only effects that
				/// change hero behaviour call this.
				/// </summary>
				private						void					SyncState() {
												_leader.GetComponent<HeroController>().SyncStateWithLeader(TeamState);

												for (int i=0; i<_teamRoot.childCount; i++) {
																_teamRoot.GetChild(i).GetComponent<HeroController>().SyncStateWithLeader(TeamState);
												}
								}

				/// <summary>
				/// Returns early when the state is unchanged, so re-shielding an already shielded
				/// team adds no second buffer. The shield is shown through the "Shield" child of
				/// Effects instead of through SyncState.
				/// </summary>
				public						void					SetShield(bool isActive, int id) {
												if (isActive == TeamState.IsShielded) {
																return;
												}

												TeamState.SetShield(isActive);

												if (isActive) {
																_teamBufferController.AddBuffer(id, false);
												}

												_leaderEffectRoot.Find("Shield").gameObject.SetActive(isActive);

												StateIconController.Instance.SetState(GlobalEnum.CollectableItemType.Shield, isActive);
								}

				/// <summary>
				/// Like SetShield, the early return means an active accel is not stacked; the id is
				/// only used when switching on.
				/// </summary>
				public						void					SetAttackAccel(bool isActive, int id) {
												if (isActive == TeamState.IsAttackAccel) {
																return;
												}

												TeamState.SetAttackAccel(isActive);

												if (isActive) {
																_teamBufferController.AddBuffer(id, false);
												}

												SyncState();

												StateIconController.Instance.SetState(GlobalEnum.CollectableItemType.AttackAccel, isActive);
								}

				/// <summary>
				/// Only stores the flag, adds the buffer and updates the icon; heroes are not
				/// synced and the Magnet child is not toggled here.
				/// </summary>
				public						void					SetMagnet(bool isActive, int id) {
												if (isActive == TeamState.IsMagnet) {
																return;
												}

												TeamState.SetMagnet(isActive);

												if (isActive) {
																_teamBufferController.AddBuffer(id, false);
												}

												StateIconController.Instance.SetState(GlobalEnum.CollectableItemType.Magnet, isActive);
								}

				/// <summary>
				/// With no same-state guard, each activation adds another buffer entry even while
				/// the team is already frozen.
				/// </summary>
				public						void					SetFrozen(bool isActive, int id) {
												TeamState.SetFrozen(isActive);

												if (isActive) {
																_teamBufferController.AddBuffer(id, false);
												}

												SyncState();
								}

				/// <summary>
				/// Also unguarded. ResetTeamState does not clear terrain slow, so it survives
				/// deaths and revives.
				/// </summary>
				public						void					SetTerrainSlow(bool isActive) {
												TeamState.SetTerrainSlow(isActive);

												if (isActive) {
																// Terrain slowing always uses the terrain slow buffer with 90 and
																// 0 as its values, whatever the terrain.
																_teamBufferController.AddBuffer((int)GlobalEnum.TeamBufferEffectType.TerrainSlow, 90f, 0f, false);
												}

												SyncState();
								}

				public						void					SetParalysed(bool isActive, int id) {
												if (TeamState.IsParalysed == isActive) {
																return;
												}

												TeamState.SetParalysed(isActive);

												if (isActive) {
																_teamBufferController.AddBuffer(id, false);
												}

												SyncState();
								}

				public						void					SetInvulnerable(bool isActive, int id) {
												if (TeamState.IsInvulnerable == isActive) {
																return;
												}

												TeamState.SetInvulnerable(isActive);

												if (isActive) {
																_teamBufferController.AddBuffer(id, false);
												}

												SyncState();
								}

				public						void					SetSlowDown(bool isActive, int id) {
												if (TeamState.IsSlowDown == isActive) {
																return;
												}

												TeamState.SetSlowDown(isActive);

												if (isActive) {
																_teamBufferController.AddBuffer(id, false);
												}

												SyncState();
								}

				/// <summary>
				/// Switches off seven effects; the id 0 is never used, because buffers are only
				/// added on activation.
				/// </summary>
				private						void					ResetTeamState() {
												SetShield(false, 0);
												SetAttackAccel(false, 0);
												SetFrozen(false, 0);
												SetMagnet(false, 0);
												SetParalysed(false, 0);
												SetSlowDown(false, 0);
												SetInvulnerable(false, 0);
								}

				public						void					SetArrow(bool isActive) {
												transform.Find("Arrow").gameObject.SetActive(isActive);
								}

				/// <summary>
				/// The skill prefab is created at the world origin, and assigning the parent keeps
				/// that world position.
				/// </summary>
				public						void					AddLeaderSkill(GameObject pref, int id) {
												_go = GameObject.Instantiate(pref, new Vector3(), new Quaternion()) as GameObject;
												_go.transform.parent = this.transform.Find("LeaderSkillRoot");

												_leaderSkillController = _go.GetComponent<LeaderSkillController>();

												_leaderSkillController.SetSkill(id);
								}

				/// <summary>
				/// AddLeaderSkill must have run first, or _leaderSkillController is null.
				/// </summary>
				public						void					TryCastLeaderSkill() {
												_leaderSkillController.TryCastSkill();
								}

				public						void					PotionRegen(int id) {
												// The item is looked up under the negated id, so a
												// caller passing -7 reads item 7's effectValue,
												// which is then used as the heal percentage for the
												// whole team.
												_potionRegenPercent = (float)ConfigLoader.GetCollectableItem(-id).effectValue;
												_leader.GetComponent<HeroController>().HealInPercentage(_potionRegenPercent, true);
												for (int i=0; i<_teamRoot.childCount; i++) {
																_teamRoot.GetChild(i).GetComponent<HeroController>().HealInPercentage(_potionRegenPercent, true);
												}
								}

				/**
				 * Endless
				 */

				public						void					AddRandomHero() {
												if (_heroPool.childCount > 0) {
																AddWaitingHero(_heroPool.GetChild(Random.Range(0, _heroPool.childCount)));
												}
												else {
																if (_waitPool.childCount > 0) {
																				AddWaitingHero(_waitPool.GetChild(Random.Range(0, _waitPool.childCount)));
																}
												}
								}

				public						void					SetStartList(List<Transform> list) {
												_startList = list;
								}

				public						void					OnRevive() {
												IsTeamDying = false;

												_lastGate = StageController.Instance.GetLastGate();

												// Subtracting the gate's own height drops the team
												// to y = 0 under the gate; a gate at (4,3,9) gives
												// (4,0,9).
												this.transform.position = _lastGate.position - new Vector3(0f, _lastGate.position.y, 0f);
								}

				/// <summary>
				/// Rebuilds the team at the revive point. The waypoints are reset to one point
				/// facing the gate, and the leader is set again. Start heroes from index 1 are
				/// placed behind at fixed gaps, all effects are cleared, and a fresh shield is
				/// granted before walking resumes.
				/// </summary>
				public						void					OnLateRevive() {
												_waypointList.Clear();
												AddWayPoint(this.transform.position, GetDirection(_lastGate));

												this.gameObject.GetComponent<CritterSpawner>().enabled = true;

												SetLeader(_leader);

												// Entry 0 of the start list is not re-added here;
												// each other entry has its waypoint index reset
												// before being placed index gaps back.
												for (int i=1; i<_startList.Count; i++) {
																_startList[i].GetComponent<HeroController>().ResetWaypointIndex();
																AddStartHero(_startList[i], i);
												}

												ResetTeamState();

												SetShield(true, -1);

												StartWalk();
								}

				/// <summary>
				/// Buckets the gate's yaw by quarter turns: up to 45° (or above 315°) is Up, up to
				/// 135° is Right, up to 225° is Down, and up to 315° is Left.
				/// </summary>
				private						GlobalEnum.DirectionEnum	GetDirection(Transform target) {
												_angle = target.eulerAngles.y;

												// Unity reports yaw in [0, 360), so shifting values
												// above 315 to negative lets Up use one continuous
												// range; 350 becomes -10 and is read as Up.
												if (_angle > 315f) {
																_angle -= 360f;
												}

												if (_angle > -45f && _angle <= 45f) {
																return GlobalEnum.DirectionEnum.Up;
												}
												else if (_angle > 45f && _angle <= 135f) {
																return GlobalEnum.DirectionEnum.Right;
												}
												else if (_angle > 135f && _angle <= 225f) {
																return GlobalEnum.DirectionEnum.Down;
												}
												else {
																return GlobalEnum.DirectionEnum.Left;
												}
								}

				/**
				 * testing
				 */
				public						void					KillTest() {
												if (_teamRoot.childCount <= 0) {
																return;
												}

												_toDieList = new List<Transform>();

												for (int i=0; i<1; i++) {
																_toDieList.Add(_teamRoot.GetChild(Random.Range(0, _teamRoot.childCount)));
												}

												for (int i=0; i<_toDieList.Count; i++) {
																_toDieList[i].GetComponent<HeroController>().DamageInPercentage(1f, false);
												}
								}
}
