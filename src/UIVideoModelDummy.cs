/*
 * Keeps an attached model and terrain under the UI anchor ModelDummy. Each LateUpdate it maps the
 * anchor's UI-camera position through screen space into the model camera's world. Both are given a
 * -15 degree yaw, and the terrain sits 5 units lower.
 */
using UnityEngine;

public class UIVideoModelDummy : MonoBehaviour
{
  private Transform _targetModel;
  private Transform _targetTerrain;
  private Camera _uiCamera;
  private Camera _modelCamera;
  private Transform _modelDummy;

  public void AttachTargetModel(Transform target, bool isHero = false)
  {
    _targetModel = target;
    if (!_targetModel.gameObject.activeInHierarchy)
      _targetModel.gameObject.SetActive(true);
    if (!isHero)
      return;
    _targetModel.GetComponent<UIHeroModelController>().SetToWalk();
  }

  public void AttachTargetTerrain(Transform target)
  {
    _targetTerrain = target;
    if (_targetTerrain.gameObject.activeInHierarchy)
      return;
    _targetTerrain.gameObject.SetActive(true);
  }

  private void Awake()
  {
    _uiCamera = UIFgController.Instance.transform.GetChild(0).GetComponent<Camera>();
    _modelCamera = UIModelController.Instance.GetVideoCamera();
    _modelDummy = transform.Find("ModelDummy");
  }

  private void LateUpdate()
  {
    if (_targetModel != null)
    {
      // The screen point's z is the anchor's depth from the UI camera, reused as the distance in
      // front of the model camera.
      _targetModel.position = _modelCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_modelDummy.position));
      _targetModel.eulerAngles = new Vector3(0.0f, -15f, 0.0f);
    }
    if (_targetTerrain == null)
      return;
    _targetTerrain.position = _modelCamera.ScreenToWorldPoint(_uiCamera.WorldToScreenPoint(_modelDummy.position)) + new Vector3(0.0f, -5f, 0.0f);
    _targetTerrain.eulerAngles = new Vector3(0.0f, -15f, 0.0f);
  }
}
