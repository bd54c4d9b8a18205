using System.Xml;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// 指定されたファイルが存在していれば追加します。
    /// </summary>
    internal static class CommandAddIfFileExists
    {
        /// <summary>
        /// As Add; install only when the file that the "exists" definition names is there.
        /// </summary>
        internal static ICommand Build(ExecMode mode, XmlNode node)
        {
            string exists = XmlUtil.GetAttributeDictionary(node).GetParsedValue("exists", string.Empty);
            if (mode == ExecMode.Install && !new PatchFileInfo(exists).Exists()) return null;

            return CommandAdd.Build(mode, node);
        }
    }
}
