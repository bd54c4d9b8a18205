using System.Collections.Generic;
using System.Xml;

namespace Minoza.DSS.PatchInstaller.Utility
{
    /// <summary>
    /// XMLノードの値を辞書で取り出します。
    /// </summary>
    internal static class XmlUtil
    {
        /// <summary>
        /// Attribute name to value.
        /// </summary>
        internal static Dictionary<string, string> GetAttributeDictionary(XmlNode node)
        {
            var dic = new Dictionary<string, string>();
            foreach (XmlAttribute attr in node.Attributes)
            {
                dic[attr.Name] = attr.Value;
            }
            return dic;
        }

        /// <summary>
        /// Child element name to its inner text.
        /// </summary>
        internal static Dictionary<string, string> GetChildNodesDictionary(XmlNode node)
        {
            var dic = new Dictionary<string, string>();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    dic[child.Name] = child.InnerText;
                }
            }
            return dic;
        }

        /// <summary>
        /// The value of the key, or defaultValue when the key is missing or its value is empty.
        /// </summary>
        internal static string GetParsedValue(this Dictionary<string, string> dic, string key, string defaultValue)
        {
            string value;
            if (dic.TryGetValue(key, out value) && !string.IsNullOrEmpty(value))
            {
                return value;
            }
            return defaultValue;
        }
    }
}
