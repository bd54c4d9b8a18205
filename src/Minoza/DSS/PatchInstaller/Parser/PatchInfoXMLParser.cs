using System.Xml;

using Minoza.DSS.PatchInstaller.Command;
using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;

namespace Minoza.DSS.PatchInstaller.Parser
{
    /// <summary>
    /// PatchInfo.xmlを読み込み、パッチ情報とコマンドリストを取得します。
    /// </summary>
    internal class PatchInfoXMLParser
    {
        private XmlDocument xmlDoc;

        /// <summary>
        /// Throws when the file is missing or is not readable XML.
        /// </summary>
        internal PatchInfoXMLParser(string path)
        {
            xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
        }

        internal PatchInfoData GetPatchInfo()
        {
            return new PatchInfoParser(xmlDoc).Parse();
        }

        internal ICommand GetPatchCommandList(ExecMode mode)
        {
            return new PatchCommandListParser(xmlDoc).Parse(mode);
        }
    }
}
