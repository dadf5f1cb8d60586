using UnityEngine;

/// <summary>
/// Keeps one live instance of T: the first one awake, else one found in the scene, else a new one.
/// </summary>
public class SinglentonMonoBehaviour<T> : MonoBehaviour, ISinglentonMonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    public bool isSinglentonObject { get { return _instance == this; } }

    protected virtual void Awake()
    {
        if (_instance == null)
            _instance = this as T;
        else if (_instance != this)
            Destroy(this);
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
