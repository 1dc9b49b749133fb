/*
 * Tracks one timed status effect on a team. A buffer is built either from skill or collectable
 * config or from explicit values. Once OnApply marks it alive, it counts time on each fixed step
 * and fires periodic evokes if an interval is set. When it expires, it calls its
 * TeamBufferController to switch the matching team state off and to queue its own removal.
 * EffectType is the key the controller stores it under.
 */
using UnityEngine;


public class TeamBuffer
{
	private TeamBufferController _teamBufferController;	//从属TBC，用于回调AddBuffer等方法

	private int _id;	//技能使用—技能id；道具使用—负道具id。
	private float _duration;
	private float _timeSinceStart;
	private float _periodInterval;
	private float _timeSinceLast;

	private ConfigLoader.CollectableItem _collectableItemTemplate;
	private ConfigLoader.Skill _skillTemplate;

	private bool _isAlive;

	public TeamBuffer (int id, TeamBufferController teamBufferController, bool useEmblemMod = false)
	{
		_teamBufferController = teamBufferController;
		_timeSinceStart = 0;
		_timeSinceLast = 0;
		_id = id;

		// Positive ids read skill config. Negative ids read the collectable item with the sign
		// flipped, so -5 reads item 5. An id of 0 loads no template and leaves effect type,
		// duration and interval at 0.
		if (id > 0) {
			//使用技能
			_skillTemplate = ConfigLoader.GetSkill(id);
			EffectType = _skillTemplate.bufferType;
			_duration = (float)_skillTemplate.duaration;
			_periodInterval = (float)_skillTemplate.period;
		} 
		else if (id < 0) {
			//使用负道具（正数道具表示永久性变化，通过控制器设置）
			_collectableItemTemplate = ConfigLoader.GetCollectableItem(-id);
			EffectType = _collectableItemTemplate.bufferType;
			_duration = (float)_collectableItemTemplate.duaration;
			
			//红包mod修正
			if (useEmblemMod) {
				// The emblem mod scales the duration by one plus the mod for that effect. For
				// example, a 4 s shield with mod 0.25 lasts 4 × 1.25 = 5 s. Other effect types
				// keep their configured duration.
				switch (EffectType) {
				case (int)GlobalEnum.TeamBufferEffectType.Shield:
					_duration *= (1 + CollectableController.Instance.GetCollectableMod((int)GlobalEnum.EmblemEffectType.ShieldDuarationExtend));
					break;
				case (int)GlobalEnum.TeamBufferEffectType.AttackAccel:	//攻击速度上升：（亿箭齐发，技能-加攻击速度）
					_duration *= (1 + CollectableController.Instance.GetCollectableMod((int)GlobalEnum.EmblemEffectType.AttackAccelDuarationExtend));
					break;
				case (int)GlobalEnum.TeamBufferEffectType.Magnet:	//吸附拾取范围：（大吸铁，技能-磁场）
					_duration *= (1 + CollectableController.Instance.GetCollectableMod((int)GlobalEnum.EmblemEffectType.MagnetDuatationExtend));
					break;
				case (int)GlobalEnum.TeamBufferEffectType.Frozen:	//急冻效果
					_duration *= (1 + CollectableController.Instance.GetCollectableMod((int)GlobalEnum.EmblemEffectType.FreezeDuarationExtend));
					break;
				case (int)GlobalEnum.TeamBufferEffectType.Paralysed:	//眩晕效果：（闪光弹，技能-麻痹）
					_duration *= (1 + CollectableController.Instance.GetCollectableMod((int)GlobalEnum.EmblemEffectType.ParalyzeDuarationExtend));
					break;
				default:	//其它未处理类型
					break;
				}
			}
			_periodInterval = (float)_collectableItemTemplate.period;
		}
	}

