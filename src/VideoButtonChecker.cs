/*
 * Polls ad readiness every frame so the attached button is clickable only while a rewarded ad can
 * be shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class VideoButtonChecker : MonoBehaviour
{
    Button _button;

    private void Awake() {
        _button = transform.GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        _button.interactable = AdManager.Instance.IsAdReady();
    }
}
