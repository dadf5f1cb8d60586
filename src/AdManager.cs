/// <summary>
/// Ads are not part of this build; the menu only checks that the manager exists.
/// </summary>
public class AdManager : SinglentonMonoBehaviour<AdManager>
{
}
