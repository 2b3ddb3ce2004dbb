using UnityEngine;

// Instance is the live one, or null when there is none.
public class DLSingleton<T> : MonoBehaviour where T : DLSingleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
