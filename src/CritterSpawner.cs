/*
 * Reveals hidden team members one at a time as the team covers ground. Update accrues distance at
 * the team's walk speed, showing the next member whose model is inactive per critterGap of
 * distance, and disables itself once none remain.
 */
using UnityEngine;

public class CritterSpawner : MonoBehaviour {
	Transform _teamRoot;

	float _accumDistance = 0;
	void Awake() {
		_teamRoot = transform.parent.Find("Team");
	}

	void OnEnable() {
		Reset();
	}
	
	void Update () {
		if (!GameController.Instance.IsGaming) {
			return;
		}
		// The monster layer marks a monster team, which uses its first member's speed; otherwise the hero
		// leader's speed is used, and nothing accrues without a leader.
		if (gameObject.layer != Global.LAYER_CRITTER) {
			if (HeroLeaderController.Instance.GetLeader() == null) {
				return;
			}
			_accumDistance += HeroLeaderController.Instance.GetLeader().GetComponent<HeroController>().GetWalkSpeed() * Time.deltaTime;
		}
		else {
			_accumDistance += transform.GetChild(0).GetComponent<MonsterController>().GetWalkSpeed() * Time.deltaTime;
		}
		CheckIfShowNext();
	}

	public void Reset() {
		_accumDistance = 0;
	}

	void CheckIfShowNext() {
		if (_accumDistance >= GlobalData.Instance.critterGap) {
			// Keeping the remainder holds the spacing steady: gap 2 and 2.3 accumulated leaves
			// 0.3. At most one member appears per frame.
			_accumDistance -= GlobalData.Instance.critterGap;
			ShowNextCritter();
		}
	}

	void ShowNextCritter() {
		if (_teamRoot.childCount == 0) {
			FinishSpawn();
		}
		for (int i = 0; i < _teamRoot.childCount; i++) {
			// An inactive first child marks a member hidden by HideCritter.
			if (!_teamRoot.GetChild(i).GetChild(0).gameObject.activeInHierarchy) {
				_teamRoot.GetChild(i).GetComponent<CritterController>().ShowCritter();
				return;
			}
		}
		FinishSpawn();
	}

	void FinishSpawn() {
		enabled = false;
	}

}
