/*
 * A component that does nothing: its Awake is empty.
 */
using UnityEngine;

public class GameTutorialLeaderSkillIconSetter : MonoBehaviour {

	void Awake () {
	}
	

}
