/*
 * Reports whether the current Windows identity is in the built-in Administrators role, as
 * WindowsPrincipal.IsInRole checks it.
 */
using System.Security.Principal;

namespace Minoza.DSS.PatchInstaller.Utility
{
    /// <summary>
    /// 管理者権限の確認を行います。
    /// </summary>
    internal static class AdminPrivileges
    {
        internal static bool IsAdmin()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
