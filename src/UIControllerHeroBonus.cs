/*
 * Hero bonus list panel. Whenever it is enabled, each child of List/Content redraws itself with
 * bonus id set to its index plus one. Returning closes the panel without popping the UI stack.
 */
using UnityEngine;
using System.Collections.Generic;
using GlobalEnum;

public class UIControllerHeroBonus : MonoBehaviour
{
    Transform _listRoot;


    public static UIControllerHeroBonus Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
        _listRoot = transform.Find("List/Content");
    }

    void OnEnable()
    {
        RefreshPanels();
    }

    /// <summary>
    /// Children beyond the configured bonus count hide themselves inside RefreshPanel.
    /// </summary>
    void RefreshPanels()
    {
        for (int i = 0; i < _listRoot.childCount; i++)
        {
            _listRoot.GetChild(i).GetComponent<UIControllerHeroBonusListElement>().RefreshPanel(i + 1);
        }

    }

    public void OnReturnButtonClick()
    {
        UIController.Instance.ClosePanel("HeroBonus", false);
        UISoundController.Instance.PlaySFX(UISFX.UIClose);
    }
}
