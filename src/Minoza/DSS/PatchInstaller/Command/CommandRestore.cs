using System.IO;
using System.Xml;

using Minoza.DSS.PatchInstaller.Command.Task;
using Minoza.DSS.PatchInstaller.Common;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// 書き換え前の状態に戻します。
    /// </summary>
    internal static class CommandRestore
    {
        /// <summary>
        /// Install puts the backup of the target back where one exists: a file that an earlier
        /// revision replaced. Uninstall has nothing to do.
        /// </summary>
        internal static ICommand Build(ExecMode mode, XmlNode node)
        {
            string source, target, backup;
            if (mode != ExecMode.Install || !CommandBuilder.GetPatchFiles(node, out source, out target, out backup)) return null;

            if (!File.Exists(backup)) return null;

            return new TaskCopyFile(backup, target);
        }
    }
}
