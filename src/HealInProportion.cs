/*
 * Heals each hit hero or critter by the skill's DamagePercentage through HealInPercentage, with
 * the flag true, and skips other layers. Execution is then reported under the effect's
 * grandparent.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealInProportion : MonoBehaviour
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
				targetList[i].GetComponent<HeroController>().HealInPercentage(_skillController.DamagePercentage, true);
				break;
				
			case Global.LAYER_CRITTER:
				targetList[i].GetComponent<MonsterController>().HealInPercentage(_skillController.DamagePercentage, true);
				break;
			}
		}

		_skillController.OnEffectorExecuted (transform.parent.parent);
	}
}
