/*
 * Credits panel with a return button, social follow links and a one-time gift. The "Gift" child is
 * shown only while GlobalData's claim index is below the present version. Pressing it writes the
 * gem amount into "GiftConfirm" and opens that dialog. Confirming hides the dialog, calls
 * AddPresent, then rechecks whether the gift should still show.
 */
using UnityEngine;
using GlobalEnum;

public class UIControllerCredits : MonoBehaviour
{
    Transform _presentRoot;
    Transform _presentClaimRoot;

    public static UIControllerCredits Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
        _presentRoot = transform.Find("Gift");
        _presentClaimRoot = transform.Find("GiftConfirm");
    }

    /// <summary>
    /// Each time the panel is shown, the gift button is rechecked and any confirm dialog left open
    /// is closed.
    /// </summary>
    void OnEnable()
    {
        CheckStatusOfPresent();
        _presentClaimRoot.gameObject.SetActive(false);
    }

    void CheckStatusOfPresent()
    {
        _presentRoot.gameObject.SetActive(GlobalData.Instance.PresentClaimIndex < GlobalData.Instance.presentVersion);
    }

    public void OnReturnButtonClick()
    {
        UIController.Instance.ClosePanel("Credits");
        UISoundController.Instance.PlaySFX(UISFX.UIClose);
    }

    /// <summary>
    /// Maps the button's type string to an entry of the link array; any other string does nothing.
    /// </summary>
    public void OnFollowButtonClick(string type)
    {
        switch (type)
        {
            case "Facebook":
                Application.OpenURL(GlobalData.Instance.snsAdress[0]);
                break;
            case "Twitter":
                Application.OpenURL(GlobalData.Instance.snsAdress[1]);
                break;
            case "Instagram":
                Application.OpenURL(GlobalData.Instance.snsAdress[2]);
                break;
        }
    }

    public void OnPresentButtonClick()
    {
        _presentClaimRoot.Find("Value").GetComponent<UnityEngine.UI.Text>().text =
            GlobalData.Instance.presentGem.ToString();

        _presentClaimRoot.gameObject.SetActive(true);
        UISoundController.Instance.PlaySFX(UISFX.UIOpen);
    }

    public void OnPresentClaimButtonClick()
    {
        _presentClaimRoot.gameObject.SetActive(false);
        GlobalData.Instance.AddPresent();

        CheckStatusOfPresent();
        UISoundController.Instance.PlaySFX(UISFX.Diamond);

    }
}
