/*
 * Runs the tabbed menu shell: the currency readouts, the energy regeneration countdown, tab
 * switching, tutorial triggers and the buy-energy dialog. On enable it shows coin and diamond,
 * recomputes energy through CheckEnergy and opens the start tab named in GlobalData. Update then
 * ticks the countdown and adds one energy each time an interval passes, calling CheckEnergy to
 * start the next interval. SetTabTo swaps tab panels through UIController and records _currentTab,
 * which OnReturnButtonClick clears before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using GlobalEnum;
using System;

/// <summary>
/// 菜单标签面板
/// </summary>  
public class UIControllerMenuTab : MonoBehaviour {
    private static UIControllerMenuTab _instance;
    public static UIControllerMenuTab Instance {
        get {
            return _instance;
        }
    }

    private Text _energyValue;
    private Text _coinValue;
    private Text _diamondValue;
    private bool _hasCheckTutorial = false;
    /// <summary>
    /// Empty means no tab panel is open, which makes SetTabTo open a tab rather than swap.
    /// </summary>
    private string _currentTab = string.Empty;

    public void RefreshEnergy(long value) {
        _energyValue.text = value.ToString();
    }

    public void RefreshEnergy(string str) {
        _energyValue.text = str;
    }

    public void RefreshCoin(long value) {
        _coinValue.text = value.ToString();
    }

    public void RefreshDiamond(long value) {
        _diamondValue.text = value.ToString();
    }

    void Awake() {
        _instance = this;

        _buttonRoot = transform.Find("Tabs/Buttons/Content");
        _energyValue = transform.Find("Money/Energy/Value").GetComponent<Text>();
        _coinValue = transform.Find("Money/Gold/Value").GetComponent<Text>();
        _diamondValue = transform.Find("Money/Diamond/Value").GetComponent<Text>();
        _addEnergyPanel = transform.Find("AddEnergy");
        _energyPrice = _addEnergyPanel.Find("Buy/Value").GetComponent<Text>();
    }

    void OnEnable() {
        RefreshCoin(GlobalData.Instance.CurrencyState.Coin);
        RefreshDiamond(GlobalData.Instance.CurrencyState.Diamond);

        CheckEnergy();

        // "Main" as the start panel maps to the StageSelect tab.
        if (GlobalData.Instance.StartPanel == "Main") {
            SetTabTo("StageSelect");
        } else {
            SetTabTo(GlobalData.Instance.StartPanel);
        }

        SetAddEnergyPanel(false);
    }

    void Update() {
        // Tutorials are checked only on the first Update after creation, since this private flag
        // is never reset.
        if (! _hasCheckTutorial) {
            _hasCheckTutorial = true;
            CheckTutorial();
        }
        if (_energyCountingDown) {
            // While energy is zero, the label ticks once per real second: each time the elapsed
            // time passes _secondsPassed + 1, one more second is counted and the remaining time is
            // redrawn.
            if (_showEnergyCountDown && Time.realtimeSinceStartup - _lastEnergyChange > _secondsPassed + 1) {
                _secondsPassed += 1;
                RefreshEnergyCountDown(_secondsToCountDown - _secondsPassed);
            }
            // Once the whole remaining interval has passed, one energy is added and CheckEnergy
            // resets the baseline, the remaining time and the shown value.
            if (_secondsToCountDown < Time.realtimeSinceStartup - _lastEnergyChange) {
                GlobalData.Instance.AddEnergy(1);
                CheckEnergy();
            }
        }
    }

    private void CheckTutorial() {
        // Only these exact cleared-stage counts start a tutorial, and only if it is not finished
        // yet; the boss guide also passes true.
        switch (GlobalData.Instance.StageCleared)
        {
            case 0:
                if (! TutorialCenter.Instance.IsTutorialFinish((int)Tutorial.FirstGame))
                    UIControllerTutorial.Instance.StartTutorial(Tutorial.FirstGame);
                break;
            case 3:
                if (! TutorialCenter.Instance.IsTutorialFinish((int)Tutorial.LevelUpHero))
                    UIControllerTutorial.Instance.StartTutorial(Tutorial.LevelUpHero);
                break;
            case 5:
                if (! TutorialCenter.Instance.IsTutorialFinish((int)Tutorial.EndlessGuide))
                    UIControllerTutorial.Instance.StartTutorial(Tutorial.EndlessGuide);
                break;
            case 6:
                if (! TutorialCenter.Instance.IsTutorialFinish((int)Tutorial.UpgradeEmblem))
                    UIControllerTutorial.Instance.StartTutorial(Tutorial.UpgradeEmblem);
                break;
            case 8:
                if (! TutorialCenter.Instance.IsTutorialFinish((int)Tutorial.BossGuide))
                    UIControllerTutorial.Instance.StartTutorial(Tutorial.BossGuide, true);
                break;
        }
    }

    private void CheckEnergy() {
        _energyCountingDown = GlobalData.Instance.Energy < GlobalData.ENERGY_REGEN_CAP;
        _showEnergyCountDown = GlobalData.Instance.Energy <= 0;
        // Remaining seconds in the current interval, from wall-clock time since the saved last
        // change, read as ticks: with a 300 s interval and 1000 s elapsed, 1000 % 300 = 100,
        // leaving 200.
        _secondsToCountDown = GlobalData.SECONDS_PER_ENERGY - (float)new TimeSpan(DateTime.Now.Ticks - GlobalData.Instance.GetLastEnergyChange()).TotalSeconds % GlobalData.SECONDS_PER_ENERGY;
        // Update measures elapsed time against this realtimeSinceStartup baseline, which does not
        // follow timeScale.
        _lastEnergyChange = Time.realtimeSinceStartup;
        if (_showEnergyCountDown) {
            RefreshEnergyCountDown(_secondsToCountDown);
        } else {
            RefreshEnergy(GlobalData.Instance.Energy);
        }
        _secondsPassed = 0;
    }

    private void RefreshEnergyCountDown(float seconds) {
        // Shows whole minutes and seconds with two digits each, so 125 s becomes 02:05.
        RefreshEnergy(string.Format("还有 {0:00}:{1:00}", Mathf.FloorToInt(seconds / 60.0f), Mathf.FloorToInt(seconds % 60.0f)));
    }

    private int _secondsPassed;
    private bool _showEnergyCountDown = false;
    private bool _energyCountingDown = false;
    private float _secondsToCountDown;
    private float _lastEnergyChange;
    private Transform _buttonRoot;
    private Transform _targetButton;
    private string _temp;

    public void SetTabTo(string tab) {
        // Re-selecting the current tab does nothing, not even the sound.
        if (tab == _currentTab) return;
        if (_currentTab == string.Empty) {
            UIController.Instance.OpenPanel(tab);
        } else {
            UIController.Instance.CloseAndOpenPanel(_currentTab, tab);
        }
        _currentTab = tab;

        // The last child of the button row is left out; every other button shows its selected look
        // only when its name equals the tab.
        for (int i = 0; i < _buttonRoot.childCount - 1; i++) {
            _targetButton = _buttonRoot.GetChild(i);
            _targetButton.Find("Button").gameObject.SetActive(_targetButton.name != _currentTab);
            _targetButton.Find("ButtonSelected").gameObject.SetActive(_targetButton.name == _currentTab);
        }

        switch (tab) {
            case "Hero":
                NoticeCenter.Instance.SetNoticeOff(NoticeType.Hero);
                break;
        }

        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }

	public void OnReturnButtonClick() {
        _temp = _currentTab;
        // Cleared before closing so the next SetTabTo opens its tab fresh instead of trying to
        // close one that is already gone.
        _currentTab = string.Empty;
        UIController.Instance.ClosePanel(new string[] { "MenuTab", _temp }, true);

        UISoundController.Instance.PlaySFX(UISFX.UIClose);
	}

    public void OnPlusMarkClick(string type) {
        switch (type) {
            case "Energy":
                SetAddEnergyPanel(true);
                break;

            case "Gold":
            case "Diamond":
                SetTabTo("Shop");
                break;
        }
    }

    private void SetAddEnergyPanel(bool isOpen) {
        _addEnergyPanel.gameObject.SetActive(isOpen);
        if (isOpen) {
            if (GlobalData.Instance.Energy < GlobalData.ENERGY_REGEN_CAP) {
                _addEnergyPanel.Find("Buy").gameObject.SetActive(true);
                _addEnergyPanel.Find("Full").gameObject.SetActive(false);

                // Called after the panel is activated, since RefreshEnergyPrice returns early
                // while the panel is inactive.
                RefreshEnergyPrice();
            } else {
                _addEnergyPanel.Find("Buy").gameObject.SetActive(false);
                _addEnergyPanel.Find("Full").gameObject.SetActive(true);
            }
        }
    }

    private Transform _addEnergyPanel;
    private Text _energyPrice;

    public void RefreshEnergyPrice() {
        if (! _addEnergyPanel.gameObject.activeInHierarchy) return;

        // Cost to fill to the cap: a cap of 30, energy of 25 and 5 diamonds each give 25.
        _energyPrice.text = ((GlobalData.ENERGY_REGEN_CAP - GlobalData.Instance.Energy) * GlobalData.DIAMONDS_PER_ENERGY).ToString();
    }

    public void OnAddEnergyConfirmClick() {
        if (GlobalData.Instance.Energy < GlobalData.ENERGY_REGEN_CAP) {
            // The dialog closes before charging; if ModDiamond returns false, energy is left
            // unchanged.
            SetAddEnergyPanel(false);
            if (! GlobalData.Instance.ModDiamond(-((GlobalData.ENERGY_REGEN_CAP - GlobalData.Instance.Energy) * GlobalData.DIAMONDS_PER_ENERGY))) {
                return;
            }
            GlobalData.Instance.FullRegenEnergy();
            CheckEnergy();
        } else {
            // Energy is already full, so the dialog reopens in its Full state.
            SetAddEnergyPanel(true);
        }
    }

    public void OnAddEnergyCancelClick() {
        SetAddEnergyPanel(false);
    }
}
