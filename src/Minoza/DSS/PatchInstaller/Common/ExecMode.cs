/*
 * Patch run modes; Unknown and Newer_Is_Installed share value zero.
 */
namespace Minoza.DSS.PatchInstaller.Common
{
    /// <summary>
    /// パッチ自体のモード
    /// </summary>
    internal enum ExecMode
    {
        Unknown = 0,
        Newer_Is_Installed = 0,
        Install,
        Uninstall,
    }
}
