/*
 * Wraps the Unity Ads API behind a static instance so other scripts can ask whether one rewarded
 * video placement is ready and show it once Start has initialized the SDK.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    string _gameId = "YOUR_UNITY_ADS_GAME_ID";
    string _placementType = "rewardedVideo";

    public static AdManager Instance { get; private set; }

    private void Awake() {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        Advertisement.Initialize(_gameId);
    }

    public bool IsAdReady() {
        return Advertisement.IsReady(_placementType);
    }

    public void ShowAd(ShowOptions options) {
        Advertisement.Show(_placementType, options);
    }
}
