using UnityEngine;

public class TutorialCenter : MonoBehaviour {

    // For Singleton
    public static TutorialCenter Instance { get; private set; }

    private long _progress;

    #region Unity Methods
    void Awake() {
        // For Singleton
        Instance = this;

        _progress = GlobalData.Instance.GetTutorialProgress();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// tutorial is a bit index from 0 to 63; higher values are logged and treated as finished so
    /// callers skip them.
    /// </summary>
    public bool IsTutorialFinish(int tutorial) {
        if(GlobalData.Instance.skipTutorial) {
            return true;
        }
        if (tutorial > 63) {
            print(string.Format("WARNING! Over Max Tutorial Progress : {0}", tutorial));
            return true;
        }
        return (_progress & (1L << tutorial)) != 0;
    }

    /// <summary>
    /// Every change is written back to GlobalData at once, so progress persists per step.
    /// </summary>
    public void FinishTutorial(int tutorial) {
        if (tutorial > 63) {
            print(string.Format("WARNING! Can't Finish, Over Max Tutorial Progress : {0}", tutorial));
            return;
        }
        _progress |= 1L << tutorial;
        GlobalData.Instance.SetTutorialProgress(_progress);
    }
    #endregion
}
