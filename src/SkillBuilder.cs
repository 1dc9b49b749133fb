/*
 * Holds only a static instance reference, assigned when Awake runs.
 */
using UnityEngine;

public class SkillBuilder : MonoBehaviour
{
    
    void Awake()
    {
        Instance = this;
    }

    public static SkillBuilder Instance { get; private set; }
}
