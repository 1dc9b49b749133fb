/*
 * Turns on the leader's attack acceleration under this skill's id whenever the effect's group is
 * hit, ignoring the target list, and then reports the effect as executed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackBoost : MonoBehaviour
{
	private SkillController _skillController;
	
	void Awake()
	{
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController> ();
		
		_skillController.AttachHitTargetDelegate (transform.parent.parent, OnHitTarget);
	}
	
	private void OnHitTarget(List<GameObject> targetList)
	{
		HeroLeaderController.Instance.SetAttackAccel (true, _skillController.Id);

		_skillController.OnEffectorExecuted (transform.parent.parent);
	}
}
