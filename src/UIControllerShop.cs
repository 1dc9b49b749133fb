/*
 * Handles purchases of shop entries by config index. The price type decides whether an item is
 * granted free, after a coin charge, or after a diamond confirmation, and the item type decides
 * what is granted. It also shows the gem count and owns the Info children that UIControllerShopBg
 * hands to lottery rows through ResetInfo and GetInfo. Several refresh and confirm methods have
 * empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIControllerShop : MonoBehaviour {
	public static UIControllerShop Instance { get; private set; }

	private Transform _targetPanel;
	private ConfigLoader.Shop _shopTemplate;
	private ConfigLoader.Lottery _lotteryTemplate;
	private int _heroFragmentId;
	private Dictionary<int, int> _heroFragmentDic = new Dictionary<int, int>();
	private List<int> _heroFragmentDicKeys;
	private int _fragmentReq;
	private List<DataStructs.LotteryResult> _lotteryResults = new List<DataStructs.LotteryResult>();
	private Dictionary<int, int> _heroReqDic = new Dictionary<int, int>();
	private List<int> _heroTempList = new List<int>();
	private Text _gemValue;
	private Transform _infoRoot;


	private void Awake () {
		Instance = this;

		_gemValue = this.transform.Find("Gem/Value").GetComponent<Text>();
		_infoRoot = this.transform.Find("Info");
	}

	private void Start () {
		
	}

	private void OnEnable () {
		// A zero amount leaves the coin balance unchanged.
		GlobalData.Instance.ModCoin(0);
	}

	//////////////////////////////////////////////////
	///////////////////  methods   ///////////////////
	//////////////////////////////////////////////////
	private void RefreshPanels () {
	}

	private void RefreshPanelShowStates () {
	}

	private void RefreshPanelShowState (int index) {
		_shopTemplate = ConfigLoader.GetShop(index);

		// Hero entries (item type 2) are hidden once the hero whose id is held in itemAmount has
		// level 0 or above.
		if (_shopTemplate.itemType == 2 && GlobalData.Instance.GetHeroState(_shopTemplate.itemAmount).Level >= 0) {
			_targetPanel.gameObject.SetActive(false);
			return;
		}
	


	}

	//////////////////   events   //////////////////
	public void OnPurchaseButtonClick (int index) {
 		// Unlike UIControllerShopBg, this passes the index to GetShop unchanged.
 		_shopTemplate = ConfigLoader.GetShop(index);

 		switch (_shopTemplate.priceType) {
 		case 10: 
 			AddShopItem();
 			break;
 		case -1:
 			AddShopItem();
 			break;
		case 0:
			// If ModCoin returns false, the purchase ends with nothing granted. Price types 10 and
			// -1 grant the item without any charge here.
			if (!GlobalData.Instance.ModCoin(-_shopTemplate.priceValue)) return;
			AddShopItem();
			break;
		case 1:
			ShowDiamondConfirm();
			break;
		}
	}

	private void AddShopItem () {
		switch (_shopTemplate.itemType) {
		case 0:
			GlobalData.Instance.ModCoin(_shopTemplate.itemAmount);
			break;
		case 1:
			GlobalData.Instance.ModDiamond(_shopTemplate.itemAmount);
			break;
		case 2:
			// For item type 2, itemAmount is a hero id rather than a count.
			GlobalData.Instance.UnlockHero(_shopTemplate.itemAmount);
			RefreshPanelShowStates();
			UIControllerInfo.Instance.ShowUnlockHero();
			break;
		case 3:
			UIControllerInfo.Instance.ShowLotteryResult(_lotteryResults);
			break;
		}
	}

	private void ShowDiamondConfirm () {
		RefreshDiamondConfirm();
		UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.UIOpen);
	}

	private void RefreshDiamondConfirm () {
		
	}

	public void OnDiamondConfirmClick () {

	}

	public void OnDiamondCancelClick () {

	}

	/// <summary>
	/// Returns true as soon as any result has type 3; an empty list returns false.
	/// </summary>
	private bool HasHeroFragment (List<DataStructs.LotteryResult> lotteryResults) {
		if (lotteryResults.Count > 0) {
			for (int i = 0; i < lotteryResults.Count; i++) {
				if (lotteryResults[i].type == 3) {
					return true;
				}
			}
		}
		return false;
	}

	//////////////////////////////////////////////////
	///////////////////   events   ///////////////////
	//////////////////////////////////////////////////

	public void OnHomeButtonClick () {
		UIController.Instance.CloseAndOpenPanel("Shop", "Main");
		UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.UIClose);
	}

	public void RefreshGem (long value) {
		_gemValue.text = value.ToString();
	}

	public void ResetInfo () {
		for (int i = 0; i < _infoRoot.childCount; i++) {
			_infoRoot.GetChild(i).gameObject.SetActive(false);
		}
	}

	// hack
	public Transform GetInfo (int index) {
		// The index must be below the Info child count. UIControllerShopBg passes one index per
		// lottery row, in order, starting at 0.
		return _infoRoot.GetChild(index);
	}

}
