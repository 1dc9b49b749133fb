/*
 * Background-layer panel switcher that registers itself as the static Instance on Awake. Opening
 * or closing a panel toggles the child found under that name, and a name with no match is silently
 * ignored.
 */
using UnityEngine;
using GlobalEnum;
using DataStructs;
using static ConfigLoader;

public class UIBgController : MonoBehaviour
{
    static UIBgController _instance;
    
    public static UIBgController Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake() { _instance = this; }

    public void OpenPanel(string name)
    {
        SetPanelState(name, true);
    }

    public void ClosePanel(string name)
    {
        SetPanelState(name, false);
    }

    void SetPanelState(string name, bool isActive)
    {
        if (transform.Find(name) != null)
        {
            transform.Find(name).gameObject.SetActive(isActive);
        }
    }

}
