/*
 * Drives the title menu: the option drawer with music and sound toggles, the best endless wave,
 * the gem counter and the buttons that open other panels. Awake starts loading the Game scene in
 * the background with activation held back. LateUpdate tells LogoController once when that load
 * reaches 0.9, and OnStartGameButtonClick picks a random endless stage, opens the Loading panel
 * and then lets the scene activate. Hero and Video hide the menu content before opening their
 * panels; ShowAll brings it back.
 */
using UnityEngine;
using UnityEngine.UI;
using static ConfigLoader;
using System.Collections;
using GlobalEnum;

public class UIControllerMain : MonoBehaviour {
    private static UIControllerMain _instance;
    public static UIControllerMain Instance {
        get {
            return _instance;
        }
    }

    private Transform _optionPanel;
    private bool _isOptionOpen = false;
    private bool _isLoading = false;
    private Text _bestValue;
    private bool _hasInformed = false;
    private bool _isMusicMute;
    private bool _isSfxMute;
    private Transform _musicRoot;
    private Transform _sfxRoot;
    private Transform _loadingFXDummy;
    private AsyncOperation _async;
    private Text _gemValue;

    private Transform _logo;
    private Transform _settingRoot;
    private Transform _startRoot;
    private Transform _buttonRoot;
    private Transform _bestRoot;
    private Transform _milestoneRoot;

    void Awake() {
        _instance = this;

        _optionPanel = transform.Find("OptionPanel");
        _musicRoot = transform.Find("OptionPanel/Mask/Panel/Buttons/Music");
        _sfxRoot = transform.Find("OptionPanel/Mask/Panel/Buttons/SFX");

        // The FX dummy is looked up under the sibling Loading panel through this object's parent.
        _loadingFXDummy = transform.parent.Find("Loading/ProgressBarBg/Bar/FXDummy");

        _gemValue = transform.Find("Gem/Value").GetComponent<Text>();

        _logo = transform.Find("Logo");
        _settingRoot = transform.Find("Settings");
        _startRoot = transform.Find("Start");
        _buttonRoot = transform.Find("Buttons");
        _bestRoot = transform.Find("Best");
        _bestValue = _bestRoot.Find("Value").GetComponent<Text>();
        _milestoneRoot = transform.Find("Milestone");

        LoadGame();
    }
	
	void OnEnable() {
        if (UISoundController.Instance != null && ! UISoundController.Instance.gameObject.activeInHierarchy) {
            UISoundController.Instance.gameObject.SetActive(true);
        }

        _isOptionOpen = false;
        // Each enable resets the drawer to closed, both in the flag and through the animator's
        // Start trigger, so the next option click opens it.
        _optionPanel.GetComponent<Animator>().SetTrigger("Start");

        // Mute flags are reloaded from GlobalData each time so the icons match the saved settings.
        _isMusicMute = GlobalData.Instance.IsMusicMute;
        SetMusic();
        _isSfxMute = GlobalData.Instance.IsSfxMute;
        SetSfx();
        RefreshGem(GlobalData.Instance.CurrencyState.Coin);
        _isLoading = false;

        RefreshBest();
	}

    private void RefreshBest() {
        _bestValue.text = GlobalData.Instance.BestEndlessWave.ToString();
    }

    void LateUpdate() {
        // With allowSceneActivation false, Unity holds progress at 0.9 until activation is
        // allowed, so 0.9 marks a finished load; _hasInformed limits the notice to one call.
        if (_async.progress >= 0.9f && ! _hasInformed) {
            _hasInformed = true;
            if (LogoController.Instance != null) {
                LogoController.Instance.OnLoadFinish();
            }
        }
    }
	
    public void OnPlayButtonClick() {
        UIController.Instance.CloseAndOpenPanel("Main", "StageSelect");
        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }

    public void OnMenuButtonClick() {
        UIController.Instance.CloseAndOpenPanel("Main", "MenuTab");
        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }
	
