/*
 * On each left-click, moves this object to the click point in UI-camera world space, with z forced
 * to 0 by the two-argument Vector3.
 */
using UnityEngine;

public class InputTest : MonoBehaviour
{
    public Transform target;
    public Camera uiCamera;
    private Vector3 _tempVector3;

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            _tempVector3 = uiCamera.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(_tempVector3.x, _tempVector3.y);
        }
    }
}
