/*
 * Singleton holding digit sprites; GetNumber uses the value as the index, so 7 returns numbers[7].
 */
using UnityEngine;

public class NumberCenter : MonoBehaviour {

    // For Singleton
    public static NumberCenter Instance { get; private set; }

    public Sprite[] numbers;

    #region Unity Methods
    void Awake() {
        // For Singleton
        Instance = this;
    }
    #endregion

    #region Public Methods
    public Sprite GetNumber(int number) {
        return numbers[number];
    }
    #endregion
}
