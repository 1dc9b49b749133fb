/*
 * Runs the single leader skill on top of the shared skill controller and exposes itself through a
 * static instance. A cast starts a cooldown read from the skill template. The cooldown counts down
 * only while the game is running, and IsCoolDown clears once it reaches zero. Getting targets
 * replays the FX and starts the cast. A hit plays the hit sound and invokes the effect delegate
 * registered for the hitter's grandparent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///   This Class is only for leader skill
/// </summary>
public class LeaderSkillController : SkillController
{
	public static LeaderSkillController Instance
	{
		get;
		private set;
	}

	public bool IsCoolDown
	{
		get;
		private set;
	}


	private Transform _fxRoot;
	
	private float _coolDownTime;
	private float _timeToCoolDown;

	public override void TryCastSkill ()
	{
		// The cooldown is armed before the base cast runs, so IsCoolDown is already true during
		// the cast.
		IsCoolDown = true;
		_timeToCoolDown = _coolDownTime;

		base.TryCastSkill ();
	}
	
	protected override void OnAwake()
	{
		LeaderSkillController.Instance = this;

		_fxRoot = transform.Find ("FX");
		_fxRoot.gameObject.SetActive(false);

		IsCoolDown = false;
	}

	protected override void SetCaster()
	{
		_isLeaderSkill = true;
		_casterType = GlobalEnum.CritterType.Hero;
	}

	protected override void GetDamage()
	{
		// Leader skills take their percentage from effectRatio and their cooldown from the same
		// template row.
		DamagePercentage = (float)_skillTemplate.effectRatio;
		_coolDownTime = (float)_skillTemplate.coolDown;
	}

	protected override void OnSkillCastStart()
	{
		base.OnSkillCastStart ();
		
		GlobalData.Instance.AddLeaderSkillCastTime (1);
	}
	
	public override void OnTargetGet (List<GameObject> targetList)
	{
		// The targets are stored before the FX and the cast start, so the cast works on this list.
		_targetSearchGot = targetList;

		PlayLeaderSkillFX ();
		OnSkillCastStart ();
	}

	public override void OnHitterHit(Transform hitter, List<GameObject> targetList)
	{
		PlayHitSfx ();

		// The key is the hitter's grandparent, which matches the key each effect component
		// registers with.
		_onHitTarget[hitter.parent.parent].Invoke (targetList);
	}

	private void PlayLeaderSkillFX()
	{
		// Turning the FX root off and back on makes its children enable again, so an effect still
		// playing restarts.
		if (_fxRoot.gameObject.activeInHierarchy)
			_fxRoot.gameObject.SetActive (false);

		_fxRoot.gameObject.SetActive (true);
	}

	protected override void OnUpdate()
	{
		if (IsCoolDown)
		{
			// The countdown pauses while the game is not running. With a 10 s cooldown, time spent
			// outside play adds nothing.
			if(GameController.Instance.IsGaming)
			{
				_timeToCoolDown -= Time.deltaTime;
				
				CheckIfCoolDownFinish ();
			}
		}
	}

	private void CheckIfCoolDownFinish()
	{
		if (_timeToCoolDown <= 0)
		{
			RefreshCoolDown ();
		}
	}

	protected override void OnSkillFinish()
	{
		base.OnSkillFinish ();
	}

	public void RefreshCoolDown()
	{
		IsCoolDown = false;
	}
}
