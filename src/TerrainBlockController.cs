using UnityEngine;
using System.Collections;

/// <summary>
/// Animates one terrain piece of a stage block when the block broadcasts a state string. SetNormal
/// puts the piece at height -5 at once. Rise moves it up from -205 to -5. Any other state, such as
/// Collapse, moves it down from -5 to -205. A move starts after a random delay and then runs for
/// half a second in Update.
/// </summary>
public class TerrainBlockController : MonoBehaviour
{
	public StageBlockController stageBlockController;

	private Animator _animator;

	private bool _isMoving;

	private Vector3 _originalLocalPos;

	private float _timeSinceMoveStart;
	private Vector3 _startPos;
	private Vector3 _endPos;

	public bool IsMoving
	{
		get { 
			return _isMoving;
		}
	}

	void Awake()
	{
		stageBlockController.AttachSetTerrainState (SetBlock);
		_originalLocalPos = transform.localPosition;
	}

	void Update()
	{
		if (_isMoving)
		{
			MoveOnUpdate ();
		}
	}

	private void SetBlock(string state)
	{
		// The local position is restored first, so each state change starts from the piece's
		// original layout.
		transform.localPosition = _originalLocalPos;
		
		switch (state)
		{
		case "SetNormal":
			
			// A rise or collapse still waiting to start is dropped.
			StopAllCoroutines ();
			_isMoving = false;
			
			transform.position = new Vector3(transform.position.x, -5f, transform.position.z);
			
			break;
			
		default:
			StartCoroutine(WaitAndSetState(state));
			break;
		}
	}

	private IEnumerator WaitAndSetState(string state)
	{
		_timeSinceMoveStart = 0;
		_startPos = new Vector3 (transform.position.x, 
		                         state == "Rise" ? -205 : -5, 
		                         transform.position.z);

		_endPos = new Vector3 (transform.position.x, 
		                       state == "Rise" ? -5 : -205, 
		                       transform.position.z);

		transform.position = _startPos;
		if (transform.name != "Entrance") {
			// The delay is random, up to 0.5 s, so the pieces move out of step. The piece named
			// Entrance starts at once.
			yield return new WaitForSeconds (Random.value / 2f);
		}
		_isMoving = true;
	}

	private void MoveOnUpdate()
	{
		_timeSinceMoveStart += Time.deltaTime;

		// The lerp factor is twice the elapsed time, so the move finishes in 0.5 s. After 0.25 s a
		// rising piece is halfway, at -105.
		transform.position = Vector3.Lerp (_startPos, _endPos, _timeSinceMoveStart * 2f);

		if (_timeSinceMoveStart > 0.5)
		{
			// Lerp clamps its factor, so a frame past 0.5 s leaves the piece exactly at its end
			// height.
			_isMoving = false;
		}
	}


}
