/*
 * Each time the object is enabled it waits duaration seconds and then asks UIFXController to stop
 * moving the effect with its target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFXFinisher : MonoBehaviour {
    public float duaration = -1;

    private void Awake() {
        // A negative value means the first child's ParticleSystem duration is used instead.
        if (duaration<0) {
            duaration = transform.GetChild(0).GetComponent<ParticleSystem>().duration;
        }
    }

    private void OnEnable() {
        StartCoroutine(WaitAndFinish());
    }

    IEnumerator WaitAndFinish() {
        yield return new WaitForSeconds(duaration);

        // call finish delegate
        OnFXFinish();
    }

    void OnFXFinish() {
        UIFXController.Instance.RemoveBind(this.transform);
    }
}
