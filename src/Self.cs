/*
 * On each enable, reports a new list holding only the caster's GameObject to the skill controller,
 * then switches itself off until it is enabled again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Self : MonoBehaviour
{
	private SkillController _skillController;

	private List<GameObject> _result;
	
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
		_result = new List<GameObject>();
		_result.Add(_skillController.Caster.gameObject);

		_skillController.OnTargetGet(_result);

		gameObject.SetActive(false);
	}
}
