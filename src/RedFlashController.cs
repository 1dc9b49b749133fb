/*
 * Puts the given animator controller on every direct child, adding an Animator where one is
 * missing. StartFlash then fires the "Flash" trigger on each child, so it relies on AddAnimator
 * having run first.
 */
using UnityEngine;

public class RedFlashController : MonoBehaviour 
{
	Animator _targetAnimator;
    
    public void AddAnimator(RuntimeAnimatorController animCtrlr)
	{
        for (int i = 0; i < transform.childCount; i++)
        {
            _targetAnimator = transform.GetChild(i).GetComponent<Animator>();
            if (_targetAnimator == null)
            {
                transform.GetChild(i).gameObject.AddComponent<Animator>().runtimeAnimatorController = animCtrlr;
            }
            else
            {
                _targetAnimator.runtimeAnimatorController = animCtrlr;
            }
        }
	}

    public void StartFlash()
	{
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<Animator>().SetTrigger("Flash");
        }
	}
}
