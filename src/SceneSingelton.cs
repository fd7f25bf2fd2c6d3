/*
 * A per-scene singleton base: Instance stays null until the subclass calls InitSingelton, which
 * stores this object's T component.
 */
using UnityEngine;

public class SceneSingelton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            return _instance;
        }
    }

    public void InitSingelton()
    {
        _instance = gameObject.GetComponent<T>();
    }
}
