/// <summary>
/// Exposes whether an object counts as the singleton instance of its type.
/// </summary>
interface ISinglentonMonoBehaviour
{
    bool isSinglentonObject { get; }
}
