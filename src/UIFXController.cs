/*
 * Manages UI effects grouped under per-panel children. Panels and their effects start hidden, and
 * a panel's effects are reset whenever it opens. Named effects can be restarted at a position or
 * at a Transform. Effects started at a Transform are recorded in a dictionary and moved onto it
 * every frame until RemoveBind drops them, which UIFXFinisher does when an effect's duration ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIFXController : MonoBehaviour
{
    Transform _subRoot;
    Transform _targetFX;

    /// <summary>
    /// Maps each effect to the Transform it follows; an effect follows at most one target.
    /// </summary>
    Dictionary<Transform, Transform> _fxBindDic = new Dictionary<Transform, Transform>();

    public static UIFXController Instance {
        get; private set;
    }

    private void Awake() {
        Instance = this;

        // FXs in each Panel
        Init();
    }

    private void Init() {
        // start from 1, pass the root object
        for (int i = 1; i < this.transform.childCount; i++) {
            _subRoot = this.transform.GetChild(i);
            for (int j = 0; j < _subRoot.childCount; j++) {
                _subRoot.GetChild(j).gameObject.SetActive(false);
            }
            _subRoot.gameObject.SetActive(false);
        }
    }

    private void Update() {
        if (_fxBindDic.Count>0) {
            foreach (var pair in _fxBindDic) {
                // Only the position is copied, so a bound target must stay alive until RemoveBind
                // is called.
                pair.Key.position = pair.Value.position;
            }
        }
    }

    public void OnPanelClose(string panel) {
        // called after "panel" panel was closed
        SetPanel(panel, false);
    }

    public void OnPanelOpen(string panel) {
        SetPanel(panel, true);
    }

    // force
    public void ForceSetPanel(string panel, bool isOpen) {
        SetPanel(panel, isOpen);
    }

    void SetPanel(string panel, bool isActive) {
        // Unknown panel names are ignored.
        if (this.transform.Find(panel)==null) {
            return;
        }
        _subRoot = this.transform.Find(panel);

        _subRoot.gameObject.SetActive(isActive);       
        // Opening hides every effect of the panel so none carry over from an earlier opening;
        // closing only hides the panel.
        if (isActive) {
            // turn off sub childs(FXs)
            for (int i = 0; i < _subRoot.childCount; i++) {
                _subRoot.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void PlayFXAt(string panel, string fx, Transform target) {
        // The effect is found by the path panel/fx under this object, and a missing path makes the
        // call do nothing.
        _targetFX = this.transform.Find($"{panel}/{fx}");
        if (_targetFX==null) {
            return;
        }
        // Deactivating before reactivating restarts an effect already playing, including its
        // OnEnable logic such as the UIFXFinisher timer.
        if (_targetFX.gameObject.activeInHierarchy) {
            _targetFX.gameObject.SetActive(false);
        }
        _targetFX.position = target.position;
        _targetFX.gameObject.SetActive(true);

        // if target bind is required thru fx, attach bind dic
        if (_fxBindDic.ContainsKey(_targetFX)) {
            // Replaying a bound effect replaces its target.
            _fxBindDic[_targetFX] = target;
        } else {
            _fxBindDic.Add(_targetFX, target);
        }
    }

    public void PlayFXAt(string panel, string fx, Vector3 position) {
        _targetFX = this.transform.Find($"{panel}/{fx}");
        if (_targetFX == null) {
            return;
        }
        // This overload adds no bind, but an earlier bind for the same effect stays in place and
        // keeps moving it.
        _targetFX.position = position;
        if (_targetFX.gameObject.activeInHierarchy) {
            _targetFX.gameObject.SetActive(false);
        }
        _targetFX.gameObject.SetActive(true);
    }

    public void RemoveBind(Transform fx) {
        if (_fxBindDic.ContainsKey(fx)) {
            _fxBindDic.Remove(fx);
        }
    }

    public void EndFX(string panel, string fx) {
        _targetFX = this.transform.Find($"{panel}/{fx}");
        if (_targetFX == null) {
            return;
        }
        _targetFX.gameObject.SetActive(false);
    }
}
