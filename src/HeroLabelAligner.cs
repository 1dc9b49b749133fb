/*
 * When enabled, moves this UI label once to 20 units above the target, converting game-camera
 * screen space into UI-camera world space; it does not follow afterwards.
 */
using UnityEngine;

public class HeroLabelAligner : MonoBehaviour
{
    public Camera uiCamera;
    public Camera gameCamera;
    public Transform target;

    private Vector3 _tempPos;
    private Vector3 _offset;

    void Awake()
    {
        _offset = new Vector3(0, 20, 0);
    }

    void OnEnable()
    {
        _tempPos = uiCamera.ScreenToWorldPoint(gameCamera.WorldToScreenPoint(target.position + _offset));

        transform.position = _tempPos;
    }
}
