/*
 * When the left button is released, destroys the assigned object and spawns a copy of the prefab
 * at the origin.
 */
using UnityEngine;

public class LoadTest : MonoBehaviour
{
    public GameObject goToDestroy;
    public GameObject goToLoad;

    void Update()
    {
        if(Input.GetMouseButtonUp(0))
        {
            DestroyAndLoad();
        }
    }

    private void DestroyAndLoad()
    {
        Destroy(goToDestroy);
        Instantiate(goToLoad, Vector3.zero, Quaternion.identity);
    }
}
