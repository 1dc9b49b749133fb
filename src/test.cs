/*
 * Drag and drop between a scroll list of numbered items and a single slot, driven by mouse input
 * and 2D collider hit tests at the pointer. A press picks an item whose collider name starts with
 * "Im". Once the pointer leaves both that item and the panel, a floating copy follows it and
 * scrolling is locked. Releasing over the slot container stores the dragged id, and releasing the
 * slot item over the panel clears it. The slot and the list are then redrawn. The slot transform
 * is learned from the first hit on "Container".
 */
using UnityEngine;
using UnityEngine.UI;
using static ConfigLoader;
using DataStructs;
using GlobalEnum;

public class test : MonoBehaviour
{
    Collider2D[] _hit;
    Transform _target;
    bool _isDragging;
    bool _isOut;
    Transform _draggingTarget;

    Transform _slotRoot;
    string _idInSlot;
    string _overlap;
    int _idPointer;
    Transform _panelRoot;

    // Use this for initialization
    void Start()
    {
        // "None" marks an empty slot and is compared as a string throughout.
        _idInSlot = "None";
        _draggingTarget = transform.Find("Dragging").GetChild(0);
        _panelRoot = transform.parent.Find("Panel/Panel");

        RefreshSlot();
        RefreshScrollView();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _isDragging = true;
            _isOut = false;
            _target = TryGetTarget();
        }

        // On release, the drop zone decides the slot content. The view is then reset: the floating
        // copy is hidden, the item colour restored and scrolling re-enabled.
        if (Input.GetMouseButtonUp(0))
        {
            if (_target == null)
            {
                return;
            }

            _overlap = CheckOverlap();

            // Dropping a list item on the slot replaces the stored id; dragging the slot item,
            // named "ImageSlot", back onto the panel empties the slot.
            if (_overlap == "Slot" && _target.name != "ImageSlot")
            {
                _idInSlot = GetId(_target);
            }
            else if (_overlap == "Panel" && _target.name == "ImageSlot")
            {
                _idInSlot = "None";
            }

            RefreshSlot();
            RefreshScrollView();

            _isDragging = false;
            _draggingTarget.gameObject.SetActive(false);
            _target.GetComponent<Image>().color = Color.white;
            transform.parent.Find("Panel").GetComponent<ScrollRect>().enabled = true;

            return;
        }

        if (_isDragging && _target != null)
        {
            if (!_isOut)
            {
                // The drag starts only once the pointer leaves both the item and the panel, so
                // small moves inside the list still scroll it.
                _isOut = CheckIfOut();
                if (_isOut)
                {
                    _draggingTarget.position = Input.mousePosition;
                    _draggingTarget.GetChild(0).GetComponent<Text>().text = GetId(_target);
                    _draggingTarget.gameObject.SetActive(true);
                    _target.GetComponent<Image>().color = Color.gray;
                    transform.parent.Find("Panel").GetComponent<ScrollRect>().enabled = false;
                }
            }
            else
            {
                _draggingTarget.position = Input.mousePosition;

                // Hovering over the slot previews the drop: an empty slot shows the dragged id and
                // the slot item is greyed. Moving away hides that preview in an empty slot and
                // restores the slot colour.
                if (CheckOverlap() == "Slot")
                {
                    if (_idInSlot == "None")
                    {
                        _slotRoot.GetChild(0).GetChild(0).GetComponent<Text>().text =
                                _target.GetChild(0).GetComponent<Text>().text;
                    }

                    if (!_slotRoot.GetChild(0).gameObject.activeInHierarchy)
                    {
                        _slotRoot.GetChild(0).gameObject.SetActive(true);
                    }

                    _slotRoot.GetChild(0).GetComponent<Image>().color = Color.gray;
                }
                else
                {
                    if (_slotRoot != null)
                    {
                        if (_idInSlot == "None")
                        {
                            _slotRoot.GetChild(0).gameObject.SetActive(false);
                        }

                        _slotRoot.GetChild(0).GetComponent<Image>().color = Color.white;
                    }
                }
            }
        }
    }

    Transform TryGetTarget()
    {
        _hit = Physics2D.OverlapPointAll(Input.mousePosition);
        if (_hit.Length > 0)
        {
            for (int i = 0; i < _hit.Length; i++)
            {
                // Only colliders whose name starts with "Im" count as draggable.
                if (_hit[i].name.Substring(0, 2) == "Im")
                {
                    return _hit[i].transform;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The pointer counts as out when nothing is hit, or when no hit has the target's name or
    /// "Panel".
    /// </summary>
    bool CheckIfOut()
    {
        _hit = Physics2D.OverlapPointAll(Input.mousePosition);
        if (_hit.Length == 0)
        {
            return true;
        }

        for (int i = 0; i < _hit.Length; i++)
        {
            if (_hit[i].name == _target.name
                || _hit[i].name == "Panel")
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns "Slot" or "Panel" for the first matching hit in overlap order, otherwise "None"; the
    /// first "Container" hit is cached as the slot root.
    /// </summary>
    string CheckOverlap()
    {
        _hit = Physics2D.OverlapPointAll(Input.mousePosition);
        if (_hit.Length == 0)
        {
            return "None";
        }

        for (int i = 0; i < _hit.Length; i++)
        {
            if (_hit[i].name == "Container")
            {
                if (_slotRoot == null)
                {
                    _slotRoot = _hit[i].transform;
                }
                return "Slot";
            }

            if (_hit[i].name == "Panel")
            {
                return "Panel";
            }
        }

        return "None";
    }

    string GetId(Transform target)
    {
        return target.GetChild(0).GetComponent<Text>().text;
    }

    /// <summary>
    /// Writes ids into ten list entries, skipping the id held in the slot and hiding any entry
    /// above 10. Example: with slot "4" the entries read 1, 2, 3, 5 through 10, and the tenth gets
    /// 11 and is hidden; with an empty slot all ten show 1 to 10.
    /// </summary>
    void RefreshScrollView()
    {
        _idPointer = 1;
        for (int i = 0; i < 10; i++)
        {
            if (_idPointer.ToString() == _idInSlot)
            {
                _idPointer++;
            }

            _panelRoot.GetChild(i).gameObject.SetActive(_idPointer <= 10);

            _panelRoot.GetChild(i).GetChild(0).GetComponent<Text>().text = _idPointer.ToString();
            _idPointer++;
        }
    }

    /// <summary>
    /// Does nothing until a hover or drop has found the slot root. An empty slot hides its item;
    /// otherwise the item shows the stored id.
    /// </summary>
    void RefreshSlot()
    {
        if (_slotRoot == null)
        {
            return;
        }

        _slotRoot.GetChild(0).GetComponent<Image>().color = Color.white;

        if (_idInSlot == "None")
        {
            _slotRoot.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            _slotRoot.GetChild(0).GetChild(0).GetComponent<Text>().text = _idInSlot;
        }
    }
}
