using System.Xml;

using Minoza.DSS.PatchInstaller.Command.Task;
using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// COMサーバーを置き換えます。
    /// </summary>
    internal static class CommandReplaceCOM
    {
        /// <summary>
        /// Unregisters the target file, replaces it as Replace does in this mode, and registers it
        /// again.
        /// </summary>
        internal static ICommand Build(ExecMode mode, XmlNode node)
        {
            ICommand replace = CommandReplace.Build(mode, node);
            if (replace == null) return null;

            string source, target, backup;
            CommandBuilder.GetPatchFiles(node, out source, out target, out backup);
            var targetFile = new PatchFileInfo(target);

            var commands = new ExecutableList();
            commands.Add(new TaskUnregisterCOM(targetFile));
            commands.Add(replace);
            commands.Add(new TaskRegisterCOM(targetFile));
            return commands;
        }
    }
}
