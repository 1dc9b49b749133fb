/*
 * Registers the component as the static Instance on Awake and holds no other state.
 */
using UnityEngine;
using GlobalEnum;

public class UIControllerAchievement : MonoBehaviour
{

    public static UIControllerAchievement Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
    }


}
