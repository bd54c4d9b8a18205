using System;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Data
{
    /// <summary>
    /// パッチの適用対象の製品とバージョンです。
    /// </summary>
    internal class PatchTarget
    {
        internal string TargetAppStr { get; set; }
        internal string VersionStr { get; set; }
        internal string CompareOperationStr { get; set; }

        /// <summary>
        /// APP_UNKNOWN when the name does not parse.
        /// </summary>
        internal DSSAppType GetTargetApp()
        {
            DSSAppType app;
            return Enum.TryParse(TargetAppStr, out app) ? app : DSSAppType.APP_UNKNOWN;
        }

        /// <summary>
        /// 0.0.0.0 when the version does not parse.
        /// </summary>
        internal Version GetVersion()
        {
            Version ver;
            return Version.TryParse(VersionStr, out ver) ? ver : new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// ANY when the operation does not parse.
        /// </summary>
        internal CompareOperation GetCompareOperation()
        {
            CompareOperation ope;
            return Enum.TryParse(CompareOperationStr, out ope) ? ope : CompareOperation.ANY;
        }
    }
}
