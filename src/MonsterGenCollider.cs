using UnityEngine;

public class MonsterGenCollider : MonoBehaviour {

    /// <summary>
    /// A hero contactor overlapping this trigger marks the current spawn position as blocked.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == (int)GlobalEnum.GameLayer.HeroContactor)
            StageController.Instance.SetGenPosValidation(false);
    }
    
}
