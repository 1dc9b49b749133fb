/*
 * On hitter activation, plays the cast sound and reports as hit the active searcher's target list,
 * or the given list when no searcher is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllSearchTarget : MonoBehaviour {

	SkillController _skillController;
	void Awake() {
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ReturnAllTarget);
	}
	void ReturnAllTarget(List<GameObject> target) {
		_skillController.PlayCastSfx();
		_skillController.OnHitterHit(transform, _skillController.GetTargetListFromSearcher(target));
	}
}
