/*
 * Loads the patch settings XML and builds the file-replacement tasks that the installer runs.
 * ReadSetting must succeed before GetRevision, because the revision is read from the document it
 * loaded. Each task builder takes its source file from the installer's startup folder and its
 * backup location from GetBackupRootPath, and it creates the backup directory on disk when it
 * builds the task. GetPatchTask puts four replace tasks into one TaskList, which callers use
 * through ITaskExecutable.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace PatchInstaller
{
    internal class SettingParser
    {
        private string xmlFilePath;
        /// <summary>
        /// Empty until ReadSetting loads the file into it.
        /// </summary>
        private XmlDocument xmlDoc;

        #region Public functions

        /// <summary>
        /// Only stores the path; no file access happens until ReadSetting.
        /// </summary>
        public SettingParser(string xml)
        {
            xmlFilePath = xml;
            xmlDoc = new XmlDocument();
        }

        /// <summary>
        /// Returns false when the file is absent or Load throws, for example on malformed XML; the
        /// exception is swallowed, so callers see only the flag.
        /// </summary>
        public bool ReadSetting()
        {
            try
            {
                if (false == File.Exists(xmlFilePath)) { return false; }
                xmlDoc.Load(xmlFilePath);
                return true;
            }
            catch
            {
                // no action
            }
            return false;
        }

        public ReleaseType GetReleaseType()
        {
            return ReleaseType.RELEASE_OFFICIAL;
        }

        public string GetRevision()
        {
            // Expects a DSSPatch/PatchInfo/Revision element chain; if any element is missing, or
            // nothing was loaded, SelectSingleNode returns null and the chained call throws
            // NullReferenceException.
            string strRevision = xmlDoc.SelectSingleNode("DSSPatch").SelectSingleNode("PatchInfo").SelectSingleNode("Revision").InnerText;
            return strRevision;
        }

        public string GetBackupRootPath()
        {
            // Rooted in the machine-wide application data folder, so every user's run shares one
            // backup location.
            string strBackupRootPath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                                            + @"\Minoza\Patch\DSSPlayerPro\5.0.14\Official\" + "5E14759A-8B67-4237-A482-994D2DD488A7";
            return strBackupRootPath;
        }

        #region For DSSPlayerPro patch


        /// <summary>
        /// Tasks are added in this order, so TaskList sees the four libraries in this sequence.
        /// </summary>
        public ITaskExecutable GetPatchTask(DSSPlayerChecker dssChecker)
        {
            TaskList taskList = new TaskList();

            // For DSSPlayer Task
            taskList.AddTask(GetReplaceTask(dssChecker, "AudioProc.dll"));
            taskList.AddTask(GetReplaceTask(dssChecker, "DeviceOperation.dll"));
            taskList.AddTask(GetReplaceTask(dssChecker, "DssAppCore.dll"));
            taskList.AddTask(GetReplaceTask(dssChecker, "GUIControl.dll"));

            return taskList;
        }

        private TaskReplace GetReplaceTask(DSSPlayerChecker dssChecker, string fileName)
        {
            // The directory is created while the task is being built, before any task executes.
            string strBackupDir = Path.Combine(GetBackupRootPath(), @"OriginalFile\DSSPlayerPro");
            if (false == Directory.Exists(strBackupDir))
            {
                Directory.CreateDirectory(strBackupDir);
            }

            TaskReplace task = new TaskReplace();
            // original file path
            task.original = Path.Combine(Application.StartupPath, fileName);
            // target file path
            task.target = Path.Combine(dssChecker.GetR5InstalledPath(), fileName);
            // file backup dir
            task.backup = Path.Combine(strBackupDir, fileName);

            return task;
        }

        private TaskList GetReplaceCOMTask(string fileName)
        {
            // The target folder comes from an HKLM registry value, not from the player checker.
            string strContainerPath = RegistryAccessor.GetRegistryString(RegType.HKEY_LOCAL_MACHINE, @"Software\Minoza\DSSDecoder\Install", "Path");
            string strTargetPath = Path.Combine(strContainerPath, fileName);
            
            string strBackupDir = Path.Combine(GetBackupRootPath(), @"OriginalFile\Filter");
            if (false == Directory.Exists(strBackupDir))
            {
                Directory.CreateDirectory(strBackupDir);
            }

            // Order matters: the old component is unregistered before its file is swapped, and
            // registration runs last so it points at the new file.
            TaskList taskList = new TaskList();
            // 0) Unregister old com
            TaskUnregisterCOM com0 = new TaskUnregisterCOM();
            com0.target = strTargetPath;
            taskList.AddTask(com0);

            TaskReplace task = new TaskReplace();
            // original file path
            task.original = Path.Combine(Application.StartupPath, fileName);
            // target file path
            task.target = strTargetPath;
            // file backup dir
            task.backup = Path.Combine(strBackupDir, fileName);
            // replace File
            taskList.AddTask(task);

            // Register Task
            TaskRegisterCOM com = new TaskRegisterCOM();
            com.target = strTargetPath;
            taskList.AddTask(com);

            return taskList;
        }

        
        #endregion For DSSPlayerPro patch

        #endregion Public functions

        #region Private functions

        #region For DSSPlayerPro patch

        /// <summary>
        /// Same paths as GetReplaceTask, but it wraps them in a TaskOverwrite.
        /// </summary>
        private TaskOverwrite GetOverwriteTask(DSSPlayerChecker dssChecker, string fileName)
        {
            string strBackupDir = Path.Combine(GetBackupRootPath(), @"OriginalFile\DSSPlayerPro");
            if (false == Directory.Exists(strBackupDir))
            {
                Directory.CreateDirectory(strBackupDir);
            }

            TaskOverwrite task = new TaskOverwrite();
            // original file path
            task.original = Path.Combine(Application.StartupPath, fileName);
            // target file path
            task.target = Path.Combine(dssChecker.GetR5InstalledPath(), fileName);
            // file backup dir
            task.backup = Path.Combine(strBackupDir, fileName);
            
            return task;
        }

        /// <summary>
        /// Has no original path; it only pairs the installed file with its backup copy.
        /// </summary>
        private TaskRollback GetRollbackTask(DSSPlayerChecker dssChecker, string fileName)
        {
            string strBackupDir = Path.Combine(GetBackupRootPath(), @"OriginalFile\DSSPlayerPro");
            if (false == Directory.Exists(strBackupDir))
            {
                Directory.CreateDirectory(strBackupDir);
            }

            TaskRollback task = new TaskRollback();
            // target file path
            task.target = Path.Combine(dssChecker.GetR5InstalledPath(), fileName);
            // file backup dir
            task.backup = Path.Combine(strBackupDir, fileName);

            return task;
        }

        #endregion For DSSPlayerPro patch

        #endregion Private functions
    }
}
