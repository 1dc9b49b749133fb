using UnityEngine;

public class AutoCloser : MonoBehaviour
{
  public float closeAfterSeconds;
  private float _timeSinceStart;

  private void OnEnable()
  {
    this._timeSinceStart = 0.0f;
  }

  private void Update()
  {
    this._timeSinceStart += Time.deltaTime;
    this.CheckIfClose();
  }

  private void CheckIfClose()
  {
    if ((double) this.closeAfterSeconds == 0.0 || (double) this._timeSinceStart < (double) this.closeAfterSeconds)
      return;
    this.gameObject.SetActive(false);
  }
}
