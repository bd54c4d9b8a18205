/*
 * Describes the Express application to the installer as a singleton. Its installed path and
 * version come from two values under its HKLM Install key, which are passed to the base class
 * along with the short name "EXP". It depends on the DM and TM app descriptions: its exit
 * confirmation covers their process sets as well as its own, and it reports itself as installed
 * only when neither of them is. Its process checks look for a running process named ODMSExp, and
 * AutoExit closes nothing, succeeding only when no such process runs.
 */
using System;
using System.Diagnostics;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Parser;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    internal class AppExpress : DSSAppBase, IProcessHandler
    {
        static AppExpress _singleInstance = new AppExpress();

        /// <summary>
        /// Both are resolved once, while the singleton is being built, and reused by every later
        /// call.
        /// </summary>
        private IDSSApp appDM = AppBuilder.GetAppInfo(DSSAppType.ODMS_DM);
        private IDSSApp appTM = AppBuilder.GetAppInfo(DSSAppType.ODMS_TM);

        internal static AppExpress GetInstance()
        {
            return _singleInstance;
        }

        private AppExpress()
            : base("ODMS Express",
            new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, @"SOFTWARE\MINOZA\ODMSExpress\Install", "Path"),
            new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, @"SOFTWARE\MINOZA\ODMSExpress\Install", "Version"),
            "EXP")
        { }

        public override DSSProcessType GetConfirmExitTarget()
        {
            // The flags are combined with OR, so a running DM or TM process also counts as a
            // process to confirm before patching Express.
            return (appDM.GetConfirmExitTarget() | appTM.GetConfirmExitTarget() | DSSProcessType.ODMS_Express);
        }

        public override DSSProcessType GetAutoExitTarget()
        {
            return DSSProcessType.EXP_Processes;
        }

        public override bool IsInstalled()
        {
            string path = GetInstalledPath();
            System.Version ver = GetVersion();

            // Needs a non-empty path and a version strictly above 0.0.0.0.
            if (!string.IsNullOrEmpty(path) && ver > new Version(0, 0, 0, 0))
            {
                // Even with its own registry entries present, Express is reported as not installed
                // when DM or TM is installed.
                if (appDM.IsInstalled() || appTM.IsInstalled()) return false;
                else return true;
            }

            return false;
        }

        public bool ExistsProcess()
        {
            string appName = "ODMSExp";
            Process[] processList = Process.GetProcesses();

            foreach (var p in processList)
            {
                // An exact, case-sensitive match on the process name, which carries no ".exe"
                // extension.
                if (p.ProcessName == appName)
                {
                    return true;
                }
            }

            return false;
        }

        public bool AutoExit()
        {
            // Only checks for the process and ends nothing itself: true when ODMSExp is not
            // running, false when it is.
            if (!ExistsProcess())
            {
                return true;
            }
            return false;
        }

        public bool AutoStartup()
        {
            return true;
        }
    }
}
