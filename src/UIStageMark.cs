/*
 * Shows at most one child for the mark type: child i is active only when i equals the type's
 * numeric value minus one.
 */
using UnityEngine;

public class UIStageMark : MonoBehaviour
{
    private GlobalEnum.StageMarkType _type;

	public void SetStageMarkType(GlobalEnum.StageMarkType type)
    {
        _type = type;
        UpdateStageMarkState();
    }

    private void UpdateStageMarkState()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == ((int)_type - 1));
        }
    }
}
