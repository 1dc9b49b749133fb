using UnityEngine;

public class UIFlagControllerTutorial : UIFlagController {
	/// <summary>
	/// Tutorial flags keep their child visibility as set up in the scene.
	/// </summary>
	protected override void OnAwake () {
		// don't disable others
	}
}
