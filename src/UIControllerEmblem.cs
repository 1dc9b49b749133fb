/*
 * Emblem list with per-emblem upgrades. Panels under ScrollView/Content are laid out in reverse,
 * so emblem id maps to child (count - id) and id 1 is the last child. The upgrade button opens a
 * confirm dialog priced from the emblem config. Confirming charges coins or diamonds through
 * GlobalData, levels the emblem, plays an effect, and animates its progress bar in LateUpdate for
 * one second before redrawing the panel. Upgrade clicks are ignored while that animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GlobalEnum;

public class UIControllerEmblem : MonoBehaviour
{
    Transform _panelRoot;
    Transform _upgradeConfirmPanel;
    int _panelCount;
    Transform _targetPanel;
    int _emblemToUpgrade;
    ConfigLoader.Emblem _emblemTemplate;
    bool _isRefreshing = false;
    UnityEngine.UI.Image _progressBar;
    float _lastPos;
    float _targetPos;
    float _timeSinceStart = 0f;


    public static UIControllerEmblem Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
        _panelRoot = transform.Find("ScrollView/Content");
        _upgradeConfirmPanel = transform.Find("UpgradeConfirm");

        InitiateEmblemIcons();
    }

    /// <summary>
    /// Each child panel is filled and wired; having fewer panels than configured emblems only logs
    /// a warning.
    /// </summary>
    void InitiateEmblemIcons()
    {
        _panelCount = _panelRoot.childCount;
        if (_panelCount < ConfigLoader.GetEmblemAmount())
        {
            print("Warning! Not Enough Emblem Panels!");
        }
        for (int i = 0; i < _panelCount; i++)
        {
            // id is a fresh local each iteration, so every listener closure keeps its own value.
            // Child (count - i - 1) is the same as child (count - id), matching RefreshEmblem's
            // mapping.
            int id = i + 1;
            RefreshEmblem(id);

            _panelRoot.GetChild(_panelCount - i - 1).Find("Upgrade").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
                () => { OnUpgradeButtonClick(id); }
                );
        }
    }

    void RefreshEmblem(int id)
    {
        _targetPanel = _panelRoot.GetChild(_panelCount - id);

        // Emblem 1 has one level: its frame changes from the special frame to frame 5 once its
        // level reaches 1, and its maximum is 1, while every other emblem has a maximum of 5.
        if (id == 1)
        {
            _targetPanel.Find("Icon/Frame").GetComponent<UnityEngine.UI.Image>().sprite =
                GlobalData.Instance.GetEmblemLevel(id) >= 1 ? IconCenter.Instance.GetEmblemFrame(5) : IconCenter.Instance.emblemFrameSpecial;
        }
        else
        {
            _targetPanel.Find("Icon/Frame").GetComponent<UnityEngine.UI.Image>().sprite =
                IconCenter.Instance.GetEmblemFrame(GlobalData.Instance.GetEmblemLevel(id));
        }

        _targetPanel.Find("Icon/Icon").GetComponent<UnityEngine.UI.Image>().sprite =
            IconCenter.Instance.emblemIcons[id - 1];

        _targetPanel.Find("Desc/Name").GetComponent<UnityEngine.UI.Text>().text =
            ConfigLoader.GetEmblem(id).name;

        // The effect percentage is appended only to leveled emblems other than 1; for example, an
        // effect value of 0.15 is shown as 15%.
        if (id == 1 || GlobalData.Instance.GetEmblemLevel(id) == 0)
        {
            _targetPanel.Find("Desc/Desc").GetComponent<UnityEngine.UI.Text>().text =
            ConfigLoader.GetEmblem(id).desc;
        }
        else
        {
            _targetPanel.Find("Desc/Desc").GetComponent<UnityEngine.UI.Text>().text =
            ConfigLoader.GetEmblem(id).desc +
            string.Format("{0:0%}", ConfigLoader.GetEmblem(id).GetEffectValue(GlobalData.Instance.GetEmblemLevel(id)));
        }

        // Fill is level divided by maximum; for example, level 3 of 5 gives 0.6.
        _targetPanel.Find("ProgressBar/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount =
            (float)GlobalData.Instance.GetEmblemLevel(id) / (float)(id == 1 ? 1 : 5);


        // Below the maximum the upgrade button is shown; at the maximum it is replaced by the
        // max-level mark.
        if (GlobalData.Instance.GetEmblemLevel(id) < (id == 1 ? 1 : 5))
        {
            _targetPanel.Find("Upgrade").gameObject.SetActive(true);
            _targetPanel.Find("MaxLevelMark").gameObject.SetActive(false);
        }
        else
        {
            _targetPanel.Find("Upgrade").gameObject.SetActive(false);
            _targetPanel.Find("MaxLevelMark").gameObject.SetActive(true);
        }
    }

    public void OnUpgradeButtonClick(int id)
    {
        // Blocks a new upgrade while the previous progress bar animation is still running.
        if (_isRefreshing){return;}

        _emblemToUpgrade = id;
        RefreshUpgradeConfirmInfo(id);
        SetUpgradeConfirmPanel(true);
    }

    void RefreshUpgradeConfirmInfo(int id)
    {
        _emblemTemplate = ConfigLoader.GetEmblem(id);
        // priceType -1 shows the level-1 price in the RMB slot. Any other type shows the next
        // level's price in the Gold slot; for example, an emblem at level 2 shows the level-3
        // price.
        if (_emblemTemplate.priceType == -1)
        {
            _upgradeConfirmPanel.Find("Costs/RMB/Value").GetComponent<UnityEngine.UI.Text>().text =
                string.Format("RMB ￥{0:0.00}",_emblemTemplate.GetPriceValue(1));

            _upgradeConfirmPanel.Find("Costs/RMB").gameObject.SetActive(true);
            _upgradeConfirmPanel.Find("Costs/Gold").gameObject.SetActive(false);
        }
        else
        {
            _upgradeConfirmPanel.Find("Costs/Gold/Value").GetComponent<UnityEngine.UI.Text>().text =
                _emblemTemplate.GetPriceValue(GlobalData.Instance.GetEmblemLevel(id) + 1).ToString();

            _upgradeConfirmPanel.Find("Costs/Gold").gameObject.SetActive(true);
            _upgradeConfirmPanel.Find("Costs/RMB").gameObject.SetActive(false);
        }

    }

    public void OnUpgradeConfirmClick()
    {
        SetUpgradeConfirmPanel(false);

        // -1 charges nothing here. Types 0 and 1 subtract the next-level price from coins or
        // diamonds, and a false return stops before the level-up.
        switch (_emblemTemplate.priceType)
        {
            case -1:
                break;
            case 0:
                if (!GlobalData.Instance.ModCoin(-_emblemTemplate.GetPriceValue(GlobalData.Instance.GetEmblemLevel(_emblemToUpgrade) + 1)))
                {
                    return;
                }
                break;
            case 1:
                if (!GlobalData.Instance.ModDiamond(-_emblemTemplate.GetPriceValue(GlobalData.Instance.GetEmblemLevel(_emblemToUpgrade) + 1)))
                {
                    return;
                }
                break;
        }

        // The level-up has to happen before the coroutine starts, because the coroutine reads the
        // new level to get the bar's start and end values.
        GlobalData.Instance.EmblemLevelUp(_emblemToUpgrade);
        PlayEmblemLevelUpFX(_emblemToUpgrade);
        StartCoroutine(WaitAndRefreshEmblem());
    }

    void PlayEmblemLevelUpFX(int id)
    {
        _targetPanel = _panelRoot.GetChild(_panelCount - id);
        UIFXController.Instance.PlayFXAt("Emblem", "LevelUp", _targetPanel.Find("Icon"));
    }

    IEnumerator WaitAndRefreshEmblem()
    {
        _progressBar = _panelRoot.GetChild(_panelCount - _emblemToUpgrade).Find("ProgressBar/Fill").GetComponent<UnityEngine.UI.Image>();
        // The bar starts at the previous level and ends at the new one; for example, going from
        // level 2 to 3 of 5 animates from 0.4 to 0.6.
        _lastPos = (float)(GlobalData.Instance.GetEmblemLevel(_emblemToUpgrade) - 1) / (float)(_emblemToUpgrade == 1 ? 1 : 5);
        _targetPos = (float)GlobalData.Instance.GetEmblemLevel(_emblemToUpgrade) / (float)(_emblemToUpgrade == 1 ? 1 : 5);
        _timeSinceStart = 0f;
        _isRefreshing = true;

        // Mathf.Lerp in LateUpdate reaches its target after one second, in step with this wait
        // before the panel is fully redrawn.
        yield return new WaitForSeconds(1f);
        RefreshEmblem(_emblemToUpgrade);
        _isRefreshing = false;
    }

    void LateUpdate()
    {
        if (_isRefreshing)
        {
            _timeSinceStart += Time.deltaTime;
            // Mathf.Lerp clamps t to the range 0 to 1, so the bar holds at the target once a
            // second has passed.
            _progressBar.fillAmount = Mathf.Lerp(_lastPos, _targetPos, _timeSinceStart);
        }
    }

    public void OnUpgradeCancelClick()
    {
        SetUpgradeConfirmPanel(false);
    }

    void SetUpgradeConfirmPanel(bool isOpen)
    {
        _upgradeConfirmPanel.gameObject.SetActive(isOpen);
    }


}
