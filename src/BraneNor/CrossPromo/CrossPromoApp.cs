/*
 * Serializable records that describe promoted apps. Each app entry holds its identifiers, display
 * text, a show rate, a type, an orientation, a close delay and a list of name/value attributes.
 * CrossPromoAppPackage wraps a list of these entries.
 */
using System.Collections.Generic;
using System;

namespace BraneNor.CrossPromo
{
    [Serializable]
    public class CrossPromoApp
    {
        public string bundleID;
        public string targetAppBundleID;

        public string iconLocalPath;
        public string name;
        public string developer;
        public string description;

        public int showRate;
        public CrossPromoType crossPromoType;
        public CrossPromoOrientation crossPromoOrientation;
        public float closeDelay;

        public List<CrossPromoAttribute> crossPromoAttributes;

        /// <summary>
        /// Scans the list in order and returns the first attribute whose name matches exactly, or
        /// null if none does. If crossPromoAttributes itself is null, reading Count throws.
        /// </summary>
        public CrossPromoAttribute GetAttribute(string name)
        {
            for (int i = 0; i < crossPromoAttributes.Count; i++)
            {
                if (crossPromoAttributes[i].name == name)
                    return crossPromoAttributes[i];
            }
            return null;
        }
    }

    [Serializable]
    public class CrossPromoAppPackage
    {
        public List<CrossPromoApp> apps;
    }
}
