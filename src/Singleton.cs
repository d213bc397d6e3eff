using UnityEngine;

/// <summary>
/// Keeps the first instance across scene loads and destroys any later one, so a scene that holds one
/// can be entered again without a second copy.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Component
{
    private static T instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this as T)
        {
            instance = null;
        }
    }
}
