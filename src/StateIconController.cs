/*
 * Singleton that shows buff icons for attack speed-up, magnet and shield. The icons start under
 * the Pool child, and SetState maps an item type to its icon. Activation moves the icon under
 * Active and plays its Active animation. Deactivation plays Fade and, half a second later, hides
 * the icon and returns it to Pool. _stateDic keeps each icon's latest requested state, so
 * reactivating during that half second cancels the pending return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StateIconController : MonoBehaviour
{
    public static StateIconController Instance
    {
        get;
        private set;
    }

    private Dictionary<Transform, bool> _stateDic = new Dictionary<Transform,bool>();
    private Transform _activeRoot;
    private Transform _poolRoot;

    private Transform _attackAccelIcon;
    private Transform _magnetIcon;
    private Transform _shieldIcon;
    private Transform _targetIcon;

    private void Awake()
    {
        Instance = this;

        _activeRoot = transform.Find("Active");
        _poolRoot = transform.Find("Pool");

        _attackAccelIcon = _poolRoot.Find("AttackAccel");
        _magnetIcon = _poolRoot.Find("Magnet");
        _shieldIcon = _poolRoot.Find("Shield");

        _stateDic.Add(_attackAccelIcon, false);
        _stateDic.Add(_magnetIcon, false);
        _stateDic.Add(_shieldIcon, false);
    }

    //called by outer script
    public void SetState(GlobalEnum.CollectableItemType type, bool isActive)
    {
        switch (type)
        {
            case GlobalEnum.CollectableItemType.AttackAccel:
                _targetIcon = _attackAccelIcon;
                break;
            case GlobalEnum.CollectableItemType.Magnet:
                _targetIcon = _magnetIcon;
                break;
            case GlobalEnum.CollectableItemType.Shield:
                _targetIcon = _shieldIcon;
                break;
            // Other item types have no icon and are ignored.
            default:
                return;
        }

        if (isActive)
            ActivateIcon(_targetIcon);
        else
            DeactivateIcon(_targetIcon);
    }

    //UI operation
    private void ActivateIcon(Transform target)
    {
        _stateDic[target] = true;

        // Moving an already active icon out and back in places it last among Active's children, so
        // a refreshed buff shows as the newest.
        if(target.parent == _activeRoot)
        {
            target.SetParent(_poolRoot);
        }

        target.SetParent(_activeRoot);

        if (!target.gameObject.activeInHierarchy)
            target.gameObject.SetActive(true);

        target.GetComponent<Animator>().SetTrigger("Active");
    }

    private void DeactivateIcon(Transform target)
    {
        _stateDic[target] = false;

        StartCoroutine(WaitAndClose(target));
    }

    //animation waiting
    private IEnumerator WaitAndClose(Transform target)
    {
        target.GetComponent<Animator>().SetTrigger("Fade");

        yield return new WaitForSeconds(0.5f);

        if (_stateDic[target] == false)
        {
            target.SetParent(_poolRoot);
            target.gameObject.SetActive(false);
        }
    }
}
