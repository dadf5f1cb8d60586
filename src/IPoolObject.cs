/// <summary>
/// Pooled-object contract: a Group value of type T plus hooks for creation, push and a failed push.
/// </summary>
public interface IPoolObject<T>
{
    T Group { get; }
    void Create();
    void OnPush();
    void FailedPush();
}
