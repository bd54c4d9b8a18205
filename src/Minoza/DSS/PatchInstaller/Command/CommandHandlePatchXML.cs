/*
 * Keeps the folder of installed patch definitions in step with install and uninstall. Install
 * needs only a file copy, which TaskCopyFile handles with its own rollback. Uninstall changes
 * nothing in Execute and removes the whole folder at Commit, so a rollback before commit finds it
 * untouched.
 */
using System.IO;
using System.Windows.Forms;

using Minoza.DSS.PatchInstaller.Command.Task;
using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// インストール済みのPatchInfo.xmlを管理します。
    /// Install copies this patch's PatchInfo.xml into [PATCH_INSTALLED_XML_ROOT]; uninstall deletes
    /// that folder, the installed copy and the backups, at Commit.
    /// </summary>
    internal class CommandHandlePatchXML : ICommand
    {
        static readonly string PatchInfoXMLFileName = "PatchInfo.xml";

        private string _root;

        internal static ICommand Build(ExecMode mode)
        {
            // Expanded once, when the command is built rather than when it runs.
            string root = new ExpandPath("[PATCH_INSTALLED_XML_ROOT]").GetExpandPath();

            if (mode == ExecMode.Install)
            {
                return new TaskCopyFile(Path.Combine(Application.StartupPath, PatchInfoXMLFileName), Path.Combine(root, PatchInfoXMLFileName));
            }
            return new CommandHandlePatchXML(root);
        }

        private CommandHandlePatchXML(string root)
        {
            _root = root;
        }

        public bool Execute()
        {
            return true;
        }

        public bool Commit()
        {
            try
            {
                if (Directory.Exists(_root))
                {
                    // Recursive: everything under the folder is removed, not only PatchInfo.xml; a
                    // folder that is already gone counts as success.
                    Directory.Delete(_root, true);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public bool Rollback()
        {
            return true;
        }
    }
}
