/*
 * Turns the first touch on screen into one swipe direction per touch and passes it to the attached
 * handlers. Update polls the touch each frame while the game runs or a tutorial is active. On
 * touch begin the start point is stored. The first move that lands at least the sensitivity
 * distance from that point is sorted into Up, Down, Left or Right. OnDirectionChange then forwards
 * it, or during a tutorial forwards only the target direction and advances the tutorial step.
 * Awake stores the static instance and turns off every child object.
 */
using UnityEngine;
using System.Collections;

public class InputListener : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    private static InputListener _instance;

    /// <summary>
    /// When false, OnDirectionChange drops swipes, but detection still marks the touch as answered,
    /// so turning listening back on mid-touch does not replay that swipe.
    /// </summary>
    private bool                _isListening    = true;
    /// <summary>
    /// While true, input is read even when the game is not running, and only swipes equal to
    /// _targetDirection are forwarded.
    /// </summary>
    private bool                _isDoingTutorial;
    private GlobalEnum.DirectionEnum _targetDirection;
    public  Camera              _camera;

    public delegate             void    DirectionChangeDelegate (GlobalEnum.DirectionEnum direction);
    
    /// <summary>
    /// Multicast handler list; OnDirectionChange calls Invoke on it directly, so at least one
    /// handler must be attached before a swipe is forwarded.
    /// </summary>
    private DirectionChangeDelegate onDirectionChange;
    private Vector2             _startPos;
    private Vector2             _dirVector;
    private Touch               _touch;
    /// <summary>
    /// Reset on TouchPhase.Began, so each touch produces at most one direction.
    /// </summary>
    private bool                _hasResponse;
    private Vector3             _temp;

    private bool                _isMoving;

    
    public static InputListener Instance
    {
        get { return _instance; }
    }
    
    public void SetListening (bool isListening)
    {
        _isListening = isListening;
    }

    public void SetDoingTutorial(bool isDoingTutorial, GlobalEnum.DirectionEnum direction)
    {
        _isDoingTutorial    = isDoingTutorial;
        _targetDirection    = direction;
    }

    

    public void AttachDirectionChangeDelegate(DirectionChangeDelegate del)
    {
        onDirectionChange   += del;
    }

    public void DetachDirectionChangeDelegate(DirectionChangeDelegate del)
    {
        onDirectionChange   -= del;
    }

    private void Awake ()
    {
        _instance = this;
        ShutDownTrail();
        _isMoving               =   false;
    }
    
    private void Update ()
    {
        CheckInputDirection ();
    }

    public void SetMoving(bool isMoving)
    {
        _isMoving = isMoving;
    }

    private void CheckInputDirection()
    {
        // Input is ignored unless the game is running or a tutorial step is active.
        if (!GameController.Instance.IsGaming && !_isDoingTutorial)
            return;

        if (Input.touchCount > 0)
        {
            // Only touch index 0 is read; further fingers are ignored.
            _touch      =   Input.GetTouch (0);
            switch (_touch.phase)
            {
            case TouchPhase.Began:
                _hasResponse    =   false;
                _startPos       =   _touch.position;
                break;
              
            case TouchPhase.Moved:
                if (_hasResponse)
                    return;
                if (!CheckSensitivity(_touch.position)) 
                    return;
                // Uses the total displacement from the touch start, not the per-frame delta; e.g.
                // start (100,100) and current (160,130) give (60,30), which GetTouchDirection
                // reads as Right.
                _dirVector      =   _touch.position - _startPos;
                OnDirectionChange(GetTouchDirection(_dirVector));
                // Set even when the swipe was dropped by the listening or tutorial checks, so a
                // rejected swipe needs a new touch.
                _hasResponse    =   true;
                break;
            
            case TouchPhase.Ended:
                break;

            default:
                break;
              
            }
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            HeroLeaderController.Instance.KillTest();
        }
    }

    private void OnDirectionChange(GlobalEnum.DirectionEnum direction)
    {
        if (!_isListening)
            return;

        if (_isDoingTutorial)
        {
            // A wrong direction during a tutorial step is swallowed without notifying handlers.
            if (direction == _targetDirection)
            {
                onDirectionChange.Invoke(direction);
                GameController.Instance.OnFinishTutorialStep(Vector3.zero);
            }

            return;
        }

        onDirectionChange.Invoke(direction);
    }

    private bool CheckSensitivity(Vector2 pos)
    {
        // Screen-space distance with an inclusive threshold, so a move of exactly inputSensitivity
        // counts.
        return (Vector2.Distance (pos, _startPos) >= GlobalData.Instance.inputSensitivity);
    }

    /// <summary>
    /// Chooses the larger axis of the displacement. Equal axes resolve by quadrant: (30,30) gives
    /// Up, (30,-30) gives Right, (-30,30) gives Left and (-30,-30) gives Down. A zero vector gives
    /// None. A pure horizontal move such as (40,0) gives Right.
    /// </summary>
    private GlobalEnum.DirectionEnum GetTouchDirection(Vector2 dirVector)
    {
        if (dirVector.x == 0 && dirVector.y == 0)
        {
            return GlobalEnum.DirectionEnum.None;
        }

        if (dirVector.x >= 0)
        {
            if (dirVector.y >= 0)
            {
                if (Mathf.Abs(dirVector.x) > Mathf.Abs(dirVector.y))
                {
                    return GlobalEnum.DirectionEnum.Right;
                }
                else
                {
                    return GlobalEnum.DirectionEnum.Up;
                }
            }
            else
            {
                if (Mathf.Abs(dirVector.x) >= Mathf.Abs(dirVector.y))
                {
                    return GlobalEnum.DirectionEnum.Right;
                }
                else
                {
                    return GlobalEnum.DirectionEnum.Down;
                }
            }
        }
        else
        {
            if (dirVector.y >= 0)
            {
                if (Mathf.Abs(dirVector.x) >= Mathf.Abs(dirVector.y))
                {
                    return GlobalEnum.DirectionEnum.Left;
                }
                else
                {
                    return GlobalEnum.DirectionEnum.Up;
                }
            }
            else
            {
                if (Mathf.Abs(dirVector.x) > Mathf.Abs(dirVector.y))
                {
                    return GlobalEnum.DirectionEnum.Left;
                }
                else
                {
                    return GlobalEnum.DirectionEnum.Down;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first inactive child; when all are active it falls back to child 0, so at least
    /// one child is required.
    /// </summary>
    private Transform GetTrail()
    {
        for (int a=0;a<transform.childCount;a++)
        {
            if (!transform.GetChild(a).gameObject.activeInHierarchy)
                return transform.GetChild(a);
        }
        return transform.GetChild(0);
    }

    IEnumerator WaitAndShutDownTrail(Transform trail)
    {
        // The null check also covers a trail whose object was destroyed during the wait, since
        // Unity objects compare equal to null once destroyed.
        yield return new WaitForSeconds(0.5f);
        if (trail != null)
            trail.gameObject.SetActive(false);
    }

    public void ShutDownTrail()
    {
        for (int a = 0; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.SetActive(false);
        }
    }
}
