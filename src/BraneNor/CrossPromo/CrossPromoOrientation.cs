/*
 * Enumerates the two layout orientations, horizontal and vertical, for cross-promotion content.
 */
namespace BraneNor.CrossPromo
{
    public enum CrossPromoOrientation
    {
        horizontal, 
        vertical
    }
}
