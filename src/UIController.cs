/*
 * Routes every panel open or close by name to the FX, background, foreground and model layers in
 * turn. A UIStack keeps the panel history: CloseAndOpenPanel pushes the closed name(s) before
 * opening the new panel, and a refreshing ClosePanel pops the latest entry and reopens it. Awake
 * registers the singleton and spawns a sound controller only when none exists. Start runs after
 * the layer controllers' Awake has set their Instance properties, then shows Main and restores the
 * start panel recorded in GlobalData.
 */
using UnityEngine;
using GlobalEnum;
using DataStructs;
using static ConfigLoader;

public class UIController : MonoBehaviour
{
    static UIController _instance;
    UIBgController _bgController;
    UIFgController _fgController;
    UIModelController _modelController;
    public GameObject globalDataPref;
    public GameObject uiSoundControllerPref;
    UIStack _uiStack = new UIStack();

    public static UIController Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool IsHeroDraggable
    {
        get;
        private set;
    }

    public void SetHeroDraggable(bool canDrag)
    {
        IsHeroDraggable = canDrag;
    }

    public bool IsStageDraggable
    {
        get;
        private set;
    }

    public void SetStageDraggable(bool canDrag)
    {
        IsStageDraggable = canDrag;
    }

    // Use this for initialization
    void Awake()
    {
        // On a Windows standalone player the window is set to 360x640 portrait and not fullscreen;
        // other platforms keep their resolution.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            Screen.SetResolution(360, 640, false);
        }
        _instance = this;
        _uiStack.Init();
        IsHeroDraggable = true;
        IsStageDraggable = true;

        // The spawned copy is renamed to the exact name searched for here, so a later run of this
        // check finds it by name and does not create a second one.
        if (GameObject.Find("UISoundController") == null)
        {
            GameObject uiSoundController =
            Instantiate(uiSoundControllerPref, new Vector3(), Quaternion.identity) as GameObject;
            uiSoundController.name = "UISoundController";
        }
    }

    void Start()
    {
        // The layer controllers are fetched here rather than in Awake, because each one sets its
        // Instance in its own Awake and Awake order between objects is not fixed.
        _bgController = UIBgController.Instance;
        _fgController = UIFgController.Instance;
        _modelController = UIModelController.Instance;

        _modelController.LoadHeroes(GlobalData.Instance.idleHeroes);

        OpenPanel("Main");


        // For any start panel other than Main, Main is swapped for MenuTab and pushed onto the
        // stack, so a refreshing close of MenuTab brings Main back. For StageSelect, a stored
        // stage number above zero is selected again.
        if (GlobalData.Instance.StartPanel != "Main")
        {
            CloseAndOpenPanel("Main", "MenuTab");
            if (GlobalData.Instance.StartPanel == "StageSelect")
            {
                if (GlobalData.Instance.StageSelected > 0)
                {
                    UIControllerStageSelect.Instance.OnStageSelect(GlobalData.Instance.StageSelected);
                }
            }
        }

        if (!GlobalData.Instance.IsFirstLoad)
        {
            UISoundController.Instance.PlayMusic();
        }

        if (GlobalData.Instance.GetNewHeroListCount() > 0)
        {
            NoticeCenter.Instance.SetNoticeOn(NoticeType.Hero);
        }

        AchievementCenter.Instance.InitMilestone();
        AchievementCenter.Instance.RefreshHeroBonus();
    }

    public void OpenPanel(string name)
    {
        UIFXController.Instance.OnPanelOpen(name);
        _bgController.OpenPanel(name);
        _fgController.OpenPanel(name);
        _modelController.OpenPanel(name);
    }

    public void OpenPanel(string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            OpenPanel(names[i]);
        }
    }

    /// <summary>
    /// With doRefresh the latest stack entry is popped and reopened, returning to whatever
    /// CloseAndOpenPanel last pushed; with false the stack is left untouched.
    /// </summary>
    public void ClosePanel(string name, bool doRefresh = true)
    {
        UIFXController.Instance.OnPanelClose(name);
        _bgController.ClosePanel(name);
        _fgController.ClosePanel(name);
        _modelController.ClosePanel(name);

        if (doRefresh)
        {
            OpenPanel(_uiStack.Pop());
        }
    }

    /// <summary>
    /// Each name is closed without refresh, so the stack is popped at most once for the whole
    /// batch.
    /// </summary>
    public void ClosePanel(string[] names, bool doRefresh = true)
    {
        for (int i = 0; i < names.Length; i++)
        {
            ClosePanel(names[i], false);
        }
        if (doRefresh)
        {
            OpenPanel(_uiStack.Pop());
        }
    }

    /// <summary>
    /// Closes without popping, then pushes the closed name for a later refreshing close. Example:
    /// CloseAndOpenPanel("Main", "MenuTab") followed by ClosePanel("MenuTab") reopens Main.
    /// </summary>
    public void CloseAndOpenPanel(string close, string open)
    {
        ClosePanel(close, false);
        _uiStack.Push(close);

        OpenPanel(open);
    }

    /// <summary>
    /// Same flow when several panels close together; the whole array is handed to Push at once.
    /// </summary>
    public void CloseAndOpenPanel(string[] close, string open)
    {
        ClosePanel(close, false);
        _uiStack.Push(close);

        OpenPanel(open);
    }

    public void CloseAndOpenPanel(string close, string[] open)
    {
        ClosePanel(close, false);
        _uiStack.Push(close);

        OpenPanel(open);
    }

    public void CloseAndOpenPanel(string[] close, string[] open)
    {
        ClosePanel(close, false);
        _uiStack.Push(close);

        OpenPanel(open);
    }
}
