/*
 * Hosts the pop-up dialogs shown over other panels: not enough money, hero unlock, lottery
 * results, a purchase-wait overlay and a Google Play not-connected notice. Each Show or Set method
 * activates one child root. The unlock and lottery dialogs also force the "Info" FX layer on and
 * play effects at positions taken from their child transforms. Their confirm handlers hide the
 * root and turn that FX layer off again.
 */
using UnityEngine;
using UnityEngine.UI;
using static ConfigLoader;
using System.Collections.Generic;
using GlobalEnum;
using DataStructs;

public class UIControllerInfo : MonoBehaviour {
    public static UIControllerInfo Instance { get; private set; }

	private Transform _notEnoughMoneyRoot;
    private Transform _unlockHeroRoot;
    private Transform _lotteryRoot;
    private Transform _purchaseWaitRoot;
    private Transform _gpNotConnRoot;
	
    void Awake() {
        Instance = this;

        _notEnoughMoneyRoot = transform.Find("NotEnoughMoney");
        _unlockHeroRoot = transform.Find("UnlockHero");
        _lotteryRoot = transform.Find("Lottery");
        _purchaseWaitRoot = transform.Find("PurchaseWait");
        _gpNotConnRoot = transform.Find("GooglePlayNotConnected");

		// Every child starts hidden, including any beyond the five cached roots; the Find calls
		// run first, and Transform.Find also locates inactive children.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public void ShowNotEnoughMoney(string type) {
		_notEnoughMoneyRoot.gameObject.SetActive(true);
	}
	
	public void OnGoToShopClick() {
		_notEnoughMoneyRoot.gameObject.SetActive(false);

        UIControllerMenuTab.Instance.SetTabTo("Shop");

		UISoundController.Instance.PlaySFX(UISFX.UIClose);
	}
	
	public void OnCancelClick() {
		_notEnoughMoneyRoot.gameObject.SetActive(false);
		UISoundController.Instance.PlaySFX(UISFX.UIClose);
	}

    public void ShowUnlockHero() {
        _unlockHeroRoot.gameObject.SetActive(true);

        // The FX layer is forced on before the effects play at the hero dummy and title positions.
        UIFXController.Instance.ForceSetPanel("Info", true);
        UIFXController.Instance.PlayFXAt("Info", "Hero", _unlockHeroRoot.Find("Show/HeroDummy").position);
        UIFXController.Instance.PlayFXAt("Info", "NewHero", _unlockHeroRoot.Find("Show/HeroDummy").position);
        UIFXController.Instance.PlayFXAt("Info", "UnlockTitle", _unlockHeroRoot.Find("Title").position);
    }

    public void OnUnlockHeroConfirmClick() {
        _unlockHeroRoot.gameObject.SetActive(false);
        UIFXController.Instance.ForceSetPanel("Info", false);
        UISoundController.Instance.PlaySFX(UISFX.UIClose);
    }

    public void ShowLotteryResult(List<LotteryResult> lotteryResults) {
        _lotteryRoot.gameObject.SetActive(true);

        _lotteryRoot.GetComponent<UIInfoControllerLottery>().ShowLotteryResults(lotteryResults);
        UIFXController.Instance.ForceSetPanel("Info", true);
        UIFXController.Instance.PlayFXAt("Info", "UnlockTitle", _lotteryRoot.Find("Title").position);
    }

    public void OnLotteryConfirmClick() {
        _lotteryRoot.gameObject.SetActive(false);
        UIFXController.Instance.ForceSetPanel("Info", false);
        UISoundController.Instance.PlaySFX(UISFX.UIClose);
    }
    
    public void SetPurchaseWait(bool isActive) {
        _purchaseWaitRoot.gameObject.SetActive(isActive);
    }

    public void ShowGooglePlayNotConnected() {
        // Toggling the notice off and back on restarts its enable behaviour when it is requested
        // while already visible.
        if (_gpNotConnRoot.gameObject.activeInHierarchy) {
            _gpNotConnRoot.gameObject.SetActive(false);
        }
        _gpNotConnRoot.gameObject.SetActive(true);
    }
}
