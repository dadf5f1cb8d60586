/*
 * Serializable data that pairs app bundle IDs with directory strings; it holds data only and has
 * no logic.
 */
using System.Collections.Generic;
using System;

namespace BraneNor.CrossPromo
{
    [Serializable]
    public class CrossPromoFtpManager
    {
        public List<FtpAppLink> appsLinks;

    }

    [Serializable]
    public class FtpAppLink
    {
        public string appBundleID;
        public string fullDirectory;
    }
}
