/*
 * Defines bit flags for the processes the installer watches, so several processes fit in one value
 * and can be tested with bitwise AND. Each single process has its own power of two, and the
 * composite members OR those bits into a set for each application. AppLM and AppRS return values
 * from this enum as their exit targets. The using directive supplies the Flags attribute.
 */
using System;

namespace Minoza.DSS.PatchInstaller.Common
{
    /// <summary>
    /// 監視対象のプロセスの列挙型です。
    /// </summary>
    [Flags]
        internal enum DSSProcessType
    {
        /// <summary>
        /// None is zero, so a value with no process bits set equals it.
        /// </summary>
        None = 0,

        //　アプリケーション本体
        DictationModule = 1,
        TranscriptionModule = 2,
        SystemConfigurationProgram = 4,
        LicenseManager = 8,
        DeviceCustomizationProgram = 16,
        RepositoryService = 32,
        ODMS_Express = 64,
        DeviceDetector4 = 128,
        DirectrecConfigTool = 256,
        FileDownloader = 512,
        Notification = 1024,
        UpdateManager = 2048,
        LAService = 4096,
        DeviceManagerSDK = 8192,
        UAService = 16384,
        /// <summary>
        /// Value 32768 has no member, so Std_DictationModule sits on bit 16 (65536) instead of the
        /// next bit in sequence.
        /// </summary>
        Std_DictationModule = 65536,
        Std_TranscriptionModule = 131072,

        // 複合項目
        DM_Processes =                  DictationModule |
                ODMS_Express |
                DeviceDetector4 |
                Notification |
                UpdateManager |
                DeviceManagerSDK |
                UAService ,

        /// <summary>
        /// Differs from DM_Processes only by having TranscriptionModule in place of
        /// DictationModule.
        /// </summary>
        TM_Processes =                  TranscriptionModule |
                ODMS_Express |
                DeviceDetector4 |
                Notification |
                UpdateManager |
                DeviceManagerSDK |
                UAService,

        /// <summary>
        /// Union of DM_Processes and TM_Processes: 1|2|64|128|1024|2048|8192|16384 = 27843.
        /// </summary>
        ODMS_Processes =                DictationModule |
                                        TranscriptionModule |
                ODMS_Express |
                DeviceDetector4 |
                Notification |
                UpdateManager |
                DeviceManagerSDK |
                UAService,
        SCP_Processes                  =    SystemConfigurationProgram,
        DCP_Processes                  =    DeviceCustomizationProgram |
                DeviceManagerSDK,
        /// <summary>
        /// Equals SCP_Processes | DCP_Processes, that is 4 | 16 | 8192 = 8212.
        /// </summary>
        MT_Processes                   =    SystemConfigurationProgram |
                DeviceCustomizationProgram |
                DeviceManagerSDK,
        LM_Processes                   =    LicenseManager |
                LAService,
        FD_Processes                   =    FileDownloader |
                DeviceManagerSDK,
        RS_Processes                   =    RepositoryService,
        DD4_Processes                  =    DeviceDetector4 |
                DeviceManagerSDK,
        StdDM_Processes =               Std_DictationModule |
                DeviceDetector4 |
                DirectrecConfigTool |
                UpdateManager |
                DeviceManagerSDK,

        StdTM_Processes =               Std_TranscriptionModule |
                DeviceDetector4 |
                UpdateManager |
                DeviceManagerSDK,

        /// <summary>
        /// DeviceDetector4, UpdateManager and DeviceManagerSDK are in both standard sets and merge
        /// into single bits under OR.
        /// </summary>
        Std_Processes = StdDM_Processes | StdTM_Processes,
        /// <summary>
        /// Holds both modules, ODMS_Express and DeviceManagerSDK, but none of the other helpers
        /// found in ODMS_Processes.
        /// </summary>
        EXP_Processes                  =   DictationModule |
                TranscriptionModule |
                ODMS_Express |
                DeviceManagerSDK,
    }


}
