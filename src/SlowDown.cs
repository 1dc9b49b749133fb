/*
 * Slows each hit hero or critter under this skill's id through its controller and ignores other
 * layers. The skill is then told this effect has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlowDown : MonoBehaviour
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
				targetList[i].GetComponent<HeroController>().OnSlowDown(true, _skillController.Id);
				break;
				
			case Global.LAYER_CRITTER:
				targetList[i].GetComponent<MonsterController>().OnSlowDown(true, _skillController.Id);
				break;
			}
		}

		_skillController.OnEffectorExecuted (transform.parent.parent);
	}
}
