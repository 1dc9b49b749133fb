/*
 * Deals the skill's flat damage to each hit hero or critter with the flag set to true, unlike the
 * plain damage effect. Other layers are skipped, and execution is then reported to the skill.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageSpec : MonoBehaviour
{
	private SkillController _skillController;
	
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
		}

		_skillController.OnEffectorExecuted (transform.parent.parent);
	}
}
