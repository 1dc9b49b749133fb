/*
 * Shows one child of modelRoot at a time, stepping left or right with wrap-around, and shows the
 * HeroLabel UI only while the model at index 3 is displayed.
 */
using UnityEngine;

public class ScreenshotController : MonoBehaviour
{
    public Transform modelRoot;
    public Transform uiRoot;

    private int _index;

    void Awake()
    {
        _index = 0;

        SetByIndex(_index);
    }

    private void SetByIndex(int index)
    {
        for (int i = 0; i < modelRoot.childCount; i++)
        {
            modelRoot.GetChild(i).gameObject.SetActive(i == index);
        }

        uiRoot.Find("HeroLabel").gameObject.SetActive(index == 3);
    }

    public void OnLeftClick()
    {
        if (_index == 0)
        {
            // Going left from the first model wraps to the last: with 5 children, index 0 becomes
            // 4.
            _index = modelRoot.childCount - 1;
        }
        else
        {
            _index--;
        }

        SetByIndex(_index);
    }

    public void OnRightClick()
    {
        if (_index == modelRoot.childCount - 1)
        {
            _index = 0;
        }
        else
        {
            _index++;
        }

        SetByIndex(_index);
    }
}
