/*
 * Runs one gate made of child sub-gates. The active children open or close together through
 * animator triggers, and their blocking colliders are switched off or on to match. The gate's own
 * box collider is an area trigger that is on only while the gate is open. Heroes entering on the
 * contactor layer are counted by parent transform: the leader's entry prepares the next stage, and
 * the leader leaving on the far side starts the next sub-stage. When the last counted hero leaves,
 * the gate closes again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gate : MonoBehaviour 
{
	/// <summary>
	/// Set to (0, 1) in Start, so CheckHeroLeaderDirection compares z positions and treats larger z
	/// as the far side.
	/// </summary>
	private Vector2 							_gateDirection;
	/// <summary>
	/// Hero root transforms currently inside the open area trigger; added without a duplicate
	/// check, and each exit removes one entry.
	/// </summary>
	private List<Transform> 					_heroesInArea;

	private bool								_isGateClosed														= true;

	// Use this for initialization
	void Awake () 
	{
		// The area trigger stays off until OpenGate, so heroes touching a closed gate are not
		// counted.
		GetComponent<BoxCollider>().enabled 	= false;
		_heroesInArea 							= new List<Transform>();
	}
	
	// Use this for initialization
	void Start () 
	{
		_gateDirection 							= new Vector2(0, 1);
	}

	public void SetGatesByNextGateType(GlobalEnum.NextGateType type)
	{
		// Child 0 is never toggled; every later child is active only when its index equals the
		// enum value, so exactly one or none of them stays on.
		for (int i = 1 ; i < transform.childCount ; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i == (int)type);
		}

		// A None type opens the gate at once.
		if (type == GlobalEnum.NextGateType.None)
		{
			OpenGate (false);
		}
	}

	public void OpenGate(bool isDirectOpen = false)
	{
		for (int i = 0 ; i < transform.childCount ; i++)
		{
			// Inactive sub-gates are skipped, so only the variant chosen by SetGatesByNextGateType
			// animates.
			if (!transform.GetChild(i).gameObject.activeInHierarchy)
			{
				continue;
			}
			transform.GetChild(i).GetComponent<Animator>().SetTrigger("Open");
			transform.GetChild(i).GetComponent<BoxCollider>().enabled = false;
			// A second grandchild, when present, is shown only while the gate is open, and
			// CloseGate hides it again.
			if (transform.GetChild(i).childCount > 1)
			{
				transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
			}
		}
		StageController.Instance.PlayGateSfx ();
		GetComponent<BoxCollider>().enabled 	= true;
		// Clearing after enabling the trigger starts the head count from empty for this opening.
		_heroesInArea.Clear();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == (int)GlobalEnum.GameLayer.HeroContactor)
		{
			// The list holds the hero root (the contactor's parent), so exits must match on the
			// same parent.
			_heroesInArea.Add(other.transform.parent);
			other.transform.parent.GetComponent<HeroController> ().ForceResetSkill ();
			if (other.transform.parent == HeroLeaderController.Instance.GetLeader())
			{
				HeroLeaderController.Instance.SetArrow(false);
                CollectableController.Instance.DestroyCoins ();
                StageController.Instance.AddGameTime (GlobalData.Instance.gameTimePerStage);
				StageController.Instance.TryPrepareNextStage();
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == (int)GlobalEnum.GameLayer.HeroContactor)
		{
			if (_heroesInArea.Contains(other.transform.parent))
			{
				_heroesInArea.Remove(other.transform.parent);
			}

			// The next sub-stage starts only if the leader exits past the gate; leaving back
			// toward the entry side does not trigger it.
			if (other.transform.parent == HeroLeaderController.Instance.GetLeader() && CheckHeroLeaderDirection())
			{	
				StageController.Instance.OnStartNextSubStage();
			}

			// Any hero exit that leaves the count at zero closes the gate, including a hero that
			// was never counted.
			if (_heroesInArea.Count <= 0)
			{
				CloseGate();
			}

		}
	}

	private void CloseGate()
	{
		for (int i = 0 ; i < transform.childCount ; i++)
		{
			if (!transform.GetChild(i).gameObject.activeInHierarchy)
			{
				continue;
			}
			transform.GetChild(i).GetComponent<Animator>().SetTrigger("Close");
			transform.GetChild(i).GetComponent<BoxCollider>().enabled = true;
			if (transform.GetChild(i).childCount > 1)
			{
				transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
			}
		}
		GetComponent<BoxCollider>().enabled 	= false;
		StageController.Instance.PlayGateSfx ();
	}

	private bool CheckHeroLeaderDirection()
	{
		if (_gateDirection.x != 0)
		{
			// For an x-facing direction, true when the leader's side of the gate's x matches the
			// sign of the direction.
			if ((HeroLeaderController.Instance.transform.position.x > transform.position.x) == (_gateDirection.x > 0))
			{
				return true;
			}
		}
		else if (_gateDirection.y != 0)
		{
			// Example: gate at z = 10; a leader at z = 12 returns true, and one at z = 8 or at
			// exactly 10 returns false.
			if ((HeroLeaderController.Instance.transform.position.z > transform.position.z) == (_gateDirection.y > 0))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Restores every sub-gate to closed and blocking, whether or not it is active, and turns the
	/// area trigger off until the gate opens again.
	/// </summary>
	public void ResetGate()
	{
		_heroesInArea.Clear ();
		GetComponent<BoxCollider> ().enabled = false;
		_isGateClosed = true;

		// force reset all sub gates
		for (int i = 0 ; i < transform.childCount ; i++)
		{
			transform.GetChild(i).GetComponent<Animator>().SetTrigger("Close");
			transform.GetChild(i).GetComponent<BoxCollider>().enabled = true;
		}
	}
}
