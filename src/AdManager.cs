/// <summary>
/// Stand-in for the ad service's manager: ads are not rebuilt here; the menu only checks that the manager exists.
/// </summary>
public class AdManager : SinglentonMonoBehaviour<AdManager>
{
}