    public void OnOptionButtonClick() {
        // The trigger is picked from the state before it flips: a closed drawer gets "Open", then
        // the flag becomes true and the open sound plays.
        _optionPanel.GetComponent<Animator>().SetTrigger(_isOptionOpen ? "Close" : "Open");
        _isOptionOpen = ! _isOptionOpen;

        UISoundController.Instance.PlaySFX(_isOptionOpen ? UISFX.UIOpen : UISFX.UIClose);
    }

    public void OnMusicButtonClick() {
        _isMusicMute = ! _isMusicMute;

        GlobalData.Instance.SetMusicMute(_isMusicMute);
        SetMusic();
    }

    public void OnSfxButtonClick() {
        _isSfxMute = ! _isSfxMute;

        GlobalData.Instance.SetSfxMute(_isSfxMute);
        SetSfx();
    }

    private void SetMusic() {
        // Child 0 is the unmuted icon and child 1 the muted one; exactly one of them is shown.
        _musicRoot.GetChild(0).gameObject.SetActive(! _isMusicMute);
        _musicRoot.GetChild(1).gameObject.SetActive(_isMusicMute);
    }

    private void SetSfx() {
        _sfxRoot.GetChild(0).gameObject.SetActive(! _isSfxMute);
        _sfxRoot.GetChild(1).gameObject.SetActive(_isSfxMute);
    }
	
	public void OnStartGameButtonClick() {
        GlobalData.Instance.SetStageSelected(ConfigLoader.GetRandomEndlessStage(-1));
        GlobalData.Instance.SetTipToShow();
        UIController.Instance.OpenPanel("Loading");
        // Set last, so the preloaded Game scene replaces the menu only after the stage and tip are
        // stored and the Loading panel is open.
        _async.allowSceneActivation = true;
	}

	public void LoadGame() {
		StartCoroutine(LoadLoadingScene());
	}

	private IEnumerator LoadLoadingScene() {
		_async = Application.LoadLevelAsync("Game");
		_async.allowSceneActivation = false;
		_isLoading = true;
		// The coroutine resumes only when the operation completes, which cannot happen before
		// activation is allowed.
		yield return _async;
	}

	public void RefreshGem(long value) {
        _gemValue.text = value.ToString();
	}

    public void ShowAll() {
        SetContent(true);
    }

    private void HideLogoAndSetting() {
        SetContent(false);
    }

    private void SetContent(bool isActive) {
        _logo.gameObject.SetActive(isActive);
        _settingRoot.gameObject.SetActive(isActive);
        _startRoot.gameObject.SetActive(isActive);
        _buttonRoot.gameObject.SetActive(isActive);
        _bestRoot.gameObject.SetActive(isActive);
        _milestoneRoot.gameObject.SetActive(isActive);
    }

    public void OnHeroButtonClick() {
        // Menu content is hidden so the Hero panel opens over a bare background; ShowAll restores
        // it.
        HideLogoAndSetting();

        UIController.Instance.OpenPanel("Hero");
        NoticeCenter.Instance.SetNoticeOff(NoticeType.Hero);
        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }

    public void OnShopButtonClick() {
        // The shop opens only once AndroidMessager reports ready; otherwise the not-connected
        // notice from UIControllerInfo is shown.
        if (AndroidMessager.Instance.IsReady) {
            UIController.Instance.CloseAndOpenPanel("Main", "Shop");
            UISoundController.Instance.PlaySFX(UISFX.UIOpen);
        } else {
            UIControllerInfo.Instance.ShowGooglePlayNotConnected();
        }
    }

    public void OnVideoButtonClick() {
        HideLogoAndSetting();

        UIController.Instance.OpenPanel("Video");
        NoticeCenter.Instance.SetNoticeOff(NoticeType.Video);
        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }

    public void OnSettingsButtonClick() {
        UIController.Instance.OpenPanel("Settings");
        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }

    public void OnMilestoneButtonClick() {
        UIController.Instance.OpenPanel("Milestone");
        NoticeCenter.Instance.SetNoticeOff(NoticeType.Milestone);
        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }
}
