/*
 * Skips the first enable, then asks GameController for loot at this transform on every later
 * enable.
 */
using UnityEngine;

public class ItemTerrainController : MonoBehaviour 
{
    private bool _isFirstTime = true;

    // Use this for initialization
	void OnEnable () 
    {
        if (_isFirstTime)
        {
            _isFirstTime = false;
            return;
        }

        GameController.Instance.GetLootAt(transform, Vector3.zero, false, false, false, true, true);
	}
}
