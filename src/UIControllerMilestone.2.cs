using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// Milestone list screen; Awake caches one element per child under List/Content, so the child order
/// sets which milestone id each row shows.
/// </summary>
public class UIControllerMilestone : MonoBehaviour {
	public static UIControllerMilestone Instance { get; set; }

	private List<UIControllerMilestoneListElement> _listElemens = new List<UIControllerMilestoneListElement>();
	private Transform _listRoot;
	private int _lastClaimedIndex;
	private RectTransform _scrollRectTrans;
	private Vector2 _contentAnchoredPosition;


	///////////////////////////////  lifecycle   ///////////////////////////////

	void Awake () {
		Instance = this;

		_listRoot = this.transform.Find("List/Content");
		_scrollRectTrans = this.transform.Find("List").GetComponent<RectTransform>();
		_contentAnchoredPosition = _listRoot.GetComponent<RectTransform>().anchoredPosition;

		for (int i = 0; i < _listRoot.childCount; i++) {
			_listElemens.Add(_listRoot.GetChild(i).GetComponent<UIControllerMilestoneListElement>());
		}
	}


	void Start () {

	}

	private void OnEnable () {
		for (int i = 0; i < _listElemens.Count; i++) {
			// Milestone ids are 1-based, so child i shows milestone i+1.
			_listElemens[i].InitPanel(i+1);
		}
	}


	///////////////////////////////  events   ///////////////////////////////	

	public void OnClaimButtonClick (int id) {
		ConfigLoader.Milestone template = ConfigLoader.GetMilestone(id);

		// A hero the player already holds fragments of gets the whole amount as fragments;
		// otherwise the hero is queued for the reveal screen and unlocked, and the rest becomes
		// single fragments. Example: amount 3 for a new hero gives one unlock plus 2 fragments.
		for (int i = 0; i < template.rewardHeroIdList.Length; i++) {
			var heroFragment = GlobalData.Instance.GetHeroFragment(template.rewardHeroIdList[i]);
			if (heroFragment > 0) {
				GlobalData.Instance.AddHeroFragment(template.rewardHeroIdList[i], template.rewardAmountList[i]);
			} else {
				GlobalData.Instance.AddHeroFromLottery(template.rewardHeroIdList[i]);
				GlobalData.Instance.UnlockHero(template.rewardHeroIdList[i]);
				for (int j = 1; j < template.rewardAmountList[i]; j++) {
					GlobalData.Instance.AddHeroFragment(template.rewardHeroIdList[i], 1);
				}
			}
		}

		AchievementCenter.Instance.ClaimMilestone(id);

		// Shifts the content by 200 units per claimed row so the next unclaimed row sits where the
		// claimed one was.
		_listRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(_contentAnchoredPosition.x, _contentAnchoredPosition.y + 200 * _lastClaimedIndex);

		_listElemens[_lastClaimedIndex].RefreshPanel(id);
		// _lastClaimedIndex only moves while a next milestone exists, so after the last one it
		// stays on the final row.
		if (id < ConfigLoader.GetMilestoneCount()) {
			_lastClaimedIndex = id;
		}

		UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.NewHero);
		
		UIController.Instance.CloseAndOpenPanel("Milestone", new string[2] { "NewHero", "Milestone" });
	}

}
