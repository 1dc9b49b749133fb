/*
 * Singleton that switches the UI and game scene roots on and off; Awake activates both, so each
 * stays visible until a caller hides it.
 */
using UnityEngine;

public class SceneController : MonoBehaviour
{
    //instance
    public static SceneController Instance
    {
        get;
        private set;
    }

    public Transform UISceneRoot;
    public Transform GameSceneRoot;

    private void Awake()
    {
        Instance = this;

        SetUIScene(true);
        SetGameScene(true);
    }

    public void SetUIScene(bool isActive)
    {
        UISceneRoot.gameObject.SetActive(isActive);
    }

    public void SetGameScene(bool isActive)
    {
        GameSceneRoot.gameObject.SetActive(isActive);
    }
}
