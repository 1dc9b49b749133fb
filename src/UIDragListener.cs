using UnityEngine;

/// <summary>
/// Spins the parent model around Y with a one-finger drag that starts on this object's box
/// collider.
/// </summary>
public class UIDragListener : MonoBehaviour {

	public float angularSpeed;

	private bool _isDragging;

	private float _originX;
	private float _targetX;

	private Camera _camera;
	private Ray _ray;
	private RaycastHit _hit;

	private Transform _target;

	// Use this for initialization
	void Start () {
		_camera = UIModelController.Instance.transform.Find("Hero/Camera/Camera").GetComponent<Camera>();
		_target = transform.parent;
	}
	
	// Update is called once per frame
	void Update () {
		if (!UIController.Instance.IsHeroDraggable)
			return;
		
		// Only single touches count; a second finger stops rotation, and each new touch decides
		// again whether it drags.
		if (Input.touchCount == 1) {
			// check raycast hit
			if (Input.touches [0].phase == TouchPhase.Began) {
				_isDragging = false;
				_ray = _camera.ScreenPointToRay (Input.touches [0].position);
				if (Physics.Raycast (_ray, out _hit)) {
					if (_hit.collider == transform.GetComponent<BoxCollider> ()) {
						_isDragging = true;
					}
				} 
			}

			if (_isDragging) {
				
				if (Input.touches [0].phase == TouchPhase.Moved) {
					// Horizontal finger movement scales with angularSpeed; a rightward drag lowers
					// the Y angle.
					_target.eulerAngles -= new Vector3 (0, Input.touches [0].deltaPosition.x * angularSpeed, 0);
				}

				if (Input.touches [0].phase == TouchPhase.Ended) {
					_isDragging = false;
				} 
			}
		}
	}

	public void Clear() {
		_isDragging = false;
	}
}
