using UnityEngine;

/// <summary>
/// The first instance becomes Instance and survives scene changes; a later one destroys itself and
/// reports IsValid() false, so its Awake should stop there. A scene handler (IHandlerBase) is
/// left in its scene, because the Scene manager unloads it with that scene.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T instance;

    public static T Instance
    {
        get { return instance; }
    }

    static SingletonMonoBehaviour()
    {
        Engine.Resetting += () => instance = null;
    }

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = (T)this;

        if (!(this is IHandlerBase))
            DontDestroyOnLoad(gameObject);
    }

    public bool IsValid()
    {
        return instance == this;
    }
}
