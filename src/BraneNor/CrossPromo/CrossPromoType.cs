/*
 * Distinguishes the two cross-promotion formats: interstitial and video.
 */
namespace BraneNor.CrossPromo
{
    public enum CrossPromoType
    {
        interstitial,
        video
    }
}
