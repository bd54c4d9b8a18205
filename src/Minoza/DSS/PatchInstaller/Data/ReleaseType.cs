/*
 * Release kinds; Unknown is zero, Official 1, Temporary 2.
 */
namespace Minoza.DSS.PatchInstaller.Data
{
    /// <summary>
    /// リリースの種類
    /// </summary>
    internal enum ReleaseType
    {
        Unknown = 0,
        Official,
        Temporary,
    }
}
