/*
 * Deactivates its GameObject once it has been active for closeAfterSeconds, restarting the count
 * on each enable; 0 never closes.
 */
using UnityEngine;

public class AutoCloser : MonoBehaviour
{
  public float closeAfterSeconds;
  private float _timeSinceStart;

  private void OnEnable()
  {
    _timeSinceStart = 0.0f;
  }

  private void Update()
  {
    _timeSinceStart += Time.deltaTime;
    CheckIfClose();
  }

  private void CheckIfClose()
  {
    if (closeAfterSeconds == 0.0f || _timeSinceStart < closeAfterSeconds)
      return;
    gameObject.SetActive(false);
  }
}
