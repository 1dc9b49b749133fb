/*
 * Loading screen that, from Awake, additively loads the scene named in GlobalData.SceneToLoad and
 * deactivates itself once loading is done. It also caches a loading animation and the positions of
 * its two edge markers for UpdateLoadingAnimPos.
 */
using UnityEngine;
using System.Collections;

public class LoadingController : MonoBehaviour
{
    //references
    private Transform _loadingAnim;
    private Transform _edge;

    //var
    private Vector3 _startPos;
    private Vector3 _endPos;

    private AsyncOperation _async = null;

    void Awake()
    {
        //cache reference
        _loadingAnim = transform.Find("Loading/LoadingAnim");
        _startPos = transform.Find("Loading/EdgeL").localPosition;
        _endPos = transform.Find("Loading/EdgeR").localPosition;

        //invoke
        StartCoroutine(LoadScene());
    }

    void OnEnable()
    {
    }

    IEnumerator LoadScene()
    {
        _async = Application.LoadLevelAdditiveAsync(GlobalData.Instance.SceneToLoad);

        yield return _async;

        if (_async.isDone)
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        
    }

    //y = lerp(y1,y2,t)
    private void UpdateLoadingAnimPos(float percentage)
    {
        // Percentage 0 puts the animation at EdgeL, 1 at EdgeR, 0.5 midway; Lerp clamps values
        // outside 0..1.
        _loadingAnim.localPosition = Vector3.Lerp(_startPos, _endPos, percentage);
    }
}
