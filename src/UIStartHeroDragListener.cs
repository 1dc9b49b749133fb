/*
 * Drag-and-drop editor for the start-hero lineup, using Physics2D point hits on colliders tagged
 * AvailableHero, AvailableHeroBg and StartHero. _startHeroIds holds one hero id per slot, with 0
 * for empty. GetIdByPanelName yields a hero id for available panels and a 1-based slot number for
 * start slots. Update starts a drag on press and shows a floating portrait once the pointer leaves
 * its origin. On release it assigns, clears or swaps slots, then calls Reset. OnEnable rebuilds
 * both lists from GlobalData, and SaveStartHeroes writes the lineup back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStartHeroDragListener : MonoBehaviour
{
  private Camera _uiCamera;
  private Vector3 _inputPos;
  private Collider2D[] _hit;
  private Transform _targetHero;
  /// <summary>
  /// Set on a press over a panel that holds a hero; cleared by Reset.
  /// </summary>
  private bool _isDragging;
  /// <summary>
  /// Becomes true when the pointer first leaves its origin, which shows the floating portrait and
  /// greys the source.
  /// </summary>
  private bool _isOut;
  private Transform _draggingPortrait;
  private Transform _startHeroRoot;
  private Transform _availableHeroRoot;
  private ScrollRect _availableHeroScrollRect;
  private int[] _startHeroIds = new int[5];
  private Transform _overlapStartHeroSlot;
  private Transform _overlapPanel;
  private int _startHeroIndex;
  private int _targetHeroId;
  /// <summary>
  /// True when dragging from the available list and false when dragging from a start slot; set by
  /// TryGetTargetHeroAt.
  /// </summary>
  private bool _isDraggingToStartHero;
  private Transform _bg;
  private int _startHeroCount;
  private int _availableHeroPointer;
  private bool _showHero;

  public static UIStartHeroDragListener Instance { get; private set; }

  private void Awake()
  {
    Instance = this;
    _uiCamera = UIFgController.Instance.transform.Find("Camera").GetComponent<Camera>();
    _draggingPortrait = transform.Find("DraggingPortrait");
    _startHeroRoot = transform.Find("StartHeros/List");
    _availableHeroRoot = transform.Find("AvailableHeros/List");
    _availableHeroScrollRect = transform.Find("AvailableHeros").GetComponent<ScrollRect>();
  }

  private void OnEnable()
  {
    InitiateStartHeroes();
    InitiateAvailableHeroes();
    RefreshAvailableHeroes();
  }

  private void Update()
  {
    if (Input.GetMouseButtonDown(0))
    {
      _inputPos = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
      _targetHero = TryGetTargetHeroAt(_inputPos);
      if (_targetHero != null)
      {
        if (_isDraggingToStartHero)
          _targetHeroId = GlobalMethods.GetIdByPanelName(_targetHero.name);
        else
          _targetHeroId = _startHeroIds[GlobalMethods.GetIdByPanelName(_targetHero.name) - 1];
        if (_targetHeroId > 0)
        {
          _isDragging = true;
          _isOut = false;
        }
      }
    }
    if (Input.GetMouseButtonUp(0))
    {
      // A release that began off any hero returns here, before the drag handling below.
      if (_targetHero == null)
        return;
      _inputPos = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
      if (_isDraggingToStartHero)
      {
        _overlapStartHeroSlot = CheckOverStartHeroAt(_inputPos);
        if (_overlapStartHeroSlot != null)
        {
          _startHeroIndex = GlobalMethods.GetIdByPanelName(_overlapStartHeroSlot.name) - 1;
          SetStartHero(_startHeroIndex, _targetHeroId);
          RefreshAvailableHeroes();
          if (UIControllerTutorial.Instance.IsFirstGame())
            UIControllerTutorial.Instance.OnGoToNextStep(false);
        }
      }
      else
      {
        _overlapPanel = CheckOverlapTypeAt(_inputPos);
        if (_overlapPanel != null)
        {
          // Dropping a start hero on the list or its background empties its slot, and the refresh
          // shows that hero in the list again.
          if (_overlapPanel.tag == "AvailableHero" || _overlapPanel.tag == "AvailableHeroBg")
          {
            _startHeroIndex = GlobalMethods.GetIdByPanelName(_targetHero.name) - 1;
            SetStartHero(_startHeroIndex, 0);
            RefreshAvailableHeroes();
          }
          else
          {
            // Any other panel is treated as a start slot, and the two slots swap. If slot 1 holds
            // 3 and slot 2 holds 5, dragging slot 1 onto slot 2 leaves 5 then 3. The set of lineup
            // heroes is unchanged, so no refresh is needed.
            _startHeroIndex = GlobalMethods.GetIdByPanelName(_overlapPanel.name) - 1;
            SetStartHero(GlobalMethods.GetIdByPanelName(_targetHero.name) - 1, _startHeroIds[_startHeroIndex]);
            SetStartHero(_startHeroIndex, _targetHeroId);
          }
        }
      }
      Reset();
    }
    if (!_isDragging)
      return;
    _inputPos = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
    if (!_isOut)
    {
      if (!CheckIfOutAt(_inputPos))
        return;
      _isOut = true;
      _draggingPortrait.position = new Vector3(_inputPos.x, _inputPos.y, 0.0f);
      _draggingPortrait.GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(_targetHeroId);
      _draggingPortrait.gameObject.SetActive(true);
      _targetHero.Find("Portrait").GetComponent<Image>().color = Color.gray;
      if (!_isDraggingToStartHero)
        return;
      // Scrolling is turned off while an available hero is dragged out, so the drag does not also
      // scroll the list.
      _availableHeroScrollRect.enabled = false;
    }
    else
      _draggingPortrait.position = new Vector3(_inputPos.x, _inputPos.y, 0.0f);
  }

  private void Reset()
  {
    // The source portrait is greyed only after it leaves its origin, so its colour is restored
    // only in that case.
    if (_isOut)
      _targetHero.Find("Portrait").GetComponent<Image>().color = Color.white;
    _targetHero = null;
    _isDragging = false;
    _isOut = false;
    _draggingPortrait.gameObject.SetActive(false);
    _availableHeroScrollRect.enabled = true;
  }

  private Transform TryGetTargetHeroAt(Vector3 inputPos)
  {
    _hit = Physics2D.OverlapPointAll(inputPos);
    if (_hit.Length > 0)
    {
      for (int index = 0; index < _hit.Length; ++index)
      {
        // The first tagged hit decides both the target and the drag direction.
        if (_hit[index].tag == "AvailableHero")
        {
          _isDraggingToStartHero = true;
          return _hit[index].transform;
        }
        if (_hit[index].tag == "StartHero")
        {
          _isDraggingToStartHero = false;
          return _hit[index].transform;
        }
      }
    }
    return null;
  }

  private bool CheckIfOutAt(Vector3 inputPos)
  {
    _hit = Physics2D.OverlapPointAll(inputPos);
    if (_hit.Length > 0)
    {
      for (int index = 0; index < _hit.Length; ++index)
      {
        // From the list, the pointer counts as out once it is over no list panel or background.
        // From a slot, it counts as out once it leaves that slot's own collider.
        if (_isDraggingToStartHero)
        {
          if (_hit[index].tag == "AvailableHero" || _hit[index].tag == "AvailableHeroBg")
            return false;
        }
        else if (_hit[index].transform == _targetHero)
          return false;
      }
    }
    return true;
  }

  private Transform CheckOverStartHeroAt(Vector3 inputPos)
  {
    _hit = Physics2D.OverlapPointAll(inputPos);
    if (_hit.Length > 0)
    {
      for (int index = 0; index < _hit.Length; ++index)
      {
        if (_hit[index].tag == "StartHero")
          return _hit[index].transform;
      }
    }
    return null;
  }

  private Transform CheckOverlapTypeAt(Vector3 inputPos)
  {
    _bg = null;
    _hit = Physics2D.OverlapPointAll(inputPos);
    if (_hit.Length > 0)
    {
      for (int index = 0; index < _hit.Length; ++index)
      {
        // Returns the first hit that is not the list background, falls back to the background, and
        // returns null when nothing is hit.
        if (_hit[index].tag != "AvailableHeroBg")
          return _hit[index].transform;
        _bg = _hit[index].transform;
      }
    }
    return _bg != null ? _bg : null;
  }

  private void InitiateStartHeroes()
  {
    _startHeroIds = GlobalData.Instance.GetStartHeroes();
    _startHeroCount = ConfigLoader.GetStageConfig(GlobalData.Instance.StageSelected, 1).startHeroCount;
    for (int index = 0; index < _startHeroRoot.childCount; ++index)
    {
      // Only the first startHeroCount slots of the selected stage are shown, and an empty slot
      // gets portrait id -1.
      _startHeroRoot.GetChild(index).gameObject.SetActive(index < _startHeroCount);
      _startHeroRoot.GetChild(index).Find("Portrait").GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(_startHeroIds[index] > 0 ? _startHeroIds[index] : -1);
    }
  }

  private void InitiateAvailableHeroes()
  {
    for (int index = 0; index < _availableHeroRoot.childCount; ++index)
    {
      // Child index i stands for hero id i+1, and heroes with level 0 or more get a portrait.
      if (index < ConfigLoader.GetHeroAmount() && GlobalData.Instance.GetHeroState(index + 1).Level >= 0)
        _availableHeroRoot.GetChild(index).Find("Portrait").GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(index + 1);
    }
  }

  private void RefreshAvailableHeroes()
  {
    for (int index = 0; index < _availableHeroRoot.childCount; ++index)
    {
      _showHero = index < ConfigLoader.GetHeroAmount() && GlobalData.Instance.GetHeroState(index + 1).Level >= 0;
      if (_availableHeroRoot.GetChild(index).gameObject.activeInHierarchy != _showHero)
        _availableHeroRoot.GetChild(index).gameObject.SetActive(_showHero);
    }
    for (int index = 0; index < _startHeroIds.Length; ++index)
    {
      // Heroes already in the lineup are hidden from the list through child index id-1.
      if (_startHeroIds[index] > 0)
        _availableHeroRoot.GetChild(_startHeroIds[index] - 1).gameObject.SetActive(false);
    }
  }

  private void SetStartHero(int index, int id)
  {
    _startHeroIds[index] = id;
    _startHeroRoot.GetChild(index).Find("Portrait").GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(id > 0 ? id : -1);
  }

  public void SaveStartHeroes()
  {
    GlobalData.Instance.SetStartHeroes(_startHeroIds);
  }

  public bool HasLeader()
  {
    // Slot 0 is the leader slot, and this returns true when it holds a hero.
    return _startHeroIds[0] > 0;
  }
}
