using System.Xml;

using Minoza.DSS.PatchInstaller.Command;
using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Parser
{
    internal class PatchCommandListParser
    {
        private XmlDocument xmlDoc;

        internal PatchCommandListParser(XmlDocument doc)
        {
            xmlDoc = doc;
        }

        /// <summary>
        /// Builds an ExecutableList from every Patch element in document order, skipping nodes that
        /// build no command. The patch XML handling step is always appended last. Null when
        /// building a command throws, so that no partial list runs.
        /// </summary>
        internal ICommand Parse(ExecMode mode)
        {
            var commands = new ExecutableList();

            try
            {
                var patchNodes = xmlDoc.SelectNodes("DSSPatch/PatchList/Patch");

                foreach (XmlNode patchNode in patchNodes)
                {
                    var cmd = CommandBuilder.BuildCommand(mode, patchNode);
                    if (cmd != null)
                    {
                        commands.Add(cmd);
                    }
                }

                commands.Add(CommandHandlePatchXML.Build(mode));
                
            }
            catch (System.Exception ex)
            {
                LogHelper.outErrorLog(ex, "PatchCommandListParser caught an exception!");
                return null;
            }

            return commands;
        }
    }
}
