/*
 * Drag-to-scroll test. While the left button is held, vertical mouse movement pushes the target
 * along z. After release it keeps drifting by the last frame's movement, fading linearly to zero
 * over inertialScrollTime seconds.
 */
using UnityEngine;

public class ScrollerTest : MonoBehaviour
{
    public Transform target;
    public float changeRate;
    public float inertialScrollTime;

    private bool _isScrolling;
    private bool _isInertialScrolling;
    private Vector3 _endSpeed;
    private float _endTime;
    private Vector3 _lastPos;

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            print("Start");
            _isScrolling = true;
            _isInertialScrolling = false;
            _lastPos = Input.mousePosition;
        }
        else if(Input.GetMouseButtonUp(0))
        {
            print("End");
            _isScrolling = false;
            _isInertialScrolling = true;
        }

        if(_isScrolling)
        {
            print(Input.mousePosition.y + " | " + _lastPos.y);
            target.position -= new Vector3(0, 0, (Input.mousePosition - _lastPos).y * changeRate);
            _endSpeed = new Vector3(0, 0, (-(Input.mousePosition - _lastPos).y) * changeRate);
            _endTime = Time.time;
            _lastPos = Input.mousePosition;
        }

        if(_isInertialScrolling)
        {
            // E.g. 0.2 s into a 0.5 s fade, each frame moves 60% of _endSpeed; Lerp clamps, so the
            // step stays zero after the fade until the next press clears the flag.
            target.position += Vector3.Lerp(_endSpeed, Vector3.zero, (Time.time - _endTime) / inertialScrollTime);
        }
    }
}
