/*
 * On Awake, sizes the 2D box collider to the screen size plus the summed sizeDelta of this object
 * and each ancestor below the object named "Canvas". Each of those must have a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using GlobalEnum;
using DataStructs;

public class test1 : MonoBehaviour
{
    Transform _target;
    Vector2 _deltaSize = new Vector2();

    void Awake()
    {
        gameObject.GetComponent<BoxCollider2D>().size = GetColliderSize();
    }

    Vector2 GetColliderSize()
    {
        _target = transform;
        do
        {
            _deltaSize += _target.GetComponent<RectTransform>().sizeDelta;
            _target = _target.parent;
        } while (_target.name != "Canvas");

        return new Vector2(Screen.width, Screen.height) + _deltaSize;
    }
}
