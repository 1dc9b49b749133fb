/*
 * On Awake, reads the nested struct's constants A1 to A3 by name through reflection and prints
 * each plus one, giving 2, 3 and 4.
 */
using UnityEngine;

using System.Reflection;

public class ReflectionTest : MonoBehaviour
{
    public struct TestStructForReflection
    {
        public const int A1 = 1;
        public const int A2 = 2;
        public const int A3 = 3;
    }

    TestStructForReflection t = new TestStructForReflection();

    void Awake()
    {
        for (int i = 1; i <= 3; i++)
        {
            print((int)t.GetType().GetField("A" + i).GetValue(t) + 1);
        }
    }
}
