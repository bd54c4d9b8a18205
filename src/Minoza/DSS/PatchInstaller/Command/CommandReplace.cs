using System.IO;
using System.Xml;

using Minoza.DSS.PatchInstaller.Command.Task;
using Minoza.DSS.PatchInstaller.Common;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// ファイルを置き換えます。
    /// </summary>
    internal static class CommandReplace
    {
        /// <summary>
        /// Install backs up the target file and copies the patch's file over it. A backup that is
        /// already there was made by an earlier revision from the original, so it is kept.
        /// Uninstall puts the backup back and drops it.
        /// </summary>
        internal static ICommand Build(ExecMode mode, XmlNode node)
        {
            string source, target, backup;
            if (!CommandBuilder.GetPatchFiles(node, out source, out target, out backup)) return null;

            var commands = new ExecutableList();
            if (mode == ExecMode.Install)
            {
                if (!File.Exists(backup))
                {
                    commands.Add(new TaskCopyFile(target, backup));
                }
                commands.Add(new TaskCopyFile(source, target));
            }
            else
            {
                commands.Add(new TaskCopyFile(backup, target));
                commands.Add(new TaskCopyFile(null, backup));
            }
            return commands;
        }
    }
}
