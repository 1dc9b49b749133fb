using UnityEngine;

public class MonsterGenCollider : MonoBehaviour {

    /// <summary>
    /// Layer 31 overlapping this trigger marks the current spawn position as blocked.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 31)
            StageController.Instance.SetGenPosValidation(false);
    }
    
}
