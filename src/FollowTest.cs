/*
 * Every frame, moves this object to the target's on-screen spot by mapping the game camera's
 * screen point into UI-camera world space.
 */
using UnityEngine;

public class FollowTest : MonoBehaviour
{
    public Transform target;
    public Camera uiCamera;
    public Camera gameCamera;

    void Update()
    {
        transform.position = uiCamera.ScreenToWorldPoint(gameCamera.WorldToScreenPoint(target.position));
    }
}
