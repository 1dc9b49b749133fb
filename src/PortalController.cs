/*
 * Singleton portal whose trigger stays off until OpenPortal shows the child named after the portal
 * type, enables the collider and turns the leader's arrow on.
 */
using UnityEngine;

public class PortalController : MonoBehaviour 
{
	public static PortalController Instance { get; private set; }
	private BoxCollider _collider;
	private GlobalEnum.PortalType _portalType;


	void Awake () 
	{
		Instance = this;
		_collider = GetComponent<BoxCollider>();
		_collider.enabled = false;
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	public void OpenPortal(GlobalEnum.PortalType type)
	{
		// The child object must be named exactly as the enum value's text.
		transform.Find(type.ToString()).gameObject.SetActive(true);
		_collider.enabled = true;
		_portalType = type;
		HeroLeaderController.Instance.SetArrow(true);
	}
}
