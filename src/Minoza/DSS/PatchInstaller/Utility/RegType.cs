/*
 * Registry root keys read from; no member has value 1.
 */
namespace Minoza.DSS.PatchInstaller.Utility
{
    /// <summary>
    /// 採取対象のレジストリのルートキー
    /// </summary>
    internal enum RegType
    {
        None = 0,
        HKEY_CURRENT_USER = 2,
        HKEY_LOCAL_MACHINE = 3,

    }
}
