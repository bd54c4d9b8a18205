/*
 * Lists the applications the installer knows; APP_UNKNOWN is zero and each later member counts up
 * by one, so ODMS_DM is 1.
 */
namespace Minoza.DSS.PatchInstaller.Common
{
    /// <summary>
    /// サポートしているアプリケーションの列挙型です。
    /// </summary>
    internal enum DSSAppType
    {
        APP_UNKNOWN = 0,
        ODMS_DM,
        ODMS_TM,
        ODMS,
        SCP,
        DCP,
        MT,
        LM,
        FD,
        RS,
        CTX,
        TS,
        R5,
        EXP,
        STD_DM,
        STD_TM,
        STD,
        SDK,
        DD4,
        DCT,
        OLE,
        CODEC,
        SERVERVD,
        APP_PATCH_MAIN_TARGET,
    }
}
