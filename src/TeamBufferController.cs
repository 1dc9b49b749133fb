/*
 * Holds the buffers of one hero or monster team, one per effect type, and ticks each of them every
 * FixedUpdate while the game is running. A new buffer replaces a stored one of the same type only
 * if it has at least as much time left. An expired buffer calls back into the Set methods, which
 * forward to the bound leader, and then queues its key for removal. Queued keys are drained after
 * the tick loop, so removals don't alter the dictionary mid-enumeration. BindTeam has to run
 * before any Set call reaches a leader.
 */
using UnityEngine;
using System.Collections.Generic;


public class TeamBufferController : MonoBehaviour {

	private GlobalEnum.CritterType _teamType;
	
	private HeroLeaderController _heroTeam;
	private MonsterLeaderController _monsterTeam;

	/// <summary>
	/// 小队当前状态包含的buff
	/// </summary>
	private Dictionary<int, TeamBuffer> _teamBufferDic = new Dictionary<int, TeamBuffer>();
	/// <summary>
	/// Effect-type keys of expired buffers, filled during the FixedUpdate loop and applied after
	/// it.
	/// </summary>
	private List<int> _removeList = new List<int>();

	void FixedUpdate () {
		// While IsGaming is false, no buffer ages and no queued removal is applied.
		if (!GameController.Instance.IsGaming)
			return;

		if (_teamBufferDic.Count > 0) {
			foreach(KeyValuePair<int, TeamBuffer> kvp in _teamBufferDic) {
				kvp.Value.OnFixedUpdate();
			}
		}
		if (_removeList.Count > 0) {
			for (int i=0; i<_removeList.Count; i++)
				_teamBufferDic.Remove(_removeList[i]);
			_removeList.Clear();
		}
	}

	public void Reset()
	{
		// Drops stored buffers without calling their OnRemove, so no Set(false) callback reaches
		// the leader.
		_teamBufferDic.Clear();
	}


	public void BindTeam (HeroLeaderController hlc)
	{
		// Binding one team type leaves the other leader field unset. The Set methods choose a
		// leader by _teamType.
		_teamType = GlobalEnum.CritterType.Hero;
		_heroTeam = hlc;
	}

	public void BindTeam (MonsterLeaderController mlc)
	{
		_teamType = GlobalEnum.CritterType.Monster;
		_monsterTeam = mlc;
	}

	//技能级别（buff添加缓存处理）接口调用重载方法
	public void AddBuffer (int id, bool useEmblemMod = false)
	{
		TeamBuffer buffer = new TeamBuffer(id, this, useEmblemMod);
		// Ties go to the new buffer. If the stored one has 3 s left and the new one 3 s, it is
		// replaced. If the stored one has 5 s and the new one 3 s, the new one is discarded
		// without OnApply.
		if (_teamBufferDic.ContainsKey(buffer.EffectType)) {
			if (_teamBufferDic[buffer.EffectType].TimeLeft <= buffer.TimeLeft) {
				_teamBufferDic[buffer.EffectType] = buffer;
				buffer.OnApply();
			}
		} else {
			_teamBufferDic.Add(buffer.EffectType, buffer);
			buffer.OnApply();
		}
	}

	/// <summary>
	/// 负道具级别（buff添加缓存处理）
	/// </summary>
	/// <param name="bufferType"></param>
	/// <param name="duration"></param>
	/// <param name="periodInterval"></param>
	/// <param name="useEmblemMod"></param>
	public void AddBuffer (int bufferType, float duration, 
	                       float periodInterval = 0, bool useEmblemMod = false)
	{
		// Follows the same replacement rule as the id overload, for a buffer given an explicit
		// type and duration.
		TeamBuffer buffer = new TeamBuffer(bufferType, duration, this, periodInterval, useEmblemMod);
		if (_teamBufferDic.ContainsKey(buffer.EffectType)) {
			if (_teamBufferDic[buffer.EffectType].TimeLeft <= buffer.TimeLeft) {
				_teamBufferDic[buffer.EffectType] = buffer;
				buffer.OnApply();
			}
		} else {
			_teamBufferDic.Add(buffer.EffectType, buffer);
			buffer.OnApply();
		}
	}

