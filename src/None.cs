/*
 * Each time it is enabled, reports an empty target list to the skill controller two levels up,
 * then switches itself off.
 */
using UnityEngine;
using System.Collections.Generic;

public class None : MonoBehaviour
{
	private SkillController _skillController;
	
	void Awake()
	{
		_skillController = transform.parent.parent.GetComponent<SkillController>();
	}

	void OnEnable()
	{
		SendTargetListToSkillController();
	}

	private void SendTargetListToSkillController()
	{
		_skillController.OnTargetGet(new List<GameObject>());

		gameObject.SetActive(false);
	}
}
