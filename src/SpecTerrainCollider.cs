/*
 * Trigger on a child of a special-terrain object. It forwards hero entries and exits to the
 * parent's function controller, passing the hero root and this collider's transform.
 */
using UnityEngine;

public class SpecTerrainCollider : MonoBehaviour
{
    private SpecTerrainFunctionController _functionController;

    void Awake()
    {
        _functionController = transform.parent.GetComponent<SpecTerrainFunctionController>();
    }

    void OnTriggerEnter(Collider other)
    {
        // The layer is read from the other collider's parent, the hero root, not from the collider
        // itself.
        if (other.transform.parent.gameObject.layer == LayerMask.NameToLayer("Hero"))
        {
            _functionController.OnHeroEnter(other.transform.parent, transform);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.parent.gameObject.layer == LayerMask.NameToLayer("Hero"))
        {
            _functionController.OnHeroExit(other.transform.parent, transform);
        }
    }
}
