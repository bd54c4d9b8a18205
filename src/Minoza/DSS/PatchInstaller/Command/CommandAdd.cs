using System.Xml;

using Minoza.DSS.PatchInstaller.Command.Task;
using Minoza.DSS.PatchInstaller.Common;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// ファイルを追加します。
    /// </summary>
    internal static class CommandAdd
    {
        /// <summary>
        /// Install copies the patch's file to the target; uninstall deletes the target file.
        /// </summary>
        internal static ICommand Build(ExecMode mode, XmlNode node)
        {
            string source, target, backup;
            if (!CommandBuilder.GetPatchFiles(node, out source, out target, out backup)) return null;

            return new TaskCopyFile(mode == ExecMode.Install ? source : null, target);
        }
    }
}
