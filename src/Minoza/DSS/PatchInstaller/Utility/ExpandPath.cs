using System;
using System.IO;

using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.DSSApp;

namespace Minoza.DSS.PatchInstaller.Utility
{
    /// <summary>
    /// パス定義文字列を展開します。
    /// </summary>
    internal class ExpandPath
    {
        static readonly string PatchInstalledXMLRoot = "[PATCH_INSTALLED_XML_ROOT]";

        private string _definition;

        internal ExpandPath(string definition)
        {
            _definition = definition;
        }

        /// <summary>
        /// [PATCH_INSTALLED_XML_ROOT] is the running patch's folder under CommonApplicationData:
        /// Minoza/Patch/(main target's backup folder)/(target version)/(release)/(GUID). It holds no
        /// revision, so every revision of a patch finds the installed copy. The other definitions
        /// are expanded by the main target application.
        /// </summary>
        internal string GetExpandPath()
        {
            string path = _definition;

            if (path.Contains(PatchInstalledXMLRoot))
            {
                PatchInfoData info = PatchInfoData.MainPatchInfoData;
                string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Minoza", "Patch", AppBuilder.MainTargetApp.GetBackupFolderName(),
                    info.Target.GetVersion().ToString(), info.Release.ToString(), info.GUID.ToString().ToUpper());
                path = path.Replace(PatchInstalledXMLRoot, root);
            }

            return AppBuilder.MainTargetApp.ExpandPathDefinition(path);
        }
    }
}
