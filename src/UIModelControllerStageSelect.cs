/*
 * Scrolls a target along z by vertical touch drags, keeps it between two stage anchors, and lets
 * it glide to a stop after release. A touch that ends without moving is a tap, and a ray from the
 * stage camera picks the stage whose collider it hits. Awake scales the drag rate to screen height
 * and places a mark on every anchor; input is ignored for half a second after each enable and
 * while UIController reports stages not draggable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIModelControllerStageSelect : MonoBehaviour
{
    public Transform target;
    public Transform lowerLimit;
    public Transform upperLimit;

    public GameObject stageMarkPref;

    public float changeRate;
    public float inertialScrollTime;

    private bool _isScrolling = false;
    private bool _isInertialScrolling = false;
    private bool _hasMove = false;
    private Vector3 _endSpeed;
    private float _endTime;

    private Vector3 _lastPos;

    private Transform _stageMarkRoot;

    private GameObject _go;

    private bool _isReady = false;

    private Camera _camera;
    private Ray _ray;
    private RaycastHit _hit;

    /// <summary>
    /// Limits are the fifth anchor and the third from last. Every tenth anchor (i = 9, 19, ...)
    /// gets a Boss mark; the others keep their prefab appearance, since SetStageMarkType is never
    /// called on them.
    /// </summary>
    public void LoadStageMarks()
    {
        _stageMarkRoot = transform.Find("StageMarks");
        lowerLimit = _stageMarkRoot.GetChild(4);
        upperLimit = _stageMarkRoot.GetChild(_stageMarkRoot.childCount - 3);

        for (int i = 0; i < _stageMarkRoot.childCount; i++)
        {
            _go = Instantiate(stageMarkPref, Vector3.zero, Quaternion.identity) as GameObject;
            _go.transform.parent = _stageMarkRoot.GetChild(i);
            _go.transform.localPosition = Vector3.zero;
            if ((i + 1) % 10 == 0)
            {
                _go.GetComponent<UIStageMark>().SetStageMarkType(GlobalEnum.StageMarkType.Boss);
            }
        }
    }

    void Awake()
    {
        _camera = transform.Find("CameraHandle/StageSelectCamera").GetComponent<Camera>();
        // Rate per pixel is scaled to a 600-pixel-tall screen: on a 1200-pixel screen it halves,
        // so swiping the same share of the screen moves the target the same distance.
        changeRate /= Screen.height / 600f;

        LoadStageMarks();
    }

    void OnEnable()
    {
        // Each enable blocks input for 0.5 seconds; disabling stops the coroutine, and the next
        // enable starts a new one.
        _isReady = false;
        StartCoroutine(WaitAndSetReady());
    }

    IEnumerator WaitAndSetReady()
    {
        yield return new WaitForSeconds(0.5f);
        _isReady = true;
    }

    void Update()
    {
        if (!_isReady)
        {
            return;
        }

        if (!UIController.Instance.IsStageDraggable)
        {
            return;
        }

        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                _isScrolling = true;
                _isInertialScrolling = false;
                _hasMove = false;
                _lastPos = Input.touches[0].position;
            }
            else if (Input.touches[0].phase == TouchPhase.Ended)
            {
                _isScrolling = false;
                _isInertialScrolling = true;

                // A touch with no Moved phase counts as a tap.
                if (!_hasMove)
                {
                    ScreenTouched(Input.touches[0].position);
                }
            }

            if (_isScrolling && Input.touches[0].phase == TouchPhase.Moved)
            {
                if (!_hasMove)
                {
                    _hasMove = true;
                }

                // The drag moves the target only while it is inside the limits, then clamps any
                // overshoot back to the nearest limit.
                if (target.position.z >= lowerLimit.position.z)
                {
                    if (target.position.z <= upperLimit.position.z)
                    {
                        target.position -= new Vector3(0, 0, (Input.touches[0].position.y - _lastPos.y) * changeRate);
                        if (target.position.z < lowerLimit.position.z)
                        {
                            target.position = new Vector3(target.position.x, target.position.y, lowerLimit.position.z);
                        }
                        else if (target.position.z > upperLimit.position.z)
                        {
                            target.position = new Vector3(target.position.x, target.position.y, upperLimit.position.z);
                        }
                    }
                }
                // Holds the last frame's displacement as the glide's starting step.
                _endSpeed = new Vector3(0, 0, -(Input.touches[0].position.y - _lastPos.y) * changeRate);
                _endTime = Time.time;
                _lastPos = Input.touches[0].position;
            }
        }

        // The slide goes on after the finger is lifted, in the frames with no touch.
        if (_isInertialScrolling)
        {
            if (target.position.z >= lowerLimit.position.z)
            {
                if (target.position.z <= upperLimit.position.z)
                {
                    // The step fades linearly from _endSpeed to zero over inertialScrollTime
                    // seconds after the last move, and Lerp clamps so it stays zero after that.
                    // Example: _endSpeed.z -0.4 and inertialScrollTime 0.5 give -0.2 per frame at
                    // 0.25 s.
                    target.position += Vector3.Lerp(_endSpeed, Vector3.zero, (Time.time - _endTime) / inertialScrollTime);
                    if (target.position.z < lowerLimit.position.z)
                    {
                        target.position = new Vector3(target.position.x, target.position.y, lowerLimit.position.z);
                    }
                    else if (target.position.z > upperLimit.position.z)
                    {
                        target.position = new Vector3(target.position.x, target.position.y, upperLimit.position.z);
                    }
                }
            }
        }
    }

    private void ScreenTouched(Vector3 position)
    {
        _ray = _camera.ScreenPointToRay(position);
        if (Physics.Raycast(_ray, out _hit))
        {
            // The hit collider's parent name must be an integer stage number, or int.Parse throws.
            GlobalData.Instance.SetStageSelected(int.Parse(_hit.collider.transform.parent.name));
            UIControllerStageSelect.Instance.OnStageSelect(int.Parse(_hit.collider.transform.parent.name));
        }
    }
}