	//确认之前伤害结算时影响队伍状态的buff是否还存在
	public bool CheckIfAlive(TeamBuffer buffer)
	{
		// Compares by reference, so it is true only for the exact instance stored under that type,
		// not for an older buffer of the same type.
		return _teamBufferDic.ContainsKey(buffer.EffectType)
			&& _teamBufferDic[buffer.EffectType]==buffer;
	}

	public void RemoveBuffer(TeamBuffer buffer)
	{
		// Queues the type key, so whatever buffer is stored under that key when the queue drains
		// is removed.
		if (_teamBufferDic.ContainsKey(buffer.EffectType)) {
			_removeList.Add(buffer.EffectType);
		}
	}

	/// <summary>
	/// 负道具/技能接口控制团队状态-护盾
	/// </summary>
	public void SetShield (bool isOpen, int id)
	{
		// Shield, attack speed, magnet, invulnerable and terrain slow reach only a hero team. For
		// a monster team these calls do nothing.
		if (_teamType == GlobalEnum.CritterType.Hero)
			_heroTeam.SetShield(isOpen, id);
	}

	/// <summary>
	/// 负道具接口控制团队状态-攻速上升
	/// </summary>
	public void SetAttackAccel (bool isActive, int id)
	{
		if (_teamType == GlobalEnum.CritterType.Hero)
			_heroTeam.SetAttackAccel(isActive, id);
	}

	/// <summary>
	/// 负道具/技能接口控制团队状态-磁场
	/// </summary>
	public void SetMagnet (bool isActive, int id)
	{
		if (_teamType == GlobalEnum.CritterType.Hero)
			_heroTeam.SetMagnet(isActive, id);
	}

	/// <summary>
	/// 负道具/技能接口控制团队状态-冰冻
	/// </summary>
	public void SetFrozen (bool isActive, int id)
	{
		// Frozen, paralysed and slow down go to whichever leader is bound, hero or monster.
		if (_teamType == GlobalEnum.CritterType.Hero)
			_heroTeam.SetFrozen(isActive, id);
		else
			_monsterTeam.SetFrozen(isActive, id);
	}

	/// <summary>
	/// 负道具/技能接口控制团队状态-麻痹
	/// </summary>
	public void SetParalysed (bool isActive, int id)
	{
		if (_teamType == GlobalEnum.CritterType.Hero)
			_heroTeam.SetParalysed(isActive, id);
		else
			_monsterTeam.SetParalysed(isActive, id);
	}

	/// <summary>
	/// 技能接口控制团队状态-绝对防御
	/// </summary>
	public void SetInvulnerable (bool isActive, int id)
	{
		if (_teamType == GlobalEnum.CritterType.Hero)
			_heroTeam.SetInvulnerable(isActive, id);
	}

    /// <summary>
    /// 技能接口控制团队状态速度变慢
    /// 强制减速
    /// </summary>
    /// <param name="isActive">Is active.</param>
    /// <param name="id">Identifier.</param>
    public void SetSlowDown(bool isActive, int id)
    {
		if (_teamType == GlobalEnum.CritterType.Hero)
            _heroTeam.SetSlowDown(isActive, id);
        else
            _monsterTeam.SetSlowDown(isActive, id);
    }


    /// <summary>
    /// 由技能buff获取触发的地形改变导致的减速效果
    /// _terrainSlow保持在10%及以下
    /// </summary>
    public void SetTerrainSlow(bool isActive)
    {
		if (_teamType == GlobalEnum.CritterType.Hero)
            _heroTeam.SetTerrainSlow(isActive);
    }
}
