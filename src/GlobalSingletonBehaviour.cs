using UnityEngine;

/// <summary>
/// A component of which the game has one: the one in the scene, or one made on first use.
/// </summary>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        DontDestroyOnLoad(gameObject);
        DoAwake();
    }

    private void OnDestroy()
    {
        DoDestroy();
    }

    protected virtual void DoAwake()
    {
    }

    protected virtual void DoDestroy()
    {
    }
}
