/*
 * Drives the in-game HUD and its panels. Awake caches child widgets by path, and Start subscribes
 * to the stage loader and stage controller. Their callbacks move the loading bar, reveal the HUD
 * after loading and open the revive prompt when a game ends. Gameplay code pushes values in
 * through the Update* methods and asks for pooled hp bars and hero labels over units. Revive,
 * pause, quit and bonus buttons route through GlobalData, AdManager and GameController, and
 * RealRevive clears _hasEnded so a later game end opens the flow again.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.Advertisements;

public class GameUIController : MonoBehaviour
{
	public delegate void GUIReadyDelegate ();
	/// <summary>
	/// Raised by WaitAndCloseSelf once the post-loading background animation has had time to play.
	/// </summary>
	private GUIReadyDelegate onGUIReady;

	public GameObject[] uiHeroPrefs;

	/// <summary>
	/// World-space offset added to a unit's position before it is projected onto the UI;
	/// HpBarController copies it and SetExclamation reuses it.
	/// </summary>
	public Vector3 hpBarOffset;	

	/// <summary>
	/// Seconds an hp bar stays fully shown and then how long its fade lasts; HpBarController copies
	/// both in its Awake.
	/// </summary>
	public float hpBarDuaration;
	public float hpBarFadeDuaration;

	public Camera gameCamera;
	public Camera uiCamera;

	/// <summary>
	/// Maps each unit to the pooled bar currently following it; an entry is dropped through
	/// OnHpBarClose when that bar closes.
	/// </summary>
	private Dictionary<GameObject, Transform> _hpBarBindDic = new Dictionary<GameObject, Transform> ();

	private Transform _hpBarRoot;

	private Image _stageProgress;
	private Text _stageTimeLeft;

	private Transform _warningBorder;
	private Text _lastSeconds;

	/// <summary>
	/// Stored best endless wave read in Awake; it is not raised during play, so UpdateCurrentBest
	/// always compares against the starting best.
	/// </summary>
	private int _bestStage;
	private Text _currentStage;
	private Text _currentBest;

	private Text _gemFromStage;

	private Transform _loadingFXDummyL;
	private Transform _loadingFXDummyR;

	private Transform _edge;
	private Vector3 _startPos;
	private Vector3 _endPos;

	private Transform _loadingAnim;

	public static GameUIController Instance
	{
		get
		{
			return _instance;
		}
	}
	private static GameUIController _instance;

	public void AttachGUIReadyDelegate (GUIReadyDelegate del)
	{
		onGUIReady += del;
	}

	/// <summary>
	/// Set on the first game-end event so repeats are dropped, and cleared again by RealRevive.
	/// </summary>
	private bool _hasEnded;
	private bool _isSuccessful;
	private Transform _targetGameEndPanel;
	private bool _isShowing;
	private Text _revivePriceInGem;
	private Text _totalGemOnRevive;
	private Button _videoButtonOnRevive;
	private Button _gemButtonOnRevive;
	private Transform _reviveRoot;
	private Transform _gameEndRoot;
	public Transform UnlockHeroDummy { get; private set; }
	/// <summary>
	/// Sets the singleton first so later lookups of Instance find it. _bestStage must be read
	/// before UpdateCurrentStage(0), whose nested UpdateCurrentBest compares against it; the
	/// following UpdateCurrentBest(_bestStage) then shows the stored best.
	/// </summary>
	void Awake ()
	{
		_instance = this;

		_hpBarRoot = transform.Find ("HpBarRoot");
		_heroLabelRoot = transform.Find ("HeroLabelRoot");
		_loadingFXDummyL = transform.Find ("Loading/FXDummyL");
		_loadingFXDummyR = transform.Find ("Loading/FXDummyR");
		_pauseRoot = transform.Find ("Pause");
		// The SFX and music toggles sit under the pause panel, so _pauseRoot has to be found
		// first.
		_sfxRoot = _pauseRoot.Find ("SFX");
		_musicRoot = _pauseRoot.Find ("Music");

		_stageProgress = transform.Find("Game/StageProgress/Fill").GetComponent<Image>();

		_bestStage = GlobalData.Instance.BestEndlessWave;
		_currentStage = transform.Find("Game/StageInfo/Stage").GetComponent<Text>();
		_currentBest = transform.Find("Game/StageInfo/Best").GetComponent<Text>();
		UpdateCurrentStage(0);
		UpdateCurrentBest(_bestStage);
		
		_gemFromStage = transform.Find("Game/Gem/Value").GetComponent<Text>();
		UpdateGemFromStage(0);

		_reviveRoot = transform.Find("ReviveConfirm");
		_gameEndRoot = transform.Find("GameEnd");

		_revivePriceInGem = _reviveRoot.Find("Gem/Value").GetComponent<Text>();
		_totalGemOnRevive = _reviveRoot.Find("TotalGem/Value").GetComponent<Text>();
		_videoButtonOnRevive = _reviveRoot.Find("Video").GetComponent<Button>();
		_gemButtonOnRevive = _reviveRoot.Find("Gem").GetComponent<Button>();

		_loadingAnim = transform.Find ("Loading/LoadingAnim");
		_startPos = transform.Find ("Loading/EdgeL").localPosition;
		_endPos = transform.Find ("Loading/EdgeR").localPosition;

		_stageTimeLeft = transform.Find ("Game/TimeLeft").GetComponent<Text> ();

		_warningBorder = transform.Find("Game/WarningBorder");
		_lastSeconds = transform.Find ("Game/LastSeconds").GetComponent<Text> ();

		_exclamation = transform.Find ("Exclamation");
	}

	/// <summary>
	/// Subscribes in Start, so StageLoader and StageController instances are expected to exist by
	/// then. Revive allowances are copied from GlobalData here and counted down locally for this
	/// game.
	/// </summary>
	void Start ()
	{
		StageLoader.Instance.AttachLoadUpdateDelegate(OnLoadUpdate);				
		StageLoader.Instance.AttachLoadFinishDelegate (OnLoadFinish);
		
		StageController.Instance.AttachGameEndDelegate(OnToGameEnd);

		_gemReviveTime = GlobalData.Instance.reviveTimeByGem;
		_videoReviveTime = GlobalData.Instance.reviveTimeByVideo;
	}

	void Update ()
	{
	}

	public void UpdateStageProgress(float progress)
	{
		_stageProgress.fillAmount = progress;
	}

	/// <summary>
	/// Formats to two decimals, e.g. 9.456 becomes "9.46s". At 10 seconds or less the warning
	/// border and a large copy of the same text are shown; above 10 both are hidden. The
	/// activeInHierarchy checks skip SetActive on repeated calls when nothing changes.
	/// </summary>
	public void UpdateStageTimeLeft(float timeLeft)
	{
		_stageTimeLeft.text = string.Format ("{0:0.00}s", timeLeft);

		if (timeLeft <= 10) {

			if (!_warningBorder.gameObject.activeInHierarchy) {
				_warningBorder.gameObject.SetActive (true);
			}

			if (!_lastSeconds.gameObject.activeInHierarchy) {
				_lastSeconds.gameObject.SetActive (true);
			}

			_lastSeconds.text = _stageTimeLeft.text;
		} else {
			if (_warningBorder.gameObject.activeInHierarchy) {
				_warningBorder.gameObject.SetActive (false);
			}

			if (_lastSeconds.gameObject.activeInHierarchy) {
				_lastSeconds.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Setting the stage also offers it as a new best.
	/// </summary>
	public void UpdateCurrentStage(int stage)
	{
		_currentStage.text = stage.ToString();
		UpdateCurrentBest(stage);
	}
	/// <summary>
	/// Writes only when the stage reaches the starting best: with a best of 12, stage 11 leaves
	/// "12" shown and stage 13 shows "13".
	/// </summary>
	public void UpdateCurrentBest(int stage)
	{
		if (stage >= _bestStage) {
			_currentBest.text = stage.ToString();
		}
	}
	public void UpdateGemFromStage(int gems)
	{
		_gemFromStage.text = gems.ToString();
	}

	void OnLoadUpdate (float loadPercent)
	{
		// 0 gives the left edge and 1 the right, as the loading scene's anim does.
		_loadingAnim.localPosition = Vector3.Lerp (_startPos, _endPos, loadPercent);
	}

	public void EndLoadingFX ()
	{
		GameUIFXController.Instance.EndFX ("LoadingFX");
	}

	/// <summary>
	/// Runs when the stage has loaded. Each direct child except UICamera is checked by name: BG
	/// starts its "Play" animation, the loading bar and UILight are hidden, and other children are
	/// left alone; the loading music then stops.
	/// </summary>
	void OnLoadFinish ()
	{
		GameObject tempGo;
		for (int i = 0; i < transform.childCount; i++) {

			tempGo = transform.GetChild (i).gameObject;
			if (tempGo.name == "UICamera") {
				continue;
			}

			if (tempGo.name == "BG") {
				tempGo.GetComponent<Animator> ().SetTrigger ("Play");
			} else if (tempGo.name == "Loading" || tempGo.name == "UILight") {
				tempGo.SetActive (false);
			}
		}

		StartCoroutine (WaitAndCloseSelf ());

		UISoundController.Instance.StopMusic ();
	}

	/// <summary>
	/// Waits 2.1 seconds for the BG animation, hides BG, starts the game music and raises
	/// onGUIReady, which needs a subscriber by then because invoking an empty delegate throws.
	/// </summary>
	IEnumerator WaitAndCloseSelf ()
	{
		yield return new WaitForSeconds (2.1f);

		transform.Find ("BG").gameObject.SetActive (false);
		GameSoundController.Instance.PlayMusic ();
		onGUIReady ();
	}

	/// <summary>
	/// A second end report while already ended is dropped, so only the first outcome is kept.
	/// </summary>
	void OnToGameEnd(bool isSuccessful)
	{
		if (_hasEnded) {
			return;
		}

		_hasEnded = true;

		_isSuccessful = isSuccessful;

		StartCoroutine (WaitAndEndGame ());
	}

	/// <summary>
	/// Delays the end flow by one second after the end event.
	/// </summary>
	IEnumerator WaitAndEndGame()
	{
		yield return new WaitForSeconds(1);
		OnGameEnd ();
	}

	/// <summary>
	/// Stops the input trail, hides the last-seconds warning, opens the revive prompt and lowers
	/// the music to 0.3 of full volume.
	/// </summary>
	private void OnGameEnd ()
	{
		InputListener.Instance.ShutDownTrail ();

		if (_warningBorder.gameObject.activeInHierarchy) {
			_warningBorder.gameObject.SetActive (false);
		}
		if (_lastSeconds.gameObject.activeInHierarchy) {
			_lastSeconds.gameObject.SetActive (false);
		}

		ShowGameEnd ();

		GameSoundController.Instance.SetMusicVolume (0.3f);
	}



	void ShowGameEnd ()
	{		
		RefreshGameEnd (_isSuccessful);	
	}

	/// <summary>
	/// Fills the revive prompt from GlobalData. The gem button is clickable only if the coin
	/// balance covers the price and gem revives remain; e.g. with a price of 50, a balance of 40
	/// disables it whatever the count. The video button keeps the state earlier video revives left
	/// it in.
	/// </summary>
	void RefreshGameEnd (bool isSuccessful)
	{
		_isShowing = true;
		_revivePriceInGem.text = GlobalData.Instance.revivePriceInGem.ToString();
		_totalGemOnRevive.text = GlobalData.Instance.CurrencyState.Coin.ToString();
		_gemButtonOnRevive.interactable = GlobalData.Instance.CurrencyState.Coin >= GlobalData.Instance.revivePriceInGem && _gemReviveTime > 0;

		WaitAndShowGameEnd (isSuccessful);
	}

	
	void WaitAndShowGameEnd (bool isSuccessful)
	{
		_reviveRoot.gameObject.SetActive(true);
		WaitForEndOfShowing();
	}
	
	/// <summary>
	/// Clears _isShowing, so the prompt's buttons accept clicks from here on.
	/// </summary>
	void WaitForEndOfShowing ()
	{
		_isShowing = false;
	}

	
	/// <summary>
	/// Saves stage progress, clears the selected stage and endless waves, and persists GlobalData.
	/// It then shows the loading overlay and loads the UIMain scene asynchronously.
	/// </summary>
	public void OnReturnButtonClick ()
	{
		if (_isShowing) {
			return;
		}

		StageController.Instance.SaveStageData ();		
		GlobalData.Instance.SetStageSelected (-1);
		GlobalData.Instance.ResetEndlessWaves ();
		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIClose);
		GlobalData.Instance.Save ();

		transform.Find ("Loading").gameObject.SetActive (true);
		
		StartCoroutine(LoadUIScene());
	}

	IEnumerator LoadUIScene()
	{
		_async = Application.LoadLevelAsync ("UIMain");
		yield return _async;
	}

	private AsyncOperation _async;

	/// <summary>
	/// Revives left by each method for this game, seeded in Start and decremented on each use.
	/// </summary>
	int _gemReviveTime;
	int _videoReviveTime;

	/// <summary>
	/// Only shows an ad; the revive waits for its result callback.
	/// </summary>
	public void OnVideoReviveButtonClick()
	{
		if (_isShowing) {
			return;
		}

		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleVideoReviveResult;
		AdManager.Instance.ShowAd (options);
	}

	/// <summary>
	/// Only a Finished result counts: a skipped or failed ad leaves the prompt open and the count
	/// unchanged.
	/// </summary>
	public void HandleVideoReviveResult (ShowResult result) {
		if (result == ShowResult.Finished) {
			_videoReviveTime--;
			_videoButtonOnRevive.interactable = _videoReviveTime > 0;

			RealRevive();
		}
	}

	/// <summary>
	/// Charges the revive price through ModCoin and revives only when that call returns true;
	/// otherwise the prompt stays as it is.
	/// </summary>
	public void OnReviveButtonClick()
	{
		if (_isShowing) {
			return;
		}

		if (GlobalData.Instance.ModCoin(-GlobalData.Instance.revivePriceInGem))
		{			
			_gemReviveTime--;
			_gemButtonOnRevive.interactable = _gemReviveTime > 0;

			RealRevive();
		}
	}	

	/// <summary>
	/// Shared by every revive path. Clearing _hasEnded lets the next end event through OnToGameEnd,
	/// and the music returns to full volume before GameController resumes play.
	/// </summary>
	void RealRevive()
	{
		_hasEnded = false;
		_reviveRoot.gameObject.SetActive(false);
		
		GameSoundController.Instance.SetMusicVolume (1);
		GameController.Instance.OnRevive();
	}

	/// <summary>
	/// Looks the panel up by path on each call. When it opens, exactly one of Diamond or
	/// NotEnoughDiamond is shown, split at a balance of 5.
	/// </summary>
	void SetReviveConfirm(bool isOpen)
	{
		transform.Find("ReviveConfirm").gameObject.SetActive(isOpen);

		if (isOpen) {
			transform.Find("ReviveConfirm/Diamond").gameObject.SetActive(GlobalData.Instance.CurrencyState.Diamond >= 5);
			transform.Find("ReviveConfirm/NotEnoughDiamond").gameObject.SetActive(GlobalData.Instance.CurrencyState.Diamond < 5);
		}
	}

	/// <summary>
	/// The confirm panel closes first whatever the type. "Video" revives at once; "Diamond" revives
	/// only if ModDiamond accepts taking 5; any other string only closes the panel.
	/// </summary>
	public void OnReviveTypeSelected(string type)
	{
		SetReviveConfirm(false);

		switch (type) {

		case "Video":
			RealRevive();
			break;

		case "Diamond":
			if (!GlobalData.Instance.ModDiamond(-5))
				return;
			
			RealRevive();
			break;
		}
	}

	public void OnReviveConfirmCancelClick()
	{
		SetReviveConfirm(false);
	}

	Transform _pauseRoot;

	Transform _sfxRoot;

	Transform _musicRoot;

	/// <summary>
	/// Ignored while the opening tutorial runs. Otherwise play halts, the input trail is cut and
	/// the toggles are redrawn from saved settings.
	/// </summary>
	public void OnPauseButtonClick()
	{
		if (GameController.Instance.IsDoingTutorialOnStart) {
			return;
		}

		GameController.Instance.SetGaming (false);
		InputListener.Instance.ShutDownTrail ();

		_pauseRoot.gameObject.SetActive (true);
		RefreshPauseButtons ();

		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIOpen);
	}

	void RefreshPauseButtons()
	{
		RefreshSFXButton ();
		RefreshMusicButton ();
	}

	bool _isSFXMute;
	/// <summary>
	/// Caches the saved flag and shows exactly one of the On and Off children.
	/// </summary>
	void RefreshSFXButton()
	{
		_isSFXMute = GlobalData.Instance.IsSfxMute;

		_sfxRoot.Find ("On").gameObject.SetActive (!_isSFXMute);
		_sfxRoot.Find ("Off").gameObject.SetActive (_isSFXMute);
	}
	bool _isMusicMute;
	void RefreshMusicButton()
	{
		_isMusicMute = GlobalData.Instance.IsMusicMute;

		_musicRoot.Find ("On").gameObject.SetActive (!_isMusicMute);
		_musicRoot.Find ("Off").gameObject.SetActive (_isMusicMute);
	}


	/// <summary>
	/// Flips the cached flag, so RefreshSFXButton must have run since the setting last changed;
	/// opening the pause panel does that.
	/// </summary>
	public void OnSFXButtonClick()
	{
		GlobalData.Instance.SetSfxMute (!_isSFXMute);
		RefreshSFXButton ();
	}

	/// <summary>
	/// Same toggle pattern as OnSFXButtonClick, for music.
	/// </summary>
	public void OnMusicButtonClick()
	{
		GlobalData.Instance.SetMusicMute (!_isMusicMute);
		RefreshMusicButton ();
	}

	public void OnQuitButtonClick()
	{
		SetQuitWarningPanel (true);

		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIOpen);
	}

	void SetQuitWarningPanel (bool isOpen)
	{
		_pauseRoot.Find ("QuitWarning").gameObject.SetActive (isOpen);
	}

	/// <summary>
	/// Makes UIMain open on its stage select panel, clears the stage and endless waves and loads
	/// UIMain synchronously.
	/// </summary>
	public void OnQuitConfirmClick()
	{
		GlobalData.Instance.SetStartPanel ("StageSelect");
		GlobalData.Instance.SetStageSelected (-1);
		GlobalData.Instance.ResetEndlessWaves ();
		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIClose);
		Application.LoadLevel ("UIMain");
	}

	public void OnQuitCancelClick()
	{
		SetQuitWarningPanel (false);

		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIClose);
	}

	public void OnResumeButtonClick()
	{
		// Play restarts before the pause panel closes.
		GameController.Instance.SetGaming (true);
		_pauseRoot.gameObject.SetActive (false);

		UISoundController.Instance.PlaySFX (GlobalEnum.UISFX.UIClose);
	}

	/// <summary>
	/// Maps each hero to the label currently following it.
	/// </summary>
	private Dictionary<Transform, Transform> _heroLabelDic = new Dictionary<Transform, Transform>();
	private Transform _heroLabelRoot;

	public Vector3 heroLabelOffset;

	/// <summary>
	/// Declining a revive goes straight to the summary panel.
	/// </summary>
	public void OnNoThanksButtonClick()
	{
		_reviveRoot.gameObject.SetActive(false);
		RefreshAndShowGameEnd();
	}

	/// <summary>
	/// Copies stage and best from the HUD labels, shows the stage's coins and re-enables the bonus
	/// video button for this summary.
	/// </summary>
	void RefreshAndShowGameEnd()
	{
		_gameEndRoot.Find("Stage").GetComponent<Text>().text = _currentStage.text;
		_gameEndRoot.Find("Best").GetComponent<Text>().text = string.Format("best : {0}", _currentBest.text);
		_gameEndRoot.Find("Gem/Value").GetComponent<Text>().text = StageController.Instance.GetCoinsFromStage().ToString();

		_gameEndRoot.Find("BonusVideo").GetComponent<Button>().interactable = true;

		_gameEndRoot.gameObject.SetActive(true);
	}

	/// <summary>
	/// Index of the hp bar child handed out last; -1 until the first request.
	/// </summary>
	private int _lastActiveBar = -1;
	/// <summary>
	/// Dying targets get no bar. A target that already has one reuses it, which restarts that bar's
	/// display; a new target takes the next bar in rotation.
	/// </summary>
	public void ShowHpBarOver (GameObject target)
	{
		if(_dyingList.Contains(target)){
			return;
		}
		if (_hpBarBindDic.ContainsKey (target)) {
			_hpBarBindDic[target].GetComponent<HpBarController>().SetTarget(target);
		} else {
			_targetHpBar = GetNextHpBar ();
			_hpBarBindDic.Add (target, _targetHpBar);
			
			_targetHpBar.GetComponent<HpBarController>().SetTarget(target);
		}
	}

	/// <summary>
	/// Hands out HpBarRoot children round-robin: with three children the index runs 0, 1, 2, 0 and
	/// so on.
	/// </summary>
	Transform GetNextHpBar ()
	{
		if (_lastActiveBar < 0 || _lastActiveBar >= _hpBarRoot.childCount - 1) {
			_lastActiveBar = 0;
		} else {
			_lastActiveBar++;
		}

		return _hpBarRoot.GetChild(_lastActiveBar);
	}

	/// <summary>
	/// Called by HpBarController when a bar closes, unbinding its target.
	/// </summary>
	public void OnHpBarClose(GameObject target)
	{
		_hpBarBindDic.Remove(target);
	}

	/// <summary>
	/// Targets whose bar was force-closed; ShowHpBarOver ignores them until RemoveFromDyingList
	/// drops them.
	/// </summary>
	private List<GameObject> _dyingList = new List<GameObject>();

	/// <summary>
	/// Force-closes the target's bar, which also unbinds it through OnHpBarClose, and marks the
	/// target as dying. Targets without a bar are not marked.
	/// </summary>
	public void RemoveHpBar(GameObject target)
	{
		if (_hpBarBindDic.ContainsKey (target)) {
			_hpBarBindDic[target].GetComponent<HpBarController>().CloseSelf(true);
			_dyingList.Add(target);
		}
	}
	public void RemoveFromDyingList( GameObject target)
	{
		if(_dyingList.Contains(target)){
			_dyingList.Remove(target);
		}
	}

	private Transform _targetHpBar;
	private Transform _exclamation;
	/// <summary>
	/// Projects the position plus hpBarOffset to the screen through the game camera, then back into
	/// the UI camera's world space. If the marker is already shown it is first deactivated, so the
	/// SetActive(true) below enables it afresh.
	/// </summary>
	public void SetExclamation(bool isActive, Vector3 position)
	{
		if (isActive) {
			_exclamation.position = uiCamera.ScreenToWorldPoint (gameCamera.WorldToScreenPoint (position + hpBarOffset));

			if (_exclamation.gameObject.activeInHierarchy) {
				_exclamation.gameObject.SetActive (false);
			}
		}

		_exclamation.gameObject.SetActive (isActive);
	}

	private Transform _targetLabel;
	/// <summary>
	/// Takes the first free label; if all are in use the hero gets none. The new binding replaces
	/// any label already recorded for the hero.
	/// </summary>
	public void ShowHeroLabelOver(Transform hero)
	{
		_targetLabel = GetNextHeroLabel ();
		if (_targetLabel == null) {
			return;
		}

		_targetLabel.GetComponent<HeroLabelController> ().SetTarget (hero);
		_targetLabel.gameObject.SetActive (true);
		_heroLabelDic [hero] = _targetLabel;
	}


	private Transform _waitPool;

	/// <summary>
	/// A label counts as free when it is inactive; returns null when every child is active.
	/// </summary>
	Transform GetNextHeroLabel ()
	{
		for (int i = 0; i < _heroLabelRoot.childCount; i++) {
			if (!_heroLabelRoot.GetChild (i).gameObject.activeInHierarchy) {
				return _heroLabelRoot.GetChild (i);
			}
		}

		return null;
	}



	/// <summary>
	/// Heroes without a label are ignored.
	/// </summary>
	public void CloseHeroLabelOver(Transform hero)
	{
		if(!_heroLabelDic.ContainsKey(hero)){
			return;
		}

		_heroLabelDic[hero].gameObject.SetActive(false);
		_heroLabelDic.Remove(hero);
	}

	/// <summary>
	/// Hides and unbinds every label, then gives each child of the hero wait pool a fresh label in
	/// child order, as far as free labels last. With no labels bound it returns before the wait
	/// pool is read.
	/// </summary>
	public void ResetHeroLabel()
	{
		if (_heroLabelDic.Count <= 0) {
			return;
		}

		foreach(KeyValuePair<Transform, Transform> pair in _heroLabelDic)
		{
			pair.Value.gameObject.SetActive(false);
		}

		_heroLabelDic.Clear();

		_waitPool = HeroLeaderController.Instance.GetWaitPool();
		if(_waitPool.childCount>0){
			for(int i=0;i<_waitPool.childCount;i++){
				ShowHeroLabelOver(_waitPool.GetChild(i));
			}
		}
	}

	/// <summary>
	/// Win, lose and unlock sounds lower the music to 0.3 before playing; each clip is optional and
	/// skipped when unassigned.
	/// </summary>
	void PlayWinSfx()
	{
		GameSoundController.Instance.SetMusicVolume (0.3f);
		
		if(winSfx!=null){
			GameSoundController.Instance.PlaySfx(winSfx);
		}		
	}

	/// <summary>
	/// Unlike the win sound, this leaves the music volume alone.
	/// </summary>
	void PlayFireworkSfx()
	{
		if (fireworkSfx != null) {
			GameSoundController.Instance.PlaySfx (fireworkSfx);
		}
	}

	void PlayLoseSfx()
	{
		GameSoundController.Instance.SetMusicVolume (0.3f);
		
		if(loseSfx!=null){
			GameSoundController.Instance.PlaySfx(loseSfx);
		}	

	}

	void PlayUnlockSfx()
	{
		GameSoundController.Instance.SetMusicVolume (0.3f);
		
		if(unlockSfx!=null){
			GameSoundController.Instance.PlaySfx(unlockSfx);
		}	
	}
	
	public AudioClip winSfx;
	public AudioClip loseSfx;
	public AudioClip fireworkSfx;
	public AudioClip unlockSfx;
	
	public AudioClip cardSfx;
	
	void PlayCardSfx()
	{
		if (cardSfx != null) {
			GameSoundController.Instance.PlaySfx (cardSfx);
		}
	}





	/// <summary>
	/// Shows an ad; only a Finished result grants the stage's coin bonus.
	/// </summary>
	public void OnVideoBonusClick()
	{
		if (_isShowing) {
			return;
		}

		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleVideoBonusResult;
		AdManager.Instance.ShowAd (options);
	}

	/// <summary>
	/// After the bonus, the coin label is read again from StageController and the button is
	/// disabled, so the bonus is offered once per summary until RefreshAndShowGameEnd enables it
	/// again.
	/// </summary>
	public void HandleVideoBonusResult (ShowResult result) {
		if (result == ShowResult.Finished) {

			StageController.Instance.OnVideoCoinBonus();			
			_gameEndRoot.Find("Gem/Value").GetComponent<Text>().text = StageController.Instance.GetCoinsFromStage().ToString();

			_gameEndRoot.Find("BonusVideo").GetComponent<Button>().interactable = false;
		}
	}
}
