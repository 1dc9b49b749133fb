/*
 * Runs the rewarded-video panel, which has two offers: coins, and a free hero pack on a cooldown.
 * OnEnable fills the texts and checks the pack's cooldown. While the cooldown is running, Update
 * refreshes the countdown once a second, and when it runs out CheckFreePackCD swaps the countdown
 * back to the video button. Each button shows an ad through AdManager, and only a Finished result
 * grants the reward. The pack draws heroes by weighted lottery, stores the claim time and opens
 * the NewHero panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using System;
using System.Collections.Generic;

public class UIControllerVideo : MonoBehaviour {
	public static UIControllerVideo Instance { get; private set; }

	private Transform _freeGem;

	private Transform _freePack;
	private Text _freePackCDText;

	private bool _isCoolingDown;
	private float _timeSinceLastUpdate;

	/// <summary>
	/// The claim time and now are built as TimeSpans from DateTime ticks, so elapsed time is a
	/// direct subtraction.
	/// </summary>
	private TimeSpan _lastFreePackTS;
	private TimeSpan _nowTS;
	private TimeSpan _freePackCDTS;
	private TimeSpan _cdLeftTS;

	private List<Transform> _heroList;
	private List<Transform> _terrainList;

	private int _randomHeroId;
	private int _targetHeroQuality;

	private List<ConfigLoader.Lottery> _lotteryList;
	private ConfigLoader.Lottery _lotteryTemplate;

	private int _rLottery;
	private int _sumWeight;

	private List<int> _heroIdList;

	void Awake() {
		Instance = this;

		_freeGem = transform.Find ("FreeGem");

		_freePack = transform.Find ("FreePack");
		_freePackCDText = _freePack.Find ("CD/Text").GetComponent<Text> ();
	}

	// Use this for initialization
	void OnEnable () {
		_isCoolingDown = false;
		_timeSinceLastUpdate = 0f;

		RefreshPanels ();
	}
	
	// Update is called once per frame
	void Update () {
		if (_isCoolingDown) {
			_timeSinceLastUpdate += Time.deltaTime;
			if (_timeSinceLastUpdate >= 1f) {
				_timeSinceLastUpdate -= 1f;
				UpdateFreePackCD ();
			}
		}
	}

	private void RefreshPanels() {
		_freeGem.Find ("Text/Name").GetComponent<Text> ().text = ConfigLoader.GetVideoPrize (1).name;
		_freeGem.Find ("Text/Desc").GetComponent<Text> ().text = ConfigLoader.GetVideoPrize (1).desc;

		_freePack.Find ("Text/Name").GetComponent<Text> ().text = "free pack";
		_freePack.Find ("Text/Desc").GetComponent<Text> ().text = ConfigLoader.GetShop (2).desc;
		CheckFreePackCD ();
	}

	private void CheckFreePackCD() {
		// A negative stored time means no pack has been claimed, so the video button shows at
		// once.
		if (GlobalData.Instance.GetLastFreePack () < 0) {
			_freePack.Find ("Video").gameObject.SetActive (true);
			_freePack.Find ("CD").gameObject.SetActive (false);
			_isCoolingDown = false;
			return;
		}
		
		_lastFreePackTS = new TimeSpan (GlobalData.Instance.GetLastFreePack ());
		_nowTS = new TimeSpan (DateTime.Now.Ticks);
		// The cooldown is built as whole hours.
		_freePackCDTS = new TimeSpan (GlobalData.Instance.freePackCD, 0, 0);

		// A claim time at or after now leaves no positive elapsed time. In that case the
		// invalid-time text shows and the countdown stays off.
		if (_nowTS <= _lastFreePackTS) {
			_freePack.Find ("Video").gameObject.SetActive (false);
			_freePack.Find ("CD").gameObject.SetActive (true);
			_isCoolingDown = false;
			_freePackCDText.text = "<color=yellow>Invalid Time</color>";
			return;
		}

		if (_nowTS - _lastFreePackTS >= _freePackCDTS) {
			_freePack.Find ("Video").gameObject.SetActive (true);
			_freePack.Find ("CD").gameObject.SetActive (false);
			_isCoolingDown = false;
		} else {
			_freePack.Find ("Video").gameObject.SetActive (false);
			_freePack.Find ("CD").gameObject.SetActive (true);
			_isCoolingDown = true;
			UpdateFreePackCD ();
		}
	}

	private void UpdateFreePackCD() {
		_nowTS = new TimeSpan (DateTime.Now.Ticks);
		if (_nowTS - _lastFreePackTS >= _freePackCDTS) {
			// Once the cooldown has passed, the full check runs again, which clears _isCoolingDown
			// and shows the video button.
			CheckFreePackCD ();
		} else {
			// For example, a 4-hour cooldown with 1h30m elapsed leaves 2h30m and shows "02h30m".
			// With under an hour left, such as 5m20s, it shows minutes and seconds.
			_cdLeftTS = _freePackCDTS - (_nowTS - _lastFreePackTS);
			if (_cdLeftTS.Hours > 0) {
				_freePackCDText.text = string.Format ("free in <color=yellow>{0:00}h{1:00}m</color>", _cdLeftTS.Hours, _cdLeftTS.Minutes);
			} else {
				_freePackCDText.text = string.Format ("free in <color=yellow>{0:00}m{1:00}s</color>", _cdLeftTS.Minutes, _cdLeftTS.Seconds);
			}
		}
	}
		
	public void AttachVideoModels() {
		_heroList = UIModelController.Instance.GetHeroPoolList ();
		_terrainList = UIModelController.Instance.GetTerrainList ();

		_freeGem.GetComponent<UIVideoModelDummy> ().AttachTargetModel (UIModelController.Instance.GetShopItem(1), false);
		_freeGem.GetComponent<UIVideoModelDummy> ().AttachTargetTerrain (_terrainList [0]);

		// The para of the last lottery entry of the pack's lottery gives the quality of the hero
		// shown as the pack's display model.
		_targetHeroQuality = ConfigLoader.GetLotteryList (ConfigLoader.GetShop (2).itemTypePara) [ConfigLoader.GetLotteryList (ConfigLoader.GetShop (2).itemTypePara).Count - 1].para;
		_randomHeroId = ConfigLoader.GetHeroesInQuality (_targetHeroQuality) [UnityEngine.Random.Range (0, ConfigLoader.GetHeroesInQuality (_targetHeroQuality).Count)];
		// Hero ids are treated as starting at 1, so the id minus one indexes the hero pool list.
		_freePack.GetComponent<UIVideoModelDummy>().AttachTargetModel (_heroList[_randomHeroId - 1], true);
		_freePack.GetComponent<UIVideoModelDummy> ().AttachTargetTerrain (_terrainList [1]);
	}

	public void OnHomeButtonClick() {
		UIControllerMain.Instance.ShowAll ();
		UIController.Instance.ClosePanel ("Video", false);
		UIModelController.Instance.OpenPanel ("Main");
		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIClose);
	}

	public void OnFreeGemButtonClick() {
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleFreeGemVideoResult;
		AdManager.Instance.ShowAd (options);
	}

	public void HandleFreeGemVideoResult(ShowResult result) {
		print (result);
		if (result == ShowResult.Finished)
			AddFreeGem ();
	}

	private void AddFreeGem() {
		GlobalData.Instance.ModCoin(ConfigLoader.GetVideoPrize (1).itemAmount);
	}

	public void OnFreePackButtonClick() {
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleFreePackVideoResult;
		AdManager.Instance.ShowAd (options);
	}

	public void HandleFreePackVideoResult(ShowResult result) {
		if (result == ShowResult.Finished) {
			DrawFreePack ();
			GlobalData.Instance.SetNewHeroSource ("Video");
			// The claim time is stored after the draw, so the next check starts a new cooldown.
			GlobalData.Instance.SetLastFreePack ();

			UIController.Instance.CloseAndOpenPanel (new string[]{"Video", "Main"}, "NewHero");

			NoticeCenter.Instance.CheckHeroNotice (true);
			NoticeCenter.Instance.CheckVideoNotice ();
		}
	}

	private void DrawFreePack() {
		DrawLottery (ConfigLoader.GetShop (2).itemTypePara, ConfigLoader.GetShop (2).itemAmount);
	}

	private void DrawLottery(int subLottery, int amount) {
		_lotteryList = ConfigLoader.GetLotteryList (subLottery);
		_sumWeight = ConfigLoader.GetSumWeight (subLottery);

		for (int i = 0; i < amount; i++) {
			// The integer Range excludes its upper bound, so the roll lies in 0 to sum minus 1.
			_rLottery = UnityEngine.Random.Range (0, _sumWeight);
			_lotteryTemplate = GetLotteryTemplate (_lotteryList, _rLottery);

			_heroIdList = ConfigLoader.GetHeroesInQuality (_lotteryTemplate.para);
			GlobalData.Instance.AddHeroFromLottery (_heroIdList [UnityEngine.Random.Range (0, _heroIdList.Count)]);

			// A level of zero or below unlocks the drawn hero. Otherwise the duplicate becomes one
			// fragment.
			if (GlobalData.Instance.GetHeroState (GlobalData.Instance.HeroFromLottery [i]).Level <= 0) {
				GlobalData.Instance.UnlockHero (GlobalData.Instance.HeroFromLottery [i]);
			} else {
				GlobalData.Instance.AddHeroFragment (GlobalData.Instance.HeroFromLottery [i], 1);
			}
		}
	}

	/// <summary>
	/// Walks the cumulative weights. For example, with weights 70, 25, 5 and r 80: 80 is not below
	/// 70, so r becomes 10, and 10 is below 25, so the second entry wins. If r is at or past the
	/// total, the first entry is returned.
	/// </summary>
	private ConfigLoader.Lottery GetLotteryTemplate(List<ConfigLoader.Lottery> lotteryList, int r) {
		
		for (int i = 0; i < lotteryList.Count; i++) {
			if (r < lotteryList[i].weight)
				return lotteryList[i];
			r -= lotteryList[i].weight;
		}

		return lotteryList [0];
	}
}
