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
    this._targetModel = target;
    if (!this._targetModel.gameObject.activeInHierarchy)
      this._targetModel.gameObject.SetActive(true);
    if (!isHero)
      return;
    this._targetModel.GetComponent<UIHeroModelController>().SetToWalk();
  }

  public void AttachTargetTerrain(Transform target)
  {
    this._targetTerrain = target;
    if (this._targetTerrain.gameObject.activeInHierarchy)
      return;
    this._targetTerrain.gameObject.SetActive(true);
  }

  private void Awake()
  {
    this._uiCamera = UIFgController.Instance.transform.GetChild(0).GetComponent<Camera>();
    this._modelCamera = UIModelController.Instance.GetVideoCamera();
    this._modelDummy = this.transform.Find("ModelDummy");
  }

  private void LateUpdate()
  {
    if ((bool) ((Object) this._targetModel))
    {
      this._targetModel.transform.position = this._modelCamera.ScreenToWorldPoint(this._uiCamera.WorldToScreenPoint(this._modelDummy.position));
      this._targetModel.transform.eulerAngles = new Vector3(0.0f, -15f, 0.0f);
    }
    if (!(bool) ((Object) this._targetTerrain))
      return;
    this._targetTerrain.transform.position = this._modelCamera.ScreenToWorldPoint(this._uiCamera.WorldToScreenPoint(this._modelDummy.position)) + new Vector3(0.0f, -5f, 0.0f);
    this._targetTerrain.transform.eulerAngles = new Vector3(0.0f, -15f, 0.0f);
  }
}
