/*
 * Shows one tutorial at a time. SetTutorial picks the child whose name matches the enum value, and
 * each MoveToNextStep then activates only the next step child under it and makes sure that
 * tutorial's root is visible.
 */
using UnityEngine;

public class GameTutorialController : MonoBehaviour {
    public static GameTutorialController Instance { get; private set; }

    Transform	_targetTutorial;
	int _step;

    void Awake()
    {
        Instance = this;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

	public void SetTutorial(GlobalEnum.Tutorial tutorial) 
	{
		_targetTutorial = transform.Find ( tutorial.ToString() );

		// Starting at -1 makes the first MoveToNextStep show step 0.
		_step = -1;
	}

	void SetTutorialToStep (int step)
	{
		for (int i = 0; i < _targetTutorial.childCount; i++) {
			_targetTutorial.GetChild (i).gameObject.SetActive (i==step);
		}
	}

	public void MoveToNextStep ()
	{
		_step += 1;
		SetTutorialToStep (_step);

		if (!_targetTutorial.gameObject.activeInHierarchy) {
			_targetTutorial.gameObject.SetActive (true);
		}
	}
	
	public void HideTutorial ()
	{
		_targetTutorial.gameObject.SetActive (false);
	}

	public void OnFinishStep()
	{

	}
}
