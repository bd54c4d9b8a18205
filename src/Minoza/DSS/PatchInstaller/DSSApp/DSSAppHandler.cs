/*
 * Stops the running processes tied to one application and later restarts those same ones. AutoExit
 * must run first, because AutoStart only walks the list that AutoExit fills. Calling AutoExit a
 * second time appends the processes again.
 */
using System.Collections.Generic;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// 対象アプリケーションの関連プロセスを自動終了し、終了したものを再起動します。
    /// </summary>
    internal class DSSAppHandler
    {
        private DSSAppType _appType;
        private List<IProcessHandler> _exited = new List<IProcessHandler>();

        internal DSSAppHandler(DSSAppType appType)
        {
            _appType = appType;
        }

        /// <summary>
        /// Exits each running process of the app's auto-exit target and remembers it.
        /// </summary>
        internal void AutoExit()
        {
            IDSSApp app = AppBuilder.GetAppInfo(_appType);

            foreach (var proc in AppBuilder.GetMultiProcessInfo(app.GetAutoExitTarget()))
            {
                if (proc.ExistsProcess())
                {
                    // The AutoExit call is inside the log argument, so removing this line would
                    // also stop the process from being exited.
                    LogHelper.outInfoLog(string.Format("AutoExit {0} returned {1}.", proc.GetType().Name, proc.AutoExit()));
                    // Recorded even when AutoExit returned false.
                    _exited.Add(proc);
                }
            }
        }

        /// <summary>
        /// Starts again what AutoExit exited.
        /// </summary>
        internal void AutoStart()
        {
            foreach (var proc in _exited)
            {
                LogHelper.outInfoLog(string.Format("AutoStartup {0} returned {1}.", proc.GetType().Name, proc.AutoStartup()));
            }
        }
    }
}
