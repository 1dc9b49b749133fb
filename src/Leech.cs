/*
 * On each hit, damages every hit hero or critter by the skill's Damage and then heals someone,
 * once per target. The healed one is either the caster or the hero with the lowest HP proportion,
 * depending on the inspector choice. The heal is the damage times leechProportion, floored. For
 * example, damage 25 with proportion 0.3 heals 7.
 */
using UnityEngine;
using System.Collections.Generic;

public class Leech : MonoBehaviour
{
	public LeechTargetType leechTarget;
	public float leechProportion;

	private SkillController _skillController;

	private List<GameObject> _heroList;

	private float _minHpProportion = -1f;
	private float _tempHpProportion;

	private GameObject _leechTarget;

	void Awake()
	{
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController> ();
		
		_skillController.AttachHitTargetDelegate (transform.parent.parent, OnHitTarget);
	}
	
	private void OnHitTarget(List<GameObject> targetList)
	{
		for (int i = 0; i < targetList.Count; i++)
		{
			switch (targetList[i].layer)
			{
			case Global.LAYER_HERO:
				targetList[i].GetComponent<HeroController>().Damage(_skillController.Damage, true);
				break;
				
			case Global.LAYER_CRITTER:
				targetList[i].GetComponent<MonsterController>().Damage(_skillController.Damage, true);
				break;
			}

			switch (leechTarget)
			{
			case LeechTargetType.Caster:
				_skillController.Caster.GetComponent<HeroController>().Heal(Mathf.FloorToInt(_skillController.Damage* leechProportion), true);
				break;

			case LeechTargetType.LeastHpInHeroes:

				_heroList = HeroLeaderController.Instance.GetHeroList ();

				// The minimum is reset for each target, so every heal picks the currently weakest
				// hero again.
				_minHpProportion = -1f;

				for (int j = 0; j < _heroList.Count; j++)
				{
					_tempHpProportion = _heroList[j].GetComponent<HeroController>().GetHpInProportion();

					// A negative value means no hero has been seen yet, and the first one becomes
					// the candidate.
					if(_minHpProportion < 0)
					{
						_minHpProportion = _tempHpProportion;
						_leechTarget = _heroList[j];
						continue;
					}

					// Strictly less keeps the earlier hero on ties. For proportions 0.4, 0.2 and
					// 0.2, the second hero is chosen.
					if(_tempHpProportion < _minHpProportion)
					{
						_minHpProportion = _tempHpProportion;
						_leechTarget = _heroList[j];
					}
				}

				_leechTarget.GetComponent<HeroController>().Heal(Mathf.FloorToInt(_skillController.Damage* leechProportion), true);
				break;
			}
		}

		_skillController.OnEffectorExecuted (transform.parent.parent);
	}
}
