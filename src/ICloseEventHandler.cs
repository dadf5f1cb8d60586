/// <summary>
/// Contract with one parameterless CloseEvent method for close notifications.
/// </summary>
public interface ICloseEventHandler
{
    void CloseEvent();
}
