/*
 * A serializable name/value pair, attached to a promoted app entry and looked up by its name.
 */
using System;

namespace BraneNor.CrossPromo
{
    [Serializable]
    public class CrossPromoAttribute
    {
        public string name;
        public string value;
    }
}
