using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// インストールされているODMSのパッチの定義です。
    /// Patch N for a target version is (Path)/(version)/(N)/PatchInstaller.exe, Path being the
    /// "Path" value of the patch store's Install key.
    /// </summary>
    internal class AppODMSPatch
    {
        static readonly RegistryInfo installPath = new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, @"SOFTWARE\MINOZA\ODMSR6\Patch\Install", "Path");
        static readonly string PatchExeFileName = "PatchInstaller.exe";

        static AppODMSPatch _singleInstance = new AppODMSPatch();

        private string _patchExePath;

        internal static AppODMSPatch GetInstance()
        {
            return _singleInstance;
        }

        private AppODMSPatch() { }

        /// <summary>
        /// True when the patch's PatchInstaller.exe exists; that file is kept for Excecute.
        /// </summary>
        internal bool IsValid(string targetVersion, int number)
        {
            string path = Path.Combine(RegistryAccessor<string>.GetRegistryValue(installPath, string.Empty),
                targetVersion, number.ToString(), PatchExeFileName);
            if (!File.Exists(path))
            {
                return false;
            }

            _patchExePath = path;
            return true;
        }

        /// <summary>
        /// Starts the patch found by IsValid with /d, /t and /l as asked; false when it cannot.
        /// </summary>
        internal bool Excecute(bool dm, bool tm, bool log)
        {
            var args = new List<string>();
            if (dm) args.Add("/d");
            if (tm) args.Add("/t");
            if (log) args.Add("/l");

            try
            {
                Process.Start(_patchExePath, string.Join(" ", args));
                return true;
            }
            catch (System.Exception ex)
            {
                LogHelper.outErrorLog(ex, "AppODMSPatch.Excecute caught an exception!");
                return false;
            }
        }
    }
}
