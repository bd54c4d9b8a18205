/*
 * Describes Repository Service as one shared DSSAppBase instance, giving the base its name, the
 * HKLM registry values for path and version, and the code "RS". Only the auto-exit target is
 * overridden.
 */
using System;
using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// Repository Serivceの定義を行います。
    /// </summary>
    class AppRS : DSSAppBase
    {
        /// <summary>
        /// AppRSオブジェクトのシングルトンを取得します。
        /// </summary>
        /// <returns>AppRSオブジェクトのシングルトン</returns>
        static internal AppRS GetInstance()
        {
            // Each call returns the object created by the static field initializer below.
            return _singleInstance;
        }

        /// <summary>
        /// コンストラクタです。
        /// 定義情報の設定を行います。
        /// </summary>
        private AppRS()
            : base("Repository Service",
                        new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, @"SOFTWARE\MINOZA\ODMSR6\Repository Service\Install", "Path"),
                        new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, @"SOFTWARE\MINOZA\ODMSR6\Repository Service\Install", "Version"),
                        "RS")
        {
        }

        /// <summary>
        /// RepositoryService alone, the same value as RS_Processes.
        /// </summary>
        public override DSSProcessType GetAutoExitTarget()
        {
            return DSSProcessType.RepositoryService;
        }

        /// <summary>
        /// AppRSオブジェクトのシングルトン実体です。
        /// </summary>
        static private AppRS _singleInstance = new AppRS();
    }
}
