using System;

namespace Minoza.DSS.PatchInstaller.Utility
{
    /// <summary>
    /// バージョンの比較を行います。
    /// </summary>
    internal static class VersionComparer
    {
        /// <summary>
        /// v1 ope v2, in that order; ANY is always true. Nulls compare as System.Version's
        /// operators do.
        /// </summary>
        internal static bool Compare(Version v1, CompareOperation ope, Version v2)
        {
            switch (ope)
            {
                case CompareOperation.EQUAL: return v1 == v2;
                case CompareOperation.NOT_EQUAL: return v1 != v2;
                case CompareOperation.GREATER: return v1 > v2;
                case CompareOperation.GREATER_OR_EQUAL: return v1 >= v2;
                case CompareOperation.LESS: return v1 < v2;
                case CompareOperation.LESS_OR_EQUAL: return v1 <= v2;
                case CompareOperation.ANY: return true;
            }
            return false;
        }
    }
}
