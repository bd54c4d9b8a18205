/*
 * Reads the patch's descriptive data from DSSPatch/PatchInfo. This covers its version attribute,
 * the Release, GUID, Revision, DispInfo and Title child elements, and the target app, version and
 * comparison rule from the nested Target element. Each field has a fallback default, and a missing
 * element leaves the matching defaults in place. Exceptions while reading are swallowed, so the
 * caller may get an object that is only partly filled.
 */
using System;
using System.Xml;

using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Parser
{
    internal class PatchInfoParser
    {
        private XmlDocument xmlDoc;

        internal PatchInfoParser(XmlDocument doc)
        {
            xmlDoc = doc;
        }

        internal PatchInfoData Parse()
        {
            var patchInfo = new PatchInfoData();
            try
            {
                var pinfoNode = xmlDoc.SelectSingleNode("DSSPatch/PatchInfo");
                if (pinfoNode != null)
                {
                    var pinfoDic = XmlUtil.GetAttributeDictionary(pinfoNode);
                    var nodeDic = XmlUtil.GetChildNodesDictionary(pinfoNode);

                    // Values are stored as raw strings. Version is an attribute of PatchInfo,
                    // while the others are child elements, hence the two dictionaries.
                    patchInfo.VersionStr = pinfoDic.GetParsedValue("version", "0.0.0.0");
                    patchInfo.ReleaseStr = nodeDic.GetParsedValue("Release", "Unknown");
                    patchInfo.GUIDStr = nodeDic.GetParsedValue("GUID", string.Empty);
                    patchInfo.RevisionStr = nodeDic.GetParsedValue("Revision", "0");

                    patchInfo.DispInfo = nodeDic.GetParsedValue("DispInfo", string.Empty);
                    patchInfo.Title = nodeDic.GetParsedValue("Title", "Patch for Minoza Audio Application");
                }

                // A PatchTarget is attached even without a Target element, so callers get its
                // defaults rather than null unless an exception happens first.
                var targetInfo = new PatchTarget();
                var targetNode = xmlDoc.SelectSingleNode("DSSPatch/PatchInfo/Target");
                if (targetNode != null)
                {
                    var targetDic = XmlUtil.GetChildNodesDictionary(targetNode);
                    targetInfo.TargetAppStr = targetDic.GetParsedValue("App", "APP_UNKNOWN");
                    targetInfo.VersionStr = targetDic.GetParsedValue("Version", "0.0.0.0");
                    // Without a VersionCompare element the rule is "ANY".
                    targetInfo.CompareOperationStr = targetDic.GetParsedValue("VersionCompare", "ANY");
                }

                patchInfo.Target = targetInfo;
            }
            catch
            { }

            return patchInfo;
        }
    }
}
