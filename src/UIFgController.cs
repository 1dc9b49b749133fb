/*
 * Controls a foreground root whose child panels are shown or hidden by name. Awake activates the
 * Tutorial and Info children so they are active from the start.
 */
using UnityEngine;

public class UIFgController : MonoBehaviour {
	private static UIFgController _instance;

	public static UIFgController Instance { get { return _instance; } }

	void Awake() {
		_instance = this;

		transform.Find ("Tutorial").gameObject.SetActive (true);
		transform.Find ("Info").gameObject.SetActive (true);
	}

	public void OpenPanel(string name) {
		SetPanelState (name, true);
	}

	public void ClosePanel(string name) {
		SetPanelState (name, false);
	}

	private void SetPanelState(string name, bool isActive) {
		// A name with no matching child is ignored rather than failing.
		if (transform.Find (name) != null)
			transform.Find (name).gameObject.SetActive (isActive);
	}
}
