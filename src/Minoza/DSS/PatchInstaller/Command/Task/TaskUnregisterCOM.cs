/*
 * A reversible step that unregisters a COM server by running regsvr32 silently with /u on the
 * target file, and registers it again on rollback. Execute acts only when the optional condition
 * holds and the file exists, and skipping for either reason still counts as success. _done records
 * that the unregister really succeeded. Rollback acts only in that case, through a TaskRegisterCOM
 * built with the same file and condition. Commit has nothing left to do.
 */
using System;
using System.Diagnostics;

using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Command.Conditions;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Command.Task
{
    internal class TaskUnregisterCOM : ICommand
    {
        /// <summary>
        /// Given as a bare file name, so the process start resolves it through the normal
        /// executable search path.
        /// </summary>
        static readonly string regSvr32AppPath = "regsvr32.exe";

        private PatchFileInfo _target;
        private ICondition _condition;
        private bool _done = false;

        internal TaskUnregisterCOM(PatchFileInfo target, ICondition condition = null)
        {
            _target = target;
            _condition = condition;
        }

        public bool Execute()
        {
            // Starts as true because a false condition or a missing file leaves nothing to undo
            // and is reported as success.
            bool result = true;

            if (CheckCondition())
            {
                try
                {
                    if (_target.Exists())
                    {
                        // /u unregisters and /s suppresses regsvr32's message boxes. The path is
                        // quoted so a folder with spaces stays one argument.
                        string param = string.Format("/u /s \"{0}\"", _target.FullPath);

                        result = RunRegSvr32(param);
                        // Set only after a zero exit code, so a failed unregister is never
                        // reversed by Rollback.
                        _done = result;
                    }
                }
                catch (System.Exception)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs regsvr32 with param; true only when it exits with 0.
        /// </summary>
        internal static bool RunRegSvr32(string param)
        {
            Process p = null;
            try
            {
                p = new Process();
                p.StartInfo.FileName = regSvr32AppPath;
                p.StartInfo.Arguments = param;
                p.Start();
                // Blocks with no timeout until regsvr32 ends.
                p.WaitForExit();

                // -1 stands in as a non-zero code for the case where no exit code could be read,
                // so that case counts as failure.
                int ret = -1;
                if (p.HasExited)
                {
                    ret = p.ExitCode;
                }

                return ret == 0;
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                if (p != null)
                {
                    p.Close();
                    p.Dispose();
                }
            }
        }

        private bool CheckCondition()
        {
            if (_condition == null) return true;
            else return _condition.Check();
        }

        public bool Commit()
        {
            return true;
        }

        public bool Rollback()
        {
            // Returns true without work when Execute did not unregister. Otherwise the result is
            // the re-registration's own outcome, which again depends on the condition and on the
            // file still existing.
            bool result = true;

            if (_done)
            {
                try
                {
                    // ロールバック時はCOM登録する
                    var taskRegisterCOM = new TaskRegisterCOM(_target, _condition);
                    return taskRegisterCOM.Execute();
                }
                catch (System.Exception)
                {
                    result = false;
                }
            }

            return result;

        }
    }
}
