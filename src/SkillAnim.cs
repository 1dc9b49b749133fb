/*
 * Lets several listeners subscribe to a skill animation event and calls all of them when OnSkill
 * fires. With no listeners it does nothing.
 */
using UnityEngine;

public class SkillAnim : MonoBehaviour
{
	private SkillAnimDelegate _onSkillAnim;

	public delegate void SkillAnimDelegate();

	public void AttachSkillAnimDelegate(SkillAnimDelegate del)
	{
		_onSkillAnim += del;
	}

	public void OnSkill()
	{
		if(_onSkillAnim!=null)
		{
			_onSkillAnim();
		}
	}
}
