using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStartHeroDragListener : MonoBehaviour
{
  private Camera _uiCamera;
  private Vector3 _inputPos;
  private Collider2D[] _hit;
  private Transform _targetHero;
  private bool _isDragging;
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
  private bool _isDraggingToStartHero;
  private Transform _bg;
  private int _startHeroCount;
  private int _availableHeroPointer;
  private bool _showHero;

  public static UIStartHeroDragListener Instance { get; private set; }

  private void Awake()
  {
    UIStartHeroDragListener.Instance = this;
    this._uiCamera = UIFgController.Instance.transform.Find("Camera").GetComponent<Camera>();
    this._draggingPortrait = this.transform.Find("DraggingPortrait");
    this._startHeroRoot = this.transform.Find("StartHeros/List");
    this._availableHeroRoot = this.transform.Find("AvailableHeros/List");
    this._availableHeroScrollRect = this.transform.Find("AvailableHeros").GetComponent<ScrollRect>();
  }

  private void OnEnable()
  {
    this.InitiateStartHeroes();
    this.InitiateAvailableHeroes();
    this.RefreshAvailableHeroes();
  }

  private void Update()
  {
    if (UnityEngine.Input.GetMouseButtonDown(0))
    {
      this._inputPos = this._uiCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
      this._targetHero = this.TryGetTargetHeroAt(this._inputPos);
      if ((UnityEngine.Object) this._targetHero != (UnityEngine.Object) null)
      {
        if (this._isDraggingToStartHero)
          this._targetHeroId = GlobalMethods.GetIdByPanelName(this._targetHero.name);
        else
          this._targetHeroId = this._startHeroIds[GlobalMethods.GetIdByPanelName(this._targetHero.name) - 1];
        if (this._targetHeroId > 0)
        {
          this._isDragging = true;
          this._isOut = false;
        }
      }
    }
    if (UnityEngine.Input.GetMouseButtonUp(0))
    {
      if ((UnityEngine.Object) this._targetHero == (UnityEngine.Object) null)
        return;
      this._inputPos = this._uiCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
      if (this._isDraggingToStartHero)
      {
        this._overlapStartHeroSlot = this.CheckOverStartHeroAt(this._inputPos);
        if ((UnityEngine.Object) this._overlapStartHeroSlot != (UnityEngine.Object) null)
        {
          this._startHeroIndex = GlobalMethods.GetIdByPanelName(this._overlapStartHeroSlot.name) - 1;
          this.SetStartHero(this._startHeroIndex, this._targetHeroId);
          this.RefreshAvailableHeroes();
          if (UIControllerTutorial.Instance.IsFirstGame())
            UIControllerTutorial.Instance.OnGoToNextStep(false);
        }
      }
      else
      {
        this._overlapPanel = this.CheckOverlapTypeAt(this._inputPos);
        if ((UnityEngine.Object) this._overlapPanel != (UnityEngine.Object) null)
        {
          if (this._overlapPanel.tag == "AvailableHero" || this._overlapPanel.tag == "AvailableHeroBg")
          {
            this._startHeroIndex = GlobalMethods.GetIdByPanelName(this._targetHero.name) - 1;
            this.SetStartHero(this._startHeroIndex, 0);
            this.RefreshAvailableHeroes();
          }
          else
          {
            this._startHeroIndex = GlobalMethods.GetIdByPanelName(this._overlapPanel.name) - 1;
            this.SetStartHero(GlobalMethods.GetIdByPanelName(this._targetHero.name) - 1, this._startHeroIds[this._startHeroIndex]);
            this.SetStartHero(this._startHeroIndex, this._targetHeroId);
          }
        }
      }
      this.Reset();
    }
    if (!this._isDragging)
      return;
    this._inputPos = this._uiCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
    if (!this._isOut)
    {
      if (!this.CheckIfOutAt(this._inputPos))
        return;
      this._isOut = true;
      this._draggingPortrait.position = new Vector3(this._inputPos.x, this._inputPos.y, 0.0f);
      this._draggingPortrait.GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(this._targetHeroId);
      this._draggingPortrait.gameObject.SetActive(true);
      this._targetHero.Find("Portrait").GetComponent<Image>().color = Color.gray;
      if (!this._isDraggingToStartHero)
        return;
      this._availableHeroScrollRect.enabled = false;
    }
    else
      this._draggingPortrait.position = new Vector3(this._inputPos.x, this._inputPos.y, 0.0f);
  }

  private void Reset()
  {
    if (this._isOut)
      this._targetHero.Find("Portrait").GetComponent<Image>().color = Color.white;
    this._targetHero = (Transform) null;
    this._isDragging = false;
    this._isOut = false;
    this._draggingPortrait.gameObject.SetActive(false);
    this._availableHeroScrollRect.enabled = true;
  }

  private Transform TryGetTargetHeroAt(Vector3 inputPos)
  {
    this._hit = Physics2D.OverlapPointAll((Vector2) inputPos);
    if (this._hit.Length > 0)
    {
      for (int index = 0; index < this._hit.Length; ++index)
      {
        if (this._hit[index].tag == "AvailableHero")
        {
          this._isDraggingToStartHero = true;
          return this._hit[index].transform;
        }
        if (this._hit[index].tag == "StartHero")
        {
          this._isDraggingToStartHero = false;
          return this._hit[index].transform;
        }
      }
    }
    return (Transform) null;
  }

  private bool CheckIfOutAt(Vector3 inputPos)
  {
    this._hit = Physics2D.OverlapPointAll((Vector2) inputPos);
    if (this._hit.Length > 0)
    {
      for (int index = 0; index < this._hit.Length; ++index)
      {
        if (this._isDraggingToStartHero)
        {
          if (this._hit[index].tag == "AvailableHero" || this._hit[index].tag == "AvailableHeroBg")
            return false;
        }
        else if ((UnityEngine.Object) this._hit[index].transform == (UnityEngine.Object) this._targetHero)
          return false;
      }
    }
    return true;
  }

  private Transform CheckOverStartHeroAt(Vector3 inputPos)
  {
    this._hit = Physics2D.OverlapPointAll((Vector2) inputPos);
    if (this._hit.Length > 0)
    {
      for (int index = 0; index < this._hit.Length; ++index)
      {
        if (this._hit[index].tag == "StartHero")
          return this._hit[index].transform;
      }
    }
    return (Transform) null;
  }

  private Transform CheckOverlapTypeAt(Vector3 inputPos)
  {
    this._bg = (Transform) null;
    this._hit = Physics2D.OverlapPointAll((Vector2) inputPos);
    if (this._hit.Length > 0)
    {
      for (int index = 0; index < this._hit.Length; ++index)
      {
        if (this._hit[index].tag != "AvailableHeroBg")
          return this._hit[index].transform;
        this._bg = this._hit[index].transform;
      }
    }
    return (UnityEngine.Object) this._bg != (UnityEngine.Object) null ? this._bg : (Transform) null;
  }

  private void InitiateStartHeroes()
  {
    this._startHeroIds = GlobalData.Instance.GetStartHeroes();
    this._startHeroCount = ConfigLoader.GetStageConfig(GlobalData.Instance.StageSelected, 1).startHeroCount;
    for (int index = 0; index < this._startHeroRoot.childCount; ++index)
    {
      this._startHeroRoot.GetChild(index).gameObject.SetActive(index < this._startHeroCount);
      this._startHeroRoot.GetChild(index).Find("Portrait").GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(this._startHeroIds[index] > 0 ? this._startHeroIds[index] : -1);
    }
  }

  private void InitiateAvailableHeroes()
  {
    for (int index = 0; index < this._availableHeroRoot.childCount; ++index)
    {
      if (index < ConfigLoader.GetHeroAmount() && GlobalData.Instance.GetHeroState(index + 1).Level >= 0)
        this._availableHeroRoot.GetChild(index).Find("Portrait").GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(index + 1);
    }
  }

  private void RefreshAvailableHeroes()
  {
    for (int index = 0; index < this._availableHeroRoot.childCount; ++index)
    {
      this._showHero = index < ConfigLoader.GetHeroAmount() && GlobalData.Instance.GetHeroState(index + 1).Level >= 0;
      if (this._availableHeroRoot.GetChild(index).gameObject.activeInHierarchy != this._showHero)
        this._availableHeroRoot.GetChild(index).gameObject.SetActive(this._showHero);
    }
    for (int index = 0; index < this._startHeroIds.Length; ++index)
    {
      if (this._startHeroIds[index] > 0)
        this._availableHeroRoot.GetChild(this._startHeroIds[index] - 1).gameObject.SetActive(false);
    }
  }

  private void SetStartHero(int index, int id)
  {
    this._startHeroIds[index] = id;
    this._startHeroRoot.GetChild(index).Find("Portrait").GetComponent<Image>().sprite = IconCenter.Instance.GetHeroPortrait(id > 0 ? id : -1);
  }

  public void SaveStartHeroes()
  {
    GlobalData.Instance.SetStartHeroes(this._startHeroIds);
  }

  public bool HasLeader()
  {
    return this._startHeroIds[0] > 0;
  }
}
