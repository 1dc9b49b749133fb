/*
 * Snaps this object's position once, on Awake, to the first of two target transforms that is set
 * and active in the hierarchy; if neither qualifies, the object stays where it is.
 */
using UnityEngine;
using GlobalEnum;
using DataStructs;
using static ConfigLoader;

public class UIAligner : MonoBehaviour
{
    public Transform target;
    public Transform secondTarget;
    
    // Use this for initialization
    void Awake()
    {
        if (target != null && target.gameObject.activeInHierarchy)
        {
            transform.position = target.position;
        }
        else if (secondTarget != null && secondTarget.gameObject.activeInHierarchy)
        {
            transform.position = secondTarget.position;
        }
    }
}
