/*
 * Builds and refreshes the shop's 3D list. AttachShopModels maps each row i under List/Content to
 * shop config id i+1, attaches a model and terrain for each row by item type, and hides rows past
 * the configured count. RefreshShopList then wires each row's price button by price type.
 * Purchases charge coins or start a store purchase, and AddShopItem grants the item; lottery items
 * draw heroes by weight into GlobalData.HeroFromLottery and open the NewHero panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIControllerShopBg : MonoBehaviour {
	public static UIControllerShopBg Instance { get; private set; }

	public Sprite[] bgs;

	private Transform _listRoot;
	private List<Transform> _heroList; 
	private List<Transform> _terrainList; 

	private int _r;
	private ConfigLoader.Shop _template;
	private int _targetHeroQuality;

	void Awake () {
		Instance = this;

		_listRoot = this.transform.Find("List/Content");
	}


	/// <summary>
	/// Set by AttachShopModels. Until it runs this is 0, and RefreshShopList hides every row.
	/// </summary>
	private int _shopCount;
	private UIShopModelDummy _targetShopModelDummy;
	private int _infoIndex;
	public void AttachShopModels () {
		_heroList = UIModelController.Instance.GetHeroPoolList();
		_terrainList = UIModelController.Instance.GetTerrainList();

		_shopCount = ConfigLoader.GetShopCount();

		// reset _infoRoot
		UIControllerShop.Instance.ResetInfo();

		// Counts lottery rows, so the nth lottery row gets Info child n.
		_infoIndex = 0;

		for (int i = 0; i < _listRoot.childCount; i++) {
			if (i < _shopCount) {
				_listRoot.GetChild(i).gameObject.SetActive(true);

				_template = ConfigLoader.GetShop(i+1);

				_targetShopModelDummy = _listRoot.GetChild(i).GetComponent<UIShopModelDummy>();

				///////////////////////////  init lottery and attach models   ///////////////////////////
				switch(_template.itemType) {
				case 5:
					_targetShopModelDummy.AttachTargetModel(UIModelController.Instance.GetShopItem(0), false, 0);
					break;
				case 3:
					// init info
					_targetShopModelDummy.AttachInfo(UIControllerShop.Instance.GetInfo(_infoIndex));
					_infoIndex++;

					///// init lottery
					// traverse to get _targetHeroQuality
					_targetHeroQuality = ConfigLoader.GetLotteryList(_template.itemTypePara)[ConfigLoader.GetLotteryList(_template.itemTypePara).Count-1].para;

					// pick a hero by _targetHeroQuality
					_r = ConfigLoader.GetHeroesInQuality(_targetHeroQuality)[UnityEngine.Random.Range(0, ConfigLoader.GetHeroesInQuality(_targetHeroQuality).Count)];

					// The list is indexed by id minus one: id 4 uses _heroList[3].
					_targetShopModelDummy.AttachTargetModel(_heroList[_r-1], true, _r);					
					break;
				case 0:
					// coin bag	
					_targetShopModelDummy.AttachTargetModel(UIModelController.Instance.GetShopItem(i-3), false, 0);
					break;
				default:

					break;
				}

				// Row i always takes terrain i, so the terrain list needs at least as many entries
				// as there are visible rows.
				_targetShopModelDummy.AttachTargetTerrain(_terrainList[i]);

				_targetShopModelDummy.SetNameAndDesc(_template.name, _template.desc);
				_targetShopModelDummy.SetBg(bgs[_template.bg]);
			} else {
				_listRoot.GetChild(i).gameObject.SetActive(false);
			}
		}

		RefreshShopList();
	}


	private string[] _skuDetail;
	public void RefreshShopList () {
		if (!this.gameObject.activeInHierarchy) return;

		for (int i = 0; i < _listRoot.childCount; i++) {
			// hack coin doubler ad free
			if (i==0 && GlobalData.Instance.CoinRate > 1) {
				_listRoot.GetChild(i).gameObject.SetActive(false);
				UIModelController.Instance.GetShopItem(i).gameObject.SetActive(false);
				UIModelController.Instance.GetTerrainList()[i].gameObject.SetActive(false);
			} else if (i < _shopCount) {
				_listRoot.GetChild(i).gameObject.SetActive(true);

				_template = ConfigLoader.GetShop(i+1);

				_targetShopModelDummy = _listRoot.GetChild(i).GetComponent<UIShopModelDummy>();

				// A C# for-loop variable is shared across iterations, so each lambda captures this
				// per-row copy; capturing i would give every click the loop's final value.
				int _theIndex = i;

				switch (_template.priceType) {
				case 0:
					_targetShopModelDummy.transform.Find("Gem").gameObject.SetActive(true);
					_targetShopModelDummy.transform.Find("Cash").gameObject.SetActive(false);
					_targetShopModelDummy.transform.Find("Video").gameObject.SetActive(false);
					_targetShopModelDummy.transform.Find("Gem").GetComponent<Button>().onClick.RemoveAllListeners();
					_targetShopModelDummy.transform.Find("Gem").GetComponent<Button>().onClick.AddListener(() => {
						OnPurchaseButtonClick(_theIndex);
					});
					_targetShopModelDummy.SetGemValue(_template.priceValue.ToString());
					break;
				case -1:
					_targetShopModelDummy.transform.Find("Gem").gameObject.SetActive(false);
					_targetShopModelDummy.transform.Find("Cash").gameObject.SetActive(true);
					_targetShopModelDummy.transform.Find("Video").gameObject.SetActive(false);
					_targetShopModelDummy.transform.Find("Cash").GetComponent<Button>().onClick.RemoveAllListeners();
					_targetShopModelDummy.transform.Find("Cash").GetComponent<Button>().onClick.AddListener(() => {
						OnPurchaseButtonClick(_theIndex);
					});
					// In billing test mode the configured priceValue is shown; otherwise element 2
					// of the SKU details array is used as the price text.
					if (GlobalData.Instance.noBillingTest) {
						_targetShopModelDummy.SetCashValue(string.Format("{0:0.00}", _template.priceValue));
					} else {
						_skuDetail = AndroidMessager.Instance.GetSkuDetailsBySku(_template.sku);
						_targetShopModelDummy.SetCashValue(string.Format("{0:0.00}", _skuDetail[2]));
					}
					break;
				default:

					break;
				}
			} else {
				_listRoot.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	public void OnPurchaseButtonClick (int index) {
		// Rows are numbered from 0 and shop ids from 1, so row 0 buys shop id 1.
		_template = ConfigLoader.GetShop(index+1);

		switch(_template.priceType) {
		case 10:
			AddShopItem(index+1);
			break;
		case -1:
			// Cash items only start the store purchase here; this method grants nothing for them.
			UIControllerInfo.Instance.SetPurchaseWait(true);
			AndroidMessager.Instance.StartPurchase(_template.sku);	
			break;
		case 0:
			if (!GlobalData.Instance.ModCoin(-_template.priceValue)) return;
			AddShopItem(index+1);
			break;
		}

		RefreshShopList();
	}

	public void AddShopItem (int id) {
		_template = ConfigLoader.GetShop(id);

		switch (_template.itemType) {
		case 0:
			GlobalData.Instance.ModCoin(_template.itemAmount);
			break;
		case 1:
			GlobalData.Instance.ModDiamond(_template.itemAmount);
			break;
		case 3:
			// Setting the source to "Shop" makes NewHero return to this panel once its queue is
			// empty.
			DrawLottery(_template.itemTypePara, _template.itemAmount);
			GlobalData.Instance.SetNewHeroSource("Shop");
			UIController.Instance.CloseAndOpenPanel("Shop", "NewHero");
			NoticeCenter.Instance.CheckHeroNotice(true);
			break;
		case 5:
			GlobalData.Instance.ActivateCoinDoubler();
			_listRoot.GetChild(0).gameObject.SetActive(false);
			break;
		}
		RefreshShopList();
	}

	// draw lottery, unlock hero, combine
	private List<ConfigLoader.Lottery> _lotteryList;
	private ConfigLoader.Lottery _lotteryTemplate;
	private int _rLottery;
	private int _sumWeight;
	private List<int> _heroIdList;
	/// <summary>
	/// Each draw picks a lottery entry by weight, then a random hero of that entry's quality, and
	/// queues the hero. It unlocks the hero if its level is 0 or below, or otherwise adds one
	/// fragment.
	/// </summary>
	private void DrawLottery (int subLottery, int amount) {
		_lotteryList = ConfigLoader.GetLotteryList(subLottery);
		_sumWeight = ConfigLoader.GetSumWeight(subLottery);
		for (int i = 0; i < amount; i++) {
			// draw a hero with _sumWeight in _lotteryList
			_rLottery = UnityEngine.Random.Range(0, _sumWeight);

			_lotteryTemplate = GetLotteryTemplate(_lotteryList, _rLottery);

			_heroIdList = ConfigLoader.GetHeroesInQuality(_lotteryTemplate.para);

			GlobalData.Instance.AddHeroFromLottery(_heroIdList[UnityEngine.Random.Range(0, _heroIdList.Count)]);

			// Indexing HeroFromLottery by i reads the hero just added only if the queue was empty
			// before this draw.
			if (GlobalData.Instance.GetHeroState(GlobalData.Instance.HeroFromLottery[i]).Level <= 0) {
				GlobalData.Instance.UnlockHero(GlobalData.Instance.HeroFromLottery[i]);
			} else {
				GlobalData.Instance.AddHeroFragment(GlobalData.Instance.HeroFromLottery[i], 1);
			}

		}
	}

	// traverse lottery list and return drawn hero
	private ConfigLoader.Lottery GetLotteryTemplate (List<ConfigLoader.Lottery> lotteryList, int r) {
		// Subtracting each weight in turn finds the entry whose range holds r. With weights 50,
		// 30, 20 and r = 65: 65 is not below 50, so r becomes 15; 15 is below 30, so the second
		// entry is returned.
		for (int i = 0; i < lotteryList.Count; i++) {
			if (r < lotteryList[i].weight) {
				return lotteryList[i];
			} else {
				r -= lotteryList[i].weight;
			}		
		}

		// Reached only when r is not below the sum of the weights, in which case the first entry
		// is returned.
		return lotteryList[0];
	}
}
