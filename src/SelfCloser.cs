/*
 * On each enable with a positive lifeTime, it waits that many seconds plus one frame, then
 * deactivates its own GameObject.
 */
using UnityEngine;
using System.Collections;

public class SelfCloser : MonoBehaviour
{
    public float lifeTime;
    #region Unity Methods

    void OnEnable() {
        if (lifeTime > 0f) {
            StartCoroutine(WaitAndClose());
        }
    }

    #endregion

    #region Coroutine
    IEnumerator WaitAndClose() {
        yield return new WaitForSeconds(lifeTime);
        yield return null;
        this.gameObject.SetActive(false);
    }
    #endregion
}
