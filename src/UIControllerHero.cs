/*
 * Hero panel. Each time the panel is enabled, its home and more-hero buttons stay locked for one
 * second, unless SetDoWait(false) was called just before. That call skips a single lock and then
 * resets the flag. Leaving the panel shows the main view again, closes Hero without popping the UI
 * stack, reopens the Main models and saves the start heroes. The no-leader warning hides itself
 * after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GlobalEnum;

public class UIControllerHero : MonoBehaviour
{
    int _currentSelect;
    ConfigLoader.Hero _heroTemplate;
    int[] _heroIds;
    bool _doWait = true;
    bool _isWaiting;
    Transform _noLeaderWarning;
    Coroutine _hideWarningCoroutine;

    public static UIControllerHero Instance
    {
        get;
        private set;
    }

    public void SetDoWait(bool isDo)
    {
        _doWait = isDo;
    }

    void Awake()
    {
        Instance = this;
        _noLeaderWarning = transform.Find("NoLeaderWarning");
    }

    /// <summary>
    /// _doWait is consumed here: a false value skips the delay for this one enable and is set back
    /// to true.
    /// </summary>
    void OnEnable()
    {
        if (_doWait)
        {
            _isWaiting = true;
            StartCoroutine(WaitAndEnableFunction());
        }
        else
        {
            _doWait = true;
            _isWaiting = false;
        }
    }

    IEnumerator WaitAndEnableFunction()
    {
        yield return new WaitForSeconds(1f);
        _isWaiting = false;
    }

    public void OnHomeButtonClick()
    {
        if (_isWaiting)
        {
            return;
        }

        UIControllerMain.Instance.ShowAll();
        UIController.Instance.ClosePanel("Hero", false);
        UIModelController.Instance.OpenPanel("Main");
        UIHeroSelectDragListener.Instance.SaveStartHeroes();
        UISoundController.Instance.PlaySFX(UISFX.UIClose);
    }

    public void OnMoreHeroClick()
    {
        if (_isWaiting)
        {
            return;
        }

        UIControllerMain.Instance.ShowAll();
        UIController.Instance.ClosePanel("Hero", false);
        UIModelController.Instance.OpenPanel("Main");

        UIHeroSelectDragListener.Instance.SaveStartHeroes();

        UIControllerMain.Instance.OnShopButtonClick();
    }


    /// <summary>
    /// A warning that is already visible is turned off and on again, and the pending hide coroutine
    /// is stopped, so the 1.5 second timer starts over.
    /// </summary>
    public void ShowNoLeaderWarning()
    {
        if (_noLeaderWarning.gameObject.activeInHierarchy)
        {
            _noLeaderWarning.gameObject.SetActive(false);
        }

        _noLeaderWarning.gameObject.SetActive(true);

        if (_hideWarningCoroutine != null)
        {
            StopCoroutine(_hideWarningCoroutine);
        }
        _hideWarningCoroutine = StartCoroutine(WaitAndHideNoLeaderWarning());
    }

    IEnumerator WaitAndHideNoLeaderWarning()
    {
        yield return new WaitForSeconds(1.5f);
        _noLeaderWarning.gameObject.SetActive(false);
    }

    public void OnHeroBonusClick()
    {
        UIController.Instance.OpenPanel("HeroBonus");
        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }
}
