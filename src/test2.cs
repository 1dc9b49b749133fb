/*
 * On Awake, formats "a | {1}" with "m" and "n"; only index 1 is used, so it prints "a | n".
 */
using UnityEngine;
using UnityEngine.UI;
using GlobalEnum;
using DataStructs;
using static ConfigLoader;

public class test2 : MonoBehaviour
{
    string str;
    void Awake()
    {
        str = "a | {1}";
        print(string.Format(str, "m", "n"));
    }
}
