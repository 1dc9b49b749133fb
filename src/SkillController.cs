/*
 * Drives one skill from target search to finish for a hero or monster caster. Parameters load from
 * the skill config by id. Casting enables the first target searcher. Targets passed to OnTargetGet
 * are broadcast to cast handlers and stored. The animation callback then enables every effect's
 * hitter and hands it the stored list. Hitters report here, and each report goes to the handler
 * registered for its effect. Empty reports, or effector executions reaching the effect's count,
 * mark an effect finished. Once all effects are finished the counters reset and the caster is
 * told.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillController : MonoBehaviour {

	protected GlobalEnum.CritterType _casterType;
	Transform _targetSearcher;
	Transform _effectRoot;
	Transform _effectorRoot;
	protected List<GameObject> _targetSearchGot;

	GlobalEnum.CritterType _searchTargetType;
	GlobalEnum.TargetSelectType _searchTargetSelectType;
	int _searchTargetAmount;
	float _searchPara1, _searchPara2;
	float _projectileSpeed, _damageArea;
	public int Id {
		get;
		private set;
	}
	public Transform Caster {
		get;
		private set;
	}
	public int Damage {
		get;
		private set;
	}
	public float DamagePercentage {
		get;
		protected set;
	}
	GlobalEnum.CritterType _hitTargetType;

	public GlobalEnum.CritterType GetSearchTargetType() {
		return _searchTargetType;
	}
	public GlobalEnum.TargetSelectType GetSearchTargetSelectType() {
		return _searchTargetSelectType;
	}
	public int GetSearchTargetAmount() {
		return _searchTargetAmount;
	}
	public float[] GetSearchPara() {
		return new float[2]{ _searchPara1, _searchPara2 };
	}
	public float GetProjectileSpeed() {
		return _projectileSpeed;
	}
	public float DamageArea {
		get {
			return _damageArea;
		}
	}
	public GlobalEnum.CritterType GetHitTargetType() {
		return _hitTargetType;
	}

	TryGetTargetDelegate _onTryGetTarget;
	SkillCastDelegate _onSkillCast;
	HitterActiveDelegate _onHitterActive;
	/// <summary>
	/// Hit handlers keyed by effect transform, which OnHitterHit derives as the reporting hitter's
	/// grandparent.
	/// </summary>
	protected Dictionary<Transform, HitTargetDelegate> _onHitTarget = new Dictionary<Transform, HitTargetDelegate>();
	protected ResetSkillDelegate _onSkillReset;
	public delegate void TryGetTargetDelegate();
	public delegate void SkillCastDelegate(List<GameObject> target);
	public delegate void HitterActiveDelegate(List<GameObject> target);
	public delegate void HitTargetDelegate(List<GameObject> target);
	public delegate void ResetSkillDelegate();
	public void AttachTryGetTargetDelegate(TryGetTargetDelegate del) {
		_onTryGetTarget += del;
	}
	public void AttachSkillCastDelegate(SkillCastDelegate del) {
		_onSkillCast += del;
	}
	public void AttachHitterActiveDelegate(HitterActiveDelegate del) {
		_onHitterActive += del;
	}
	/// <summary>
	/// Repeated attaches for one effect combine into a single multicast delegate.
	/// </summary>
	public void AttachHitTargetDelegate(Transform effect, HitTargetDelegate del) {
		if (_onHitTarget.ContainsKey(effect)) {
			_onHitTarget[effect] += del;
		} else {
			_onHitTarget.Add(effect, del);
		}
	}
	public void AttachResetSkillDelegate(ResetSkillDelegate del) {
		_onSkillReset += del;
	}

	protected bool _isLeaderSkill;
	void Awake() {
		AttachSkillComponent();
		// Registers StartSearchTarget as the default try-get-target handler, so TryCastSkill
		// always enables the first searcher.
		AttachTryGetTargetDelegate(StartSearchTarget);
		OnAwake();
	}
	protected virtual void OnAwake() {
		// Adds a SkillAnim to the parent's first child and hooks its callback to OnSkillCastStart,
		// which is what activates the hitters.
		transform.parent.GetChild(0).gameObject.AddComponent<SkillAnim>().AttachSkillAnimDelegate(OnSkillCastStart);
	}

	void Update() {
		OnUpdate();
	}
	protected virtual void OnUpdate() {
	}
	/// <summary>
	/// The caster must be set first, because target types and damage both read the caster's layer
	/// or component.
	/// </summary>
	public void SetSkill(int id) {
		SetCaster();
		SetSkillPara(id);
	}
	public void RefreshSkill() {
	}
	protected virtual void SetCaster() {
		_isLeaderSkill = false;
		Caster = transform.parent;
		_casterType = (GlobalEnum.CritterType)Caster.gameObject.layer;
		SetSfx();
	}

	protected ConfigLoader.Skill _skillTemplate;
	void SetSkillPara(int id) {
		Id = id;
		_skillTemplate = ConfigLoader.GetSkill(id);
		_searchTargetType = GetTargetType(_skillTemplate.searchTargetType);
		_hitTargetType = GetTargetType(_skillTemplate.hitTargetType);

		_searchTargetSelectType = (GlobalEnum.TargetSelectType)_skillTemplate.searchTargetSelectType;
		_searchTargetAmount = _skillTemplate.searchTargetAmount;
		_searchPara1 = (float)_skillTemplate.searchPara1;
		_searchPara2 = (float)_skillTemplate.searchPara2;

		_projectileSpeed = (float)_skillTemplate.projectileSpeed;
		_damageArea = (float)_skillTemplate.effectArea;

		GetDamage();
	}
	public void RefreshSkillDamage() {
		GetDamage();
	}
	protected virtual void GetDamage() {
		// Example: attack power 120 and effectRatio 1.5 give Damage 180, while 0.33 gives 39.6,
		// floored to 39.
		Damage = Mathf.FloorToInt(GetCasterDamage() * (float)_skillTemplate.effectRatio);
		DamagePercentage = (float)_skillTemplate.effectRatio;
	}
	/// <summary>
	/// Returns the child position of effect under the Effects root, or -1 when it is not a direct
	/// child.
	/// </summary>
	public int GetIndex(Transform effect) {
		for (int a = 0; a < _effectRoot.childCount; a++) {
			if (_effectRoot.GetChild(a) == effect) {
				return a;
			}
		}
		return -1;
	}

	float _angle = -1;
	public float GetAngle() {
		// Picks a random angle in [0, 2π/3] radians once per cast; OnSkillFinish clears it so the
		// next cast picks again.
		if (_angle < 0) {
			_angle = Random.value * Mathf.PI * 2 / 3;
		}
		return _angle;
	}
	/// <summary>
	/// 0 means the caster's own side. Any other value means the opposite side: Hero and Monster
	/// swap, and any other caster type maps to Hero.
	/// </summary>
	GlobalEnum.CritterType GetTargetType(int type) {
		if (type == 0) {
			return _casterType;
		} else {
			if (_casterType == GlobalEnum.CritterType.Hero) {
				return GlobalEnum.CritterType.Monster;
			} else {
				return GlobalEnum.CritterType.Hero;
			}
		}
	}
	int GetCasterDamage() {
		switch(_casterType) {
		case GlobalEnum.CritterType.Hero:
			return Caster.GetComponent<HeroController>().GetAttackPower();
		case GlobalEnum.CritterType.Monster:
			return Caster.GetComponent<MonsterController>().GetAttackPower();
		}
		// Casters of any other type contribute no attack power, so Damage becomes 0.
		return 0;
	}

	bool _isActive;
	TargetInRangeNew _searcher;
	/// <summary>
	/// Hides all searchers, hitters and hit effects and enables every effector. For each effect it
	/// records the effector count, zero executions and a not-finished flag.
	/// </summary>
	void AttachSkillComponent() {
		_targetSearcher = transform.Find("TargetSearcher");
		for (int a = 0; a < _targetSearcher.childCount; a++) {
			_targetSearcher.GetChild(a).gameObject.SetActive(false);
		}
		_effectRoot = transform.Find("Effects");
		for (int a = 0; a < _effectRoot.childCount; a++) {
			_effectRoot.GetChild(a).Find("TargetHitter").gameObject.SetActive(false);
			_effectRoot.GetChild(a).Find("HitEffect").gameObject.SetActive(false);
			_effectorRoot = _effectRoot.GetChild(a).Find("Effector");
			for (int b = 0; b < _effectorRoot.childCount; b++) {
				_effectorRoot.GetChild(b).gameObject.SetActive(true);
			}
			_totalEffector.Add(_effectRoot.GetChild(a), _effectorRoot.childCount);
			_effectorExecuted.Add(_effectRoot.GetChild(a), 0);
			_isEffectorFinish.Add(_effectRoot.GetChild(a), false);
		}
	}
	public void SetSearcherDirection(Vector3 dir) {
		_targetSearcher.localEulerAngles = dir;
	}

	public virtual void TryCastSkill() {
		// Marks the skill active, which OnSkillCastStart and ResetSkill both require.
		_isActive = true;
		_onTryGetTarget();
	}
	void StartSearchTarget() {
		_targetSearcher.GetChild(0).gameObject.SetActive(true);
	}
	public virtual void OnTargetGet(List<GameObject> targetList) {
		// Cast handlers see the targets before they are stored; ActivateHitter later passes this
		// same list to the hitters.
		_onSkillCast(targetList);
		_targetSearchGot = targetList;
	}
	public virtual void OnTargetGet(List<GameObject> targetList, TargetInRangeNew searcher) {
		_searcher = searcher;
		OnTargetGet(targetList);
	}
	public virtual List<GameObject> GetTargetListFromSearcher(List<GameObject> defaultTarget) {
		// Falls back to the given list when no searcher was recorded or it is no longer active in
		// the hierarchy.
		if (_searcher == null || !_searcher.gameObject.activeInHierarchy) {
			return defaultTarget;
		}
		return _searcher.GetTargetList();
	}
	protected virtual void OnSkillCastStart() {
		if (!_isActive) {
			return;
		}
		ActivateHitter();
	}
	void ActivateHitter() {
		for (int a = 0; a < _effectRoot.childCount; a++) {
			_effectRoot.GetChild(a).Find("TargetHitter").gameObject.SetActive(true);
		}
		// Every effect's hitter is enabled, and all attached hitter handlers receive the same
		// stored list.
		_onHitterActive(_targetSearchGot);
	}
	public virtual void OnHitterHit(Transform hitter, List<GameObject> targetList) {
		PlayHitSfx();
		// A null or empty hit list finishes the hitter's effect at once, because no hit handler
		// runs for it.
		if (targetList == null) {
			OnEffectorFinish(hitter.parent.parent);
			return;
		}
		if (targetList.Count == 0) {
			OnEffectorFinish(hitter.parent.parent);
			return;
		}
		// The hitter's grandparent must have been registered through AttachHitTargetDelegate, or
		// this lookup throws.
		_onHitTarget[hitter.parent.parent](targetList);
	}

	Dictionary<Transform, int> _totalEffector = new Dictionary<Transform, int>();
	Dictionary<Transform, int> _effectorExecuted = new Dictionary<Transform, int>();
	Dictionary<Transform, bool> _isEffectorFinish = new Dictionary<Transform, bool>();
	bool _isSkillFinish;
	/// <summary>
	/// Called once per effector run. When the count reaches that effect's effector total, the
	/// effect finishes; e.g. 3 effectors finish on the third call.
	/// </summary>
	public void OnEffectorExecuted(Transform effect) {
		_effectorExecuted[effect]++;
		CheckIfEffectFinish(effect);
	}
	void CheckIfEffectFinish(Transform effect) {
		// An effect already finished, for instance by an empty hit, is not finished twice.
		if (!_isEffectorFinish[effect]) {
			if (_effectorExecuted[effect] >= _totalEffector[effect]) {
				OnEffectorFinish(effect);
			}
		}
	}
	void OnEffectorFinish(Transform effect) {
		_isEffectorFinish[effect] = true;
		CheckIfSkillFinish();
	}
	void CheckIfSkillFinish() {
		// The skill finishes only when every effect is marked finished.
		_isSkillFinish = true;
		foreach(Transform effect in _isEffectorFinish.Keys) {
			_isSkillFinish = _isSkillFinish && _isEffectorFinish[effect];
		}
		if (_isSkillFinish) {
			OnSkillFinish();
		}
	}

	List<Transform> _tempKeys;
	protected virtual void OnSkillFinish() {
		_isActive = false;
		if (_angle >= 0) {
			_angle = -1;
		}
		// Keys are copied to a list before values are overwritten, so neither dictionary is
		// written while its Keys are being enumerated.
		_tempKeys = new List<Transform>(_effectorExecuted.Keys);
		for (int a = 0; a < _tempKeys.Count; a++) {
			_effectorExecuted[_tempKeys[a]] = 0;
		}
		_tempKeys = new List<Transform>(_isEffectorFinish.Keys);
		for (int a = 0; a < _tempKeys.Count; a++) {
			_isEffectorFinish[_tempKeys[a]] = false;
		}
		// Leader skills skip the caster callback; otherwise only hero and monster casters are
		// notified.
		if (!_isLeaderSkill) {
			switch (_casterType) {
			case GlobalEnum.CritterType.Hero:
				Caster.GetComponent<HeroController>().OnSkillFinish();
				break;
			case GlobalEnum.CritterType.Monster:
				Caster.GetComponent<MonsterController>().OnSkillFinish();
				break;
			}
		}
	}
	public void ResetSkill() {
		// Does nothing unless active. Otherwise reset handlers return the hitters to their start,
		// then the skill finishes as if every effect had.
		if (!_isActive) {
			return;
		}
		if (_onSkillReset != null) {
			_onSkillReset();
		}
		OnSkillFinish();
	}

	public AudioClip castSfx, hitSfx;
	int _castSfxIndex, _hitSfxIndex;
	/// <summary>
	/// Looks up cast and hit sound indices from the caster, for monsters by this skill object's
	/// name; a negative index leaves that sound null.
	/// </summary>
	void SetSfx() {
		switch (_casterType) {
		case GlobalEnum.CritterType.Hero:
			_castSfxIndex = Caster.GetComponent<HeroController>().GetSkillCastSfx();
			castSfx = _castSfxIndex < 0 ? null : GameSoundController.Instance.skillSfx[_castSfxIndex];
			_hitSfxIndex = Caster.GetComponent<HeroController>().GetSkillHitSfx();
			hitSfx = _hitSfxIndex < 0 ? null : GameSoundController.Instance.skillSfx[_hitSfxIndex];
			break;
		case GlobalEnum.CritterType.Monster:
			_castSfxIndex = Caster.GetComponent<MonsterController>().GetSkillCastSfx(transform.name);
			castSfx = _castSfxIndex < 0 ? null : GameSoundController.Instance.skillSfx[_castSfxIndex];
			_hitSfxIndex = Caster.GetComponent<MonsterController>().GetSkillHitSfx(transform.name);
			hitSfx = _hitSfxIndex < 0 ? null : GameSoundController.Instance.skillSfx[_hitSfxIndex];
			break;
		}
	}
	public void PlayCastSfx() {
		// Plays only when a cast clip was found.
		if (castSfx != null) {
			GameSoundController.Instance.PlaySfx(castSfx, 0.3f);
		}
	}
	protected void PlayHitSfx() {
		// Plays only when a hit clip was found.
		if (hitSfx != null) {
			GameSoundController.Instance.PlaySfx(hitSfx, 0.3f);
		}
	}
}
