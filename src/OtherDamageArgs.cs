/// <summary>
/// argValue holds an instance of type, e.g. CircularSawCollisionArgs.
/// </summary>
public class OtherDamageArgs
{
    public System.Type type;
    public object argValue;
}
