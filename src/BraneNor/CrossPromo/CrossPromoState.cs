/*
 * Lifecycle states for a cross-promotion item, from none through launching or failed.
 */
namespace BraneNor.CrossPromo
{
    public enum CrossPromoState
    {
        none,
        replication,
        appIconLoading,
        launching,
        failed,
    }
}
