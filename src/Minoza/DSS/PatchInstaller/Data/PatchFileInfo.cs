/*
 * Wraps a path definition: the path is expanded once when the object is made, while Exists checks
 * the disk again on every call.
 */
using System.IO;

using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Data
{
    /// <summary>
    /// パス定義文字列で指定されたファイルです。
    /// </summary>
    internal class PatchFileInfo
    {
        /// <summary>
        /// The definition, expanded.
        /// </summary>
        internal string FullPath { get; private set; }

        internal PatchFileInfo(string definition)
        {
            FullPath = new ExpandPath(definition).GetExpandPath();
        }

        internal bool Exists()
        {
            return File.Exists(FullPath);
        }
    }
}
