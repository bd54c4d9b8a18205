/*
 * Maps each application type and process flag to its shared definition. GetAppInfo gives one
 * definition per type, and GetMultiProcessInfo gathers a handler for each listed flag set in a
 * combined value. MainTargetApp stays null until something assigns it.
 */
using System.Collections.Generic;

using Minoza.DSS.PatchInstaller.Common;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// アプリケーションとプロセスの定義を取得します。
    /// </summary>
    internal static class AppBuilder
    {
        /// <summary>
        /// パッチの適用対象のアプリケーションです。
        /// </summary>
        internal static IDSSApp MainTargetApp { get; set; }

        /// <summary>
        /// Null for a type without a definition here.
        /// </summary>
        internal static IDSSApp GetAppInfo(DSSAppType type)
        {
            switch (type)
            {
                case DSSAppType.ODMS_DM: return AppODMSDM.GetInstance();
                case DSSAppType.ODMS_TM: return AppODMSTM.GetInstance();
                case DSSAppType.EXP: return AppExpress.GetInstance();
                case DSSAppType.LM: return AppLM.GetInstance();
                case DSSAppType.RS: return AppRS.GetInstance();
                // The main target is no fixed type: this returns whatever was last assigned to
                // MainTargetApp.
                case DSSAppType.APP_PATCH_MAIN_TARGET: return MainTargetApp;
            }
            // APP_UNKNOWN and any other unlisted type end here.
            return null;
        }

        /// <summary>
        /// The handler of each flag that has one here; the other flags are skipped.
        /// </summary>
        internal static List<IProcessHandler> GetMultiProcessInfo(DSSProcessType type)
        {
            // A value with none of these flags gives an empty list, never null.
            var procs = new List<IProcessHandler>();

            // Each flag is tested on its own, so DictationModule | RepositoryService yields two
            // handlers, always in this order.
            if (type.HasFlag(DSSProcessType.DictationModule)) procs.Add(AppODMSDM.GetInstance());
            if (type.HasFlag(DSSProcessType.TranscriptionModule)) procs.Add(AppODMSTM.GetInstance());
            if (type.HasFlag(DSSProcessType.ODMS_Express)) procs.Add(AppExpress.GetInstance());
            if (type.HasFlag(DSSProcessType.RepositoryService)) procs.Add(ProcRepositoryService.GetInstance());

            return procs;
        }
    }
}
