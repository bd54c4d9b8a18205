/*
 * Describes License Manager as one shared DSSAppBase instance, passing the base its name, the HKLM
 * registry values for install path and version, and the code "LM". Its confirm-exit target is the
 * License Manager process alone, while its auto-exit target also includes LAService.
 */
using System;
using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// License Managerの定義を行います。
    /// </summary>
    class AppLM : DSSAppBase
    {
        /// <summary>
        /// AppLMオブジェクトのシングルトンを取得します。
        /// </summary>
        /// <returns>AppLMオブジェクトのシングルトン</returns>
        static internal AppLM GetInstance()
        {
            // The object is built once by the static field initializer below, so every call
            // returns the same instance.
            return _singleInstance;
        }

        /// <summary>
        /// コンストラクタです。
        /// 定義情報の設定を行います。
        /// </summary>
        private AppLM()
            : base("License Manager",
                        new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, @"SOFTWARE\MINOZA\ODMSR6\License Manager\Install", "Path"),
                        new RegistryInfo(RegType.HKEY_LOCAL_MACHINE, @"SOFTWARE\MINOZA\ODMSR6\License Manager\Install", "Version"),
                        "LM")
        {
        }

        public override DSSProcessType GetConfirmExitTarget()
        {
            return DSSProcessType.LicenseManager;
        }

        public override DSSProcessType GetAutoExitTarget()
        {
            return DSSProcessType.LM_Processes;
        }

        /// <summary>
        /// AppLMオブジェクトのシングルトン実体です。
        /// </summary>
        static private AppLM _singleInstance = new AppLM();
    }
}
