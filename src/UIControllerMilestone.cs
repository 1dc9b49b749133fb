/*
 * Lists milestone rewards and handles claims. Awake collects the element components in child order
 * and remembers the content's starting anchored position. Each enable initialises the elements
 * with 1-based indexes, and each claim refreshes them after AchievementCenter records it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIControllerMilestone : MonoBehaviour {

    public static UIControllerMilestone Instance {get; private set;}

    private List<UIControllerMilestoneListElement> _listElements = new List<UIControllerMilestoneListElement>();
    private Transform _listRoot;
    private int _lastClaimedIndex;
    private RectTransform _scrollRectTrans;
    private Vector2 _contentAnchoredPosition;

    void Awake() {
        Instance = this;

        _listRoot = transform.Find("List/Content");
        _scrollRectTrans = this.transform.Find("List").GetComponent<RectTransform>();
        _contentAnchoredPosition = _listRoot.GetComponent<RectTransform>().anchoredPosition;

        for (int i = 0; i < _listRoot.childCount; i++) {
            _listElements.Add(_listRoot.GetChild(i).GetComponent<UIControllerMilestoneListElement>());
        }
    }

    private void OnEnable () {
        InitPanels();
    }
    
    private void InitPanels() {
        for (int i = 0; i < _listElements.Count; i++) {
            _listElements[i].InitPanel(i + 1);
        }
    }

    private void RefreshPanels() {
        for (int i = 0; i < _listElements.Count; i++) {
            _listElements[i].RefreshPanel(i + 1);
        }
    }
	
    public void OnReturnButtonClick() {
        UIController.Instance.ClosePanel("Milestone", false);
        UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.UIClose);
    }

    public void OnClaimButtonClick(int id) {
        // Sets the claimed bit, grants the reward heroes and opens the new-hero screen.
        AchievementCenter.Instance.OnMilestoneClaim(id);

        // Scrolls from the starting position by 200 units per index of the previous claim, so a
        // last claimed index of 2 moves the content up 400; the index is updated only afterwards.
        _listRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(_contentAnchoredPosition.x, _contentAnchoredPosition.y + 200 * _lastClaimedIndex);

        RefreshPanels();
        // The index advances only while id is below the milestone count, so claiming the last
        // milestone keeps the earlier offset.
        if (id < ConfigLoader.GetMilestoneCount()) {
            _lastClaimedIndex = id;
        }

        UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.NewHero);
    }
}
