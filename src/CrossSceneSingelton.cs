/*
 * Gives each component type T one shared instance that survives scene loads. The Instance getter
 * first looks for an existing T in the loaded scenes. Only when none is found does it create a new
 * GameObject carrying T and mark it with DontDestroyOnLoad. A static flag set in OnApplicationQuit
 * makes the getter return null from then on.
 */
using UnityEngine;

public class CrossSceneSingelton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static object _lock = new object();
    private static T _instance;
    /// <summary>
    /// These statics live in a generic class, so each closed type T has its own lock, instance and
    /// quitting flag.
    /// </summary>
    private static bool applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            // Once the application is quitting, Instance returns null, so nothing is recreated
            // during shutdown.
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // With several T objects present, the first one found has already been stored,
                    // and it is returned without creating another.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }
    public void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}
