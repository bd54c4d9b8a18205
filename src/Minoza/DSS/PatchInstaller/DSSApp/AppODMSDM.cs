/*
 * The single shared definition of the Dictation Module. It passes its install key, backup folder
 * name DM and process name ODMSDM to the base class, which reads the registry and checks or starts
 * the process. The two overrides name its exit targets.
 */
using Minoza.DSS.PatchInstaller.Common;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// ODMS Dictation Moduleの定義を行います。
    /// </summary>
    internal class AppODMSDM : AppODMSModuleBase
    {
        static AppODMSDM _singleInstance = new AppODMSDM();

        internal static AppODMSDM GetInstance()
        {
            return _singleInstance;
        }

        private AppODMSDM()
            : base("ODMS Dictation Module", @"SOFTWARE\MINOZA\ODMSR6\Dictation Module\Install", "DM", "ODMSDM")
        { }

        public override DSSProcessType GetConfirmExitTarget()
        {
            return DSSProcessType.DictationModule;
        }

        public override DSSProcessType GetAutoExitTarget()
        {
            return DSSProcessType.DM_Processes;
        }
    }
}
