/*
 * Registers itself as the shared instance and, in Awake, caches the tip text, the animation
 * transform and the local positions of the left and right edge markers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControllerLoading : MonoBehaviour {
    public static UIControllerLoading Instance { get; private set; }

    private Text _tip;
    private Transform _edge;
    private Vector3 _startPos;
    private Vector3 _endPos;
    private Transform _loadingAnim;

	// Use this for initialization
	void Awake () {
        Instance = this;

        _tip = transform.Find("Tip").GetComponent<Text>();
        _loadingAnim = transform.Find("LoadingAnim");

        _startPos = transform.Find("EdgeL").localPosition;
        _endPos = transform.Find("EdgeR").localPosition;
	}

    void OnEnable() {
    }

    public void UpdateLoadingAnimPos(float percentage) {
    }
}
