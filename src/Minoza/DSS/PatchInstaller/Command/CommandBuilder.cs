using System;
using System.Xml;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Parser;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Command
{
    internal static class CommandBuilder
    {
        /// <summary>
        /// Reads the "command" attribute and maps it to a command. An unknown or missing name, or a
        /// command without a case here, gives null, and the caller drops it.
        /// </summary>
        internal static ICommand BuildCommand(ExecMode mode, XmlNode node)
        {
            var dic = XmlUtil.GetAttributeDictionary(node);
            string cmd = dic.GetParsedValue("command", "Unknown");

            var command = PatchCommand.Unknown;
            // TryParse is case-sensitive here, so the attribute must match the enum name exactly.
            if (Enum.TryParse<PatchCommand>(cmd, out command))
            {
                return BuildCommand(command, mode, node);
            }

            return null;
        }

        private static ICommand BuildCommand(PatchCommand command, ExecMode mode, XmlNode node)
        {
            switch (command)
            {
                case PatchCommand.Replace:
                    return CommandReplace.Build(mode, node);

                case PatchCommand.Restore:
                    return CommandRestore.Build(mode, node);

                case PatchCommand.ReplaceCOM:
                    return CommandReplaceCOM.Build(mode, node);

                case PatchCommand.Add:
                    return CommandAdd.Build(mode, node);

                case PatchCommand.AddIfFileExists:
                    return CommandAddIfFileExists.Build(mode, node);

                case PatchCommand.CreateRegistry:
                    return CommandCreateRegistry.Build(mode, node);
            }

            return null;
        }
    }
}
