/*
 * Adds one random hero to the leader's team whenever this effect's group is hit, ignoring the
 * target list, and then tells the skill that the effect has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddHero : MonoBehaviour
{
	private SkillController _skillController;

	void Awake()
	{
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController> ();

		_skillController.AttachHitTargetDelegate (transform.parent.parent, OnHitTarget);
	}

	private void OnHitTarget(List<GameObject> targetList)
	{
		HeroLeaderController.Instance.AddRandomHero ();

		_skillController.OnEffectorExecuted (transform.parent.parent);
	}
}
