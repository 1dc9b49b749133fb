/*
 * Applies percentage damage from the skill's DamagePercentage to each hit hero or critter, with
 * the flag false, skipping other layers. The effect is then reported as executed under its
 * grandparent key.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageInProportion : MonoBehaviour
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
				// The percentage is passed on unchanged. For a leader skill it comes from the
				// template's effectRatio.
				targetList[i].GetComponent<HeroController>().DamageInPercentage(_skillController.DamagePercentage, false);
				break;
				
			case Global.LAYER_CRITTER:
				targetList[i].GetComponent<MonsterController>().DamageInPercentage(_skillController.DamagePercentage, false);
				break;
			}
		}

		_skillController.OnEffectorExecuted (transform.parent.parent);
	}
}
