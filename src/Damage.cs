/*
 * Deals the skill's flat damage to each hit object on the hero or critter layer, through that
 * object's hero or monster controller, with the flag false. Objects on other layers are skipped.
 * The skill is told afterwards that this effect ran.
 */
using UnityEngine;
using System.Collections.Generic;

public class Damage : MonoBehaviour
{
	private SkillController _skillController;

	void Awake()
	{
		// The skill controller sits four levels up. The effect registers under its own grandparent
		// and reports execution with that same key.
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
				targetList[i].GetComponent<HeroController>().Damage(_skillController.Damage, false);
				break;
				
			case Global.LAYER_CRITTER:
				targetList[i].GetComponent<MonsterController>().Damage(_skillController.Damage, false);
				break;
			}		
		}

		_skillController.OnEffectorExecuted (transform.parent.parent);
	}
}
