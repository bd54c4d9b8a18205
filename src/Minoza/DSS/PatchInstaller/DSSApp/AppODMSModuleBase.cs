using System.Diagnostics;
using System.IO;
using System.Threading;

using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// ODMSのDM/TMの共通の定義です。
    /// Install path and version are the "Path" and "Version" values of the module's Install key;
    /// the executable is (process name).exe in the install folder.
    /// </summary>
    internal abstract class AppODMSModuleBase : DSSAppBase, IProcessHandler
    {
        private string _processName;

        protected AppODMSModuleBase(string name, string installKey, string backupFolderName, string processName)
            : base(name,
            new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, installKey, "Path"),
            new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, installKey, "Version"),
            backupFolderName)
        {
            _processName = processName;
        }

        /// <summary>
        /// Matches the process name exactly, without the ".exe" extension.
        /// </summary>
        public bool ExistsProcess()
        {
            return Process.GetProcessesByName(_processName).Length > 0;
        }

        /// <summary>
        /// Never stops anything itself. It returns true only when the process is not running.
        /// </summary>
        public bool AutoExit()
        {
            return !ExistsProcess();
        }

        public bool AutoStartup()
        {
            return true;
        }

        /// <summary>
        /// Looks up to count times, intervalMs apart: false as soon as the process is gone, true
        /// when it is still there at the last look.
        /// </summary>
        internal bool CheckExistsProcess(int count, int intervalMs)
        {
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    Thread.Sleep(intervalMs);
                }
                if (!ExistsProcess())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts the executable; false when it is missing or does not start.
        /// </summary>
        internal bool ManualStartup()
        {
            string exePath = Path.Combine(GetInstalledPath(), _processName + ".exe");
            if (!File.Exists(exePath))
            {
                return false;
            }

            try
            {
                Process.Start(exePath);
                return true;
            }
            catch (System.Exception ex)
            {
                LogHelper.outErrorLog(ex, "ManualStartup caught an exception!");
                return false;
            }
        }
    }
}
