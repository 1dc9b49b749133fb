/*
 * Turns this object about the vertical axis to face the next arrow target, or the portal when no
 * target exists.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    private Transform _target;

    void OnEnable()
    {
        _target = StageController.Instance.GetNextArrowTarget();
        if (_target == null)
        {
            _target = StageController.Instance.GetPortal();
        }
    }

    void Update()
    {
        transform.LookAt(_target);
        transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
    }
}
