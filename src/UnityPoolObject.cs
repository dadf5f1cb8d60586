using UnityEngine;

/// <summary>
/// Group is the instance id of the prefab the pool made this object from; 0 when not pooled.
/// </summary>
public class UnityPoolObject : MonoBehaviour, IPoolObject<int>
{
    public int Group { get; set; }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Called when the pool hands the object out again.
    /// </summary>
    public virtual void Create()
    {
    }

    public virtual void OnPush()
    {
    }

    public virtual void Push()
    {
        if (SinglentonMonoBehaviour<UnityPoolManager>.instance.Push(this))
            OnPush();
        else
            FailedPush();
    }

    /// <summary>
    /// An object the pool did not make cannot go back to it, so it is destroyed.
    /// </summary>
    public virtual void FailedPush()
    {
        Destroy(gameObject);
    }
}
