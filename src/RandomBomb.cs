using UnityEngine;
using System;
using System.Collections.Generic;

public class RandomBomb : Canon
{
	/// <summary>
	/// Ignores the list and aims at the hero leader's position, offset by a random -50 to 50 on x
	/// and on z.
	/// </summary>
	protected override Vector3 GetTargetPos(List<GameObject> targetList)
	{
		return HeroLeaderController.Instance.transform.position + new Vector3(-50f + UnityEngine.Random.value * 100f, 0, -50f + UnityEngine.Random.value * 100f);
	}

}
