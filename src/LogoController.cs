/*
 * Runs the startup sequence. Awake spawns the GlobalData prefab if one is assigned, and Start
 * shows the logo and hides the loading view. After 1.6 s the UIMain scene starts loading
 * additively while the logo stays 2.2 s more, fades over 1.6 s, then gives way to the loading
 * view. The object deactivates itself and starts UI music only when the logo is done and
 * OnLoadFinish's one-second wait has passed. CheckIfClose ends both paths, so whichever finishes
 * last closes it.
 */
using UnityEngine;
using System.Collections;

public class LogoController : MonoBehaviour
{
    //singleton
    public static LogoController Instance
    {
        get;
        private set;
    }

    //references
    public GameObject globalDataPref;

    private Transform _logoRoot;
    private Transform _loadingRoot;
    private AsyncOperation _async;

    //var
    private bool _isShowingLogo = false;
    private bool _isToClose = false;

    void Awake()
    {
        Instance = this;

        //cache reference
        _logoRoot = transform.Find("Logo");
        _loadingRoot = transform.Find("Loading");

        if(globalDataPref != null)
        {
            GameObject globalData = Instantiate(globalDataPref, Vector3.zero, Quaternion.identity) as GameObject;
            globalData.name = "GlobalData";
        }
    }

    void Start()
    {
        //init invoke
        _logoRoot.gameObject.SetActive(true);
        _loadingRoot.gameObject.SetActive(false);

        StartCoroutine(WaitAndLoadMain());

    }

    //yield 
    private IEnumerator WaitAndLoadMain()
    {
        yield return new WaitForSeconds(1.6f);
        yield return null;

        StartCoroutine(LoadMain());

        StartCoroutine(WaitAndShowLoading());
    }

    private IEnumerator LoadMain()
    {
        _async = Application.LoadLevelAdditiveAsync("UIMain");
        yield return _async;
    }

    private IEnumerator WaitAndShowLoading()
    {
        _isShowingLogo = true;
        yield return new WaitForSeconds(2.2f);

        _logoRoot.GetChild(0).GetComponent<Animator>().SetTrigger("Fade");

        yield return new WaitForSeconds(1.6f);

        _isShowingLogo = false;

        CheckIfClose();

        _loadingRoot.gameObject.SetActive(true);

    }

    public void OnLoadFinish()
    {
        StartCoroutine(WaitAndCloseSelf());
    }

    private IEnumerator WaitAndCloseSelf()
    {
        yield return new WaitForSeconds(1f);
        yield return null;

        _isToClose = true;

        CheckIfClose();
    }

    private void CheckIfClose()
    {
        // While the logo is still showing, a finished load only leaves _isToClose set;
        // WaitAndShowLoading calls this again once the logo is done.
        if(_isShowingLogo)
        {
            return;
        }

        if(_isToClose)
        {
            gameObject.SetActive(false);
            UISoundController.Instance.PlayMusic();
        }
    }
}
