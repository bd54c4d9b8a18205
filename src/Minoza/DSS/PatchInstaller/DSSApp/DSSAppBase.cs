using System;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// DSSアプリケーションの定義の基底クラスです。
    /// The install path and version are read from the registry on every call.
    /// </summary>
    internal abstract class DSSAppBase : IDSSApp
    {
        static readonly string InstallPathDefinition = "[INSTALL_PATH]";

        private string _name;
        private RegistryInfo _installPath;
        private RegistryInfo _version;
        private string _backupFolderName;

        protected DSSAppBase(string name, RegistryInfo installPath, RegistryInfo version, string backupFolderName)
        {
            _name = name;
            _installPath = installPath;
            _version = version;
            _backupFolderName = backupFolderName;
        }

        public string GetApplicationName()
        {
            return _name;
        }

        /// <summary>
        /// Installed when the install path is set and the version is above 0.0.0.0.
        /// </summary>
        public virtual bool IsInstalled()
        {
            return !string.IsNullOrEmpty(GetInstalledPath()) && GetVersion() > new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// "" when the value is absent.
        /// </summary>
        public string GetInstalledPath()
        {
            return RegistryAccessor<string>.GetRegistryValue(_installPath, string.Empty);
        }

        /// <summary>
        /// 0.0.0.0 when the value is absent or not a version.
        /// </summary>
        public Version GetVersion()
        {
            Version ver;
            if (Version.TryParse(RegistryAccessor<string>.GetRegistryValue(_version, string.Empty), out ver))
            {
                return ver;
            }
            return new Version(0, 0, 0, 0);
        }

        public string GetBackupFolderName()
        {
            return _backupFolderName;
        }

        /// <summary>
        /// Replaces [INSTALL_PATH] with the install path.
        /// </summary>
        public string ExpandPathDefinition(string pathDef)
        {
            return pathDef.Replace(InstallPathDefinition, GetInstalledPath());
        }

        public virtual DSSProcessType GetConfirmExitTarget()
        {
            return DSSProcessType.None;
        }

        public virtual DSSProcessType GetAutoExitTarget()
        {
            return DSSProcessType.None;
        }
    }
}
