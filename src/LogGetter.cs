/*
 * Makes the parent clickable to leave the credits, and refreshes this Text with the global log
 * each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogGetter : MonoBehaviour
{
    #region Unity Methods
    void Awake() {
        transform.parent.gameObject.AddComponent<Button>().onClick.AddListener(
                () => {
                    UIControllerCredits.Instance.OnReturnButtonClick();
                }
        );
    }

    void OnEnable() {
        transform.GetComponent<Text>().text = GlobalData.Instance.GetLog();
    }
    #endregion
}