	//重载构造方法，无skilltemplate或colletableitemtemplate
	/// <summary>
	/// 负道具-冰冻、麻痹、间奏。。。
	/// </summary>
	/// <param name="effectType"></param>
	/// <param name="duration"></param>
	/// <param name="teamBufferController"></param>
	/// <param name="periodInterval"></param>
	/// <param name="useEmblemMod"></param>
	public TeamBuffer (int effectType, float duration, TeamBufferController teamBufferController, float periodInterval = 0, bool useEmblemMod = false)
	{
		// _id stays 0 here, so the controller's Set calls on removal receive id 0.
		_teamBufferController = teamBufferController;
		_timeSinceStart = 0;
		_timeSinceLast = 0;
		EffectType = effectType;
		_duration = duration;
		_periodInterval = periodInterval;
	}

	public float TimeLeft {
		// Goes negative once elapsed time passes the duration. The controller compares it to
		// decide whether a new buffer of the same type replaces the stored one.
		get { return _duration - _timeSinceStart;}
	}

	public int EffectType {get; private set;}
	public float EffectValue {get; private set;}

	public void OnApply()
	{
		// OnFixedUpdate does nothing until this runs, so a buffer the controller rejects never
		// ticks.
		_isAlive = true;
	}

	public void OnFixedUpdate()
	{
		if (!_isAlive)
			return;

		// End is checked before the periodic tick. On the final step OnRemove runs, and an evoke
		// that is due on that same step still fires.
		_timeSinceStart += Time.fixedDeltaTime;
		CheckIfEnd();

		if (_periodInterval > 0) {
			_timeSinceLast += Time.fixedDeltaTime;
			CheckIfEvoke();
		}
	}

	private void CheckIfEvoke()
	{
		if (_timeSinceLast >= _periodInterval) {
			// Subtracting instead of resetting keeps the overshoot: with a 1 s interval and 1.02 s
			// elapsed, 0.02 s carries toward the next evoke. At most one evoke fires per step.
			_timeSinceLast -= _periodInterval;
			OnEvoke(GlobalEnum.BuffEvokeOccasion.Periodic);
		}
	}

	private void CheckIfEnd()
	{
		if (_timeSinceStart >= _duration) {
			OnRemove();
		}
	}

	public void OnEvoke(GlobalEnum.BuffEvokeOccasion occasion)
	{
	}

	/// <summary>
	/// buff结束时回调
	/// 需同技能处理方式调用控制器对应方法
	/// </summary>
	public void OnRemove()
	{
		//不论是否已经失活或者是被覆盖，结束的buff不属于controller视角下了，所以应通知controller删除
		_isAlive = false;
		
		// A buffer that is no longer the instance stored under its effect type, for example one
		// replaced by a longer buffer of that type, stops here. This keeps it from turning off the
		// state the newer buffer owns.
		if (!_teamBufferController.CheckIfAlive(this))
			return;

		// TerrainSlow takes no id. Types with no case are only dropped from the controller.
		switch(EffectType) {
		case (int)GlobalEnum.TeamBufferEffectType.Shield:
			_teamBufferController.SetShield(false, _id);
			break;
		case (int)GlobalEnum.TeamBufferEffectType.AttackAccel:
			_teamBufferController.SetAttackAccel(false, _id);
			break;
		case (int)GlobalEnum.TeamBufferEffectType.Magnet:
			_teamBufferController.SetMagnet(false, _id);
			break;
		case (int)GlobalEnum.TeamBufferEffectType.Frozen:
			_teamBufferController.SetFrozen(false, _id);
			break;
		case (int)GlobalEnum.TeamBufferEffectType.Paralysed:
			_teamBufferController.SetParalysed(false, _id);
			break;
		case (int)GlobalEnum.TeamBufferEffectType.Invulnerable:
			_teamBufferController.SetInvulnerable(false, _id);
			break;
		case (int)GlobalEnum.TeamBufferEffectType.SlowDown:
			_teamBufferController.SetSlowDown(false, _id);
			break;
		case (int)GlobalEnum.TeamBufferEffectType.TerrainSlow:
			_teamBufferController.SetTerrainSlow(false);
			break;
		default:
			break;
		}
		
		// Removal is queued, not immediate, because this is reached while the controller is
		// enumerating its dictionary.
		_teamBufferController.RemoveBuffer(this);
	}
}
