/*
 * Plays effects kept as named children of this object: Awake registers the instance and hides
 * every effect. PlayFXAt places an effect with z flattened to 0 and enables it, MoveFX only
 * repositions it, and EndFX hides it. Unknown names are ignored.
 */
using UnityEngine;

public class GameUIFXController : MonoBehaviour
{
	public static GameUIFXController Instance
	{
		get ;
		private set ;
	}

	void Awake ()
	{
		Instance = this;
		for(int i=0;i<transform.childCount;i++){
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	private Transform _targetFX;
	public void PlayFXAt(string name, Vector3 position, bool forceStart = false)
	{
		_targetFX = transform.Find (name);

		if (_targetFX == null) {
			return;
		}

		// With forceStart, a playing effect is disabled first so enabling restarts it; without it,
		// a playing effect is only moved.
		if (_targetFX.gameObject.activeInHierarchy && forceStart) {			
			_targetFX.gameObject.SetActive(false);
		}

		_targetFX.position = new Vector3 (position.x, position.y, 0);

		_targetFX.gameObject.SetActive (true);
	}

	public void MoveFX(string name, Vector3 position)
	{
		_targetFX = transform.Find (name);
		
		if (_targetFX == null) {
			return;
		}
		
		_targetFX.position = new Vector3 (position.x, position.y, 0);
	}

	public void EndFX(string name)
	{
		_targetFX = transform.Find (name);

		if (_targetFX == null) {
			return;
		}

		_targetFX.gameObject.SetActive (false);
	}
}
