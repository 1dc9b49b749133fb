using UnityEngine;
using UnityEngine.UI;

public class UIControllerMilestone : MonoBehaviour {

    public static UIControllerMilestone Instance {get; private set;}

    private Transform _listRoot;

    void Awake() {
        Instance = this;

        _listRoot = transform.Find("List/Content");
    }

    // Use this for initialization
    void Start () {
        // Elements are numbered from 1 in child order, so list order decides each milestone id.
        InitPanels();
    }
    
    private void InitPanels() {
        for (int i = 0; i < _listRoot.childCount; i++) {
            _listRoot.GetChild(i).GetComponent<UIControllerMilestoneListElement>().InitPanel(i + 1);
        }
    }

    private void RefreshPanels() {
        for (int i = 0; i < _listRoot.childCount; i++) {
            _listRoot.GetChild(i).GetComponent<UIControllerMilestoneListElement>().RefreshPanel(i + 1);
        }
    }
	
    public void OnReturnButtonClick() {
        UIController.Instance.ClosePanel("Milestone", false);
        UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.UIClose);
    }

    public void OnClaimButtonClick(int id) {
        AchievementCenter.Instance.OnMilestoneClaim(id);
        // Every element refreshes after a claim since one claim can change the states of others.
        RefreshPanels();
    }
}
