/*
 * When the owning skill activates its hitters, gathers one object from each active child of the
 * stage's active monster root, ignoring the list it is given, plays the cast sound and reports
 * them all as hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllEnemyLeader : MonoBehaviour {

	SkillController _skillController;

	void Awake() {
		_skillController = transform.parent.parent.parent.parent.GetComponent<SkillController>();
		_skillController.AttachHitterActiveDelegate(ReturnAllEnemyLeader);
	}

	Transform _activeMonsterRoot;
	List<GameObject> _targetList = new List<GameObject>();
	void ReturnAllEnemyLeader(List<GameObject> targetlist) {
		_activeMonsterRoot = StageController.Instance.GetActiveMonsterRoot();
		_targetList.Clear();
		for (int a = 0; a < _activeMonsterRoot.childCount; a++) {
			if (_activeMonsterRoot.GetChild(a).gameObject.activeInHierarchy) {
				// Each active child must hold its target under its own first child's first child.
				_targetList.Add(_activeMonsterRoot.GetChild(a).GetChild(0).GetChild(0).gameObject);
			}
		}

		_skillController.PlayCastSfx();
		_skillController.OnHitterHit(transform, _targetList);
	}
}
