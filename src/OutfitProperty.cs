/// <summary>
/// An abstract named, typed value that outfit properties expose through a pair of getters.
/// </summary>
public abstract class OutfitProperty<T>
{
    public abstract T GetValue();
    public abstract string GetPropertyName();
}
