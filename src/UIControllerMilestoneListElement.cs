/*
 * Shows one milestone row. InitPanel hides the row when the id is past the configured count or
 * already claimed; otherwise it fills the stage requirement, enables Claim once the milestone is
 * reached, and fills portrait slots from the reward lists. Claim clicks go to
 * UIControllerMilestone, and RefreshPanel repeats only the two hide checks.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIControllerMilestoneListElement : MonoBehaviour {
	private Text _reqText;
	private Transform _portraitsRoot;
	private Button _claimButton;

	private ConfigLoader.Milestone _template;

	private Transform _targetPortrait;


	///////////////////////////////  lifecycle   ///////////////////////////////
	private void Awake () {
		_reqText = this.transform.Find("Req").GetComponent<Text>();
		_portraitsRoot = this.transform.Find("Portraits");
		// The Button is added at runtime, so Claim has no click handler until InitPanel attaches
		// one.
		_claimButton = this.transform.Find("Claim").gameObject.AddComponent<Button>();
	}


	///////////////////////////////  methods   ///////////////////////////////
	public void InitPanel (int id) {
		if (id > ConfigLoader.GetMilestoneCount()) {
			this.gameObject.SetActive(false);
			return;
		} 
		if (AchievementCenter.Instance.IsMilestoneClaimed(id)) {
			this.gameObject.SetActive(false);
			return;
		}


		_template = ConfigLoader.GetMilestone(id);

		_reqText.text = "reach stage " + _template.stageCount;

		// The id is compared with the highest reached milestone: if 3 is reached, rows 1 to 3 are
		// enabled and row 4 is not.
		_claimButton.interactable = id <= AchievementCenter.Instance.GetMilestoneReached();

		// Clearing first stops a reused row from also firing an earlier id's claim.
		_claimButton.onClick.RemoveAllListeners();
		_claimButton.onClick.AddListener(() => {
			OnClaimButtonClick(id);
		});

		for (int i = 0; i < _portraitsRoot.childCount; i++) {
			_targetPortrait = _portraitsRoot.GetChild(i);

			// Slots past the reward count are hidden. Each shown slot expects child 0 to be an
			// image, child 1 a name and child 2 an amount, with amounts read at the same index as
			// hero ids.
			if (i >= _template.rewardHeroIdList.Length) {
				_targetPortrait.gameObject.SetActive(false);
			} else {
				_targetPortrait.GetChild(0).GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(_template.rewardHeroIdList[i]);
				_targetPortrait.GetChild(1).GetComponent<Text>().text = GlobalMethods.GetHeroNameByQuality(_template.rewardHeroIdList[i]);
				_targetPortrait.GetChild(2).GetComponent<Text>().text = "x " + _template.rewardAmountList[i];
			}
		}
	}

	private void OnClaimButtonClick(int id) {
		UIControllerMilestone.Instance.OnClaimButtonClick(id);
	}

	public void RefreshPanel(int id) {
		if (id > ConfigLoader.GetMilestoneCount ()) {
			this.gameObject.SetActive (false);
			return;
		} 
		if (AchievementCenter.Instance.IsMilestoneClaimed (id)) {
			this.gameObject.SetActive (false);
			return;
		}
	}
}
