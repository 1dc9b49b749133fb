/*
 * Fans gate commands out to every child Gate and opens one child by sub-stage number, remembering
 * the last sub-stage opened in LastOpen, which is -1 after each enable.
 */
using UnityEngine;

public class GateController : MonoBehaviour 
{
    public int LastOpen { get; private set; }

	// Use this for initialization
	void Awake () 
    {
	}
	
	// Use this for initialization
	void OnEnable() 
	{
        LastOpen = -1;
	}

	public void SetGatesByNextGateType(GlobalEnum.NextGateType type)
	{
		for (int i = 0 ; i < transform.childCount ; i++)
		{
			transform.GetChild(i).GetComponent<Gate> ().SetGatesByNextGateType (type);
		}
	}

    public void ResetGates() 
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<Gate>().ResetGate();
        }
    }

    public void OpenGate(int subStage, bool isDirectOpen=false)
    {
        // subStage is 1-based: 3 opens child index 2, and 0 or any negative value is clamped to
        // open child 0.
        if (subStage<=0)
        {
            subStage = 1;
        }

        // track last state
        LastOpen = subStage;
        // open gate at last known state
        transform.GetChild(subStage-1).GetComponent<Gate>().OpenGate(isDirectOpen);
	}

    public Transform GetGate(int subStage) 
    {
        // Unlike OpenGate, this takes a 0-based child index and returns null past the last child.
        if (subStage < transform.childCount)
            return transform.GetChild(subStage);
        else
            return null;
    }
}
