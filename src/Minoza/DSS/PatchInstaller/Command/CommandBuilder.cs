/*
 * Turns one Patch XML element into an executable command. The public BuildCommand reads the node's
 * "command" attribute and parses it as a PatchCommand name, and the private overload hands the
 * node to the matching command class's Build. Text that does not parse, or that parses to a value
 * with no case, gives null. GetPatchFiles works out the three paths that a file-handling command
 * needs from the same node's attributes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Parser;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Command
{
    internal static class CommandBuilder
    {
        internal static ICommand BuildCommand(ExecMode mode, XmlNode node)
        {
            var dic = XmlUtil.GetAttributeDictionary(node);
            // A missing attribute gives "Unknown", which parses to PatchCommand.Unknown and then
            // falls out of the switch as null. This TryParse overload is case-sensitive, so
            // "replace" does not match Replace. Numeric text such as "99" also parses, but reaches
            // no case.
            string cmd = dic.GetParsedValue("command", "Unknown");

            var command = PatchCommand.Unknown;
            if (Enum.TryParse<PatchCommand>(cmd, out command))
            {
                return BuildCommand(command, mode, node);
            }

            return null;
        }

        /// <summary>
        /// The files that a Patch node names: its "file" in the patch folder, the same file in its
        /// "target" folder, and the backup of that target. False when the node lacks either.
        /// </summary>
        internal static bool GetPatchFiles(XmlNode node, out string source, out string target, out string backup)
        {
            var dic = XmlUtil.GetAttributeDictionary(node);
            string file = dic.GetParsedValue("file", string.Empty);
            string targetDef = dic.GetParsedValue("target", string.Empty);

            // Only source is rooted at the installer's own folder. Target and backup are built as
            // unresolved path text and passed to PatchFileInfo for their FullPath. For example,
            // file "bin\a.dll" gives a backup of [PATCH_INSTALLED_XML_ROOT]\OriginalFile\bin\a.dll
            // before resolution.
            source = Path.Combine(Application.StartupPath, file);
            target = new PatchFileInfo(Path.Combine(targetDef, file)).FullPath;
            backup = new PatchFileInfo(Path.Combine("[PATCH_INSTALLED_XML_ROOT]", "OriginalFile", file)).FullPath;

            // The out paths are filled even when an attribute is empty, so callers must check the
            // return value before using them. With an empty file, source is just the startup
            // folder.
            return file.Length > 0 && targetDef.Length > 0;
        }

        private static ICommand BuildCommand(PatchCommand command, ExecMode mode, XmlNode node)
        {
            // Only these six commands can be built; every other PatchCommand value ends at the
            // null return below.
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
