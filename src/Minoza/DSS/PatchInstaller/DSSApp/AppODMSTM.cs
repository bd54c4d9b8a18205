/*
 * The single shared definition of the Transcription Module. It passes its install key, backup
 * folder name TM and process name ODMSTM to the base class, which reads the registry and checks or
 * starts the process. The two overrides name its exit targets.
 */
using Minoza.DSS.PatchInstaller.Common;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// ODMS Transcription Moduleの定義を行います。
    /// </summary>
    internal class AppODMSTM : AppODMSModuleBase
    {
        static AppODMSTM _singleInstance = new AppODMSTM();

        internal static AppODMSTM GetInstance()
        {
            return _singleInstance;
        }

        private AppODMSTM()
            : base("ODMS Transcription Module", @"SOFTWARE\MINOZA\ODMSR6\Transcription Module\Install", "TM", "ODMSTM")
        { }

        public override DSSProcessType GetConfirmExitTarget()
        {
            return DSSProcessType.TranscriptionModule;
        }

        public override DSSProcessType GetAutoExitTarget()
        {
            return DSSProcessType.TM_Processes;
        }
    }
}
