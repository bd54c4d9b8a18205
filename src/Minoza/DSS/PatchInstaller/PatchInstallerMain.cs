/*
 * Drives one run of the patch installer. The constructor hands the options to the GUI and the
 * logger, parses PatchInfo.xml from beside the executable and publishes it as the main patch info;
 * a parse failure is logged and rethrown. Execute then moves through a fixed order: admin and
 * target-version checks, conflicting options, install or uninstall chosen by comparing with the
 * PatchInfo.xml kept in the installed-patch folder, user confirmation, refusal while target
 * processes run, stopping the target app, and running the command list with commit or rollback.
 * After a successful run it may start an application named by the command-line options.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Minoza.DSS.PatchInstaller.Command;
using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.DSSApp;
using Minoza.DSS.PatchInstaller.GUI;
using Minoza.DSS.PatchInstaller.Options;
using Minoza.DSS.PatchInstaller.Parser;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller
{
    internal class PatchInstallerMain
    {
        /// <summary>
        /// The same file name is read both beside the executable and in the installed-patch folder;
        /// comparing the two decides between install and uninstall.
        /// </summary>
        static readonly string PatchInfoXMLFileName = "PatchInfo.xml";

        private PatchOptions _options;
        private PatchInfoXMLParser _parser;
        private PatchInfoData _patchInfo;

        internal PatchInstallerMain(PatchOptions opt)
        {
            if (opt == null)
                _options = new PatchOptions();
            else
                _options = opt;
            // Set before parsing, so anything shown or logged during the rest of construction
            // already follows these options.
            PatchGUI.Option = _options;
            LogHelper.Option = _options;

            try
            {
                string patchInfoPath = Path.Combine(System.Windows.Forms.Application.StartupPath, PatchInfoXMLFileName);
                _parser = new PatchInfoXMLParser(patchInfoPath);
                _patchInfo = _parser.GetPatchInfo();
                PatchInfoData.MainPatchInfoData = _patchInfo;
                PatchGUI.DialogTitle = _patchInfo.Title;

            }
            catch (System.Exception ex)
            {
                LogHelper.outErrorLog(ex, "PatchInstallerMain caught an exception!");
                // Rethrown after logging, so no half-built instance reaches Execute.
                throw;
            }
        }

        internal void Execute()
        {
            // CheckPrerequisite also stores AppBuilder.MainTargetApp. The installed copy is
            // compared only after privileges and the target version have passed.
            var err = CheckPrerequisite();
            if (err != Common.PatchError.Success)
            {
                LogHelper.outErrorLog("CheckPrerequisite does not return Success.");
                PatchGUI.ShowErrorMessage(err);
                return;
            }

            if (!CheckCommandLineOption())
            {
                LogHelper.outErrorLog("CheckCommandLineOption returned false.");
                return;
            }

            // Mode detection comes before DecideInstallationMode, which turns Uninstall and
            // Unknown into messages or a confirmation prompt.
            Common.ExecMode mode = GetPatchExecMode();

            if (!DecideInstallationMode(mode))
            {
                LogHelper.outErrorLog("DecideInstallationMode returned false.");
                return;
            }

            // No dialog is shown on this path, because CheckTargetAppRunningCondition shows its
            // own message before returning the error.
            err = CheckTargetAppRunningCondition();
            if (err != Common.PatchError.Success)
            {
                LogHelper.outErrorLog("CheckTargetAppRunningCondition does not return Success.");
                return;
            }

            // The wait comes before the target app is told to exit. AutoStart follows on both the
            // success path and the failure path below.
            WaitOtherProcess();

            var appHandler = new Minoza.DSS.PatchInstaller.DSSApp.DSSAppHandler(_patchInfo.Target.GetTargetApp());
            appHandler.AutoExit();

            // A null list means the command parser caught an exception. In that case nothing runs
            // and no result message appears.
            ICommand command = _parser.GetPatchCommandList(mode);

            if (command != null)
            {
                MessageID msgid = MessageID.MSG_UNDEFINED;
                // Commit runs on success and Rollback on failure. The results of both are ignored,
                // and the shown message depends only on Execute.
                if (command.Execute())
                {
                    LogHelper.outInfoLog("command.Execute succeeded.");
                    command.Commit();
                    appHandler.AutoStart();

                    if (mode == Common.ExecMode.Install)
                        msgid = MessageID.MSG_INSTALLED_SUCCESSFULLY;
                    else
                        msgid = MessageID.MSG_UNINSTALLED_SUCCESSFULLY;

                    PatchGUI.ShowMessage(msgid, MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK);

                    // Runs after the success message; its return value is not used.
                    ExecuteExeByCommandLineOption();

                    return;
                }
                else
                {
                    LogHelper.outInfoLog("command.Execute failed.");
                    command.Rollback();
                    appHandler.AutoStart();

                    if (mode == Common.ExecMode.Install)
                        msgid = MessageID.MSG_FAIL_INSTALL;
                    else
                        msgid = MessageID.MSG_FAIL_UNINSTALL;

                    PatchGUI.ShowMessage(msgid, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK);
                }
            }
        }

        private string GetInstalledPatchInfoXMLPath()
        {
            // The same placeholder that CommandBuilder uses for backups; ExpandPath resolves it to
            // a real folder.
            var ep = new ExpandPath("[PATCH_INSTALLED_XML_ROOT]");
            string infoPath = Path.Combine(ep.GetExpandPath(), PatchInfoXMLFileName);

            return infoPath;
        }

        private PatchInfoData GetInstalledPatchInfo()
        {
            try
            {
                string infoPath = GetInstalledPatchInfoXMLPath();

                // Returns null when no patch is installed yet or when reading fails. A failure is
                // shown to the user but does not stop the run, which then treats this patch as
                // new.
                if (File.Exists(infoPath))
                {
                    var parser = new PatchInfoXMLParser(infoPath);
                    return parser.GetPatchInfo();
                }
            }
            catch (System.Exception ex)
            {
                PatchGUI.DispException(ex);
            }

            return null;
        }

        private Common.ExecMode GetPatchExecMode()
        {
            PatchInfoData installedPatchInfo = GetInstalledPatchInfo();

            // With the same GUID and the same revision, the result is Uninstall. With the same
            // GUID and a lower revision, for example 2 run over an installed 3, it is Unknown,
            // which is refused later. A different GUID, a higher revision or no installed copy
            // gives Install.
            if (installedPatchInfo != null)
            {
                if (_patchInfo.GUID == installedPatchInfo.GUID)
                {
                    if (_patchInfo.Revision == installedPatchInfo.Revision)
                        return Common.ExecMode.Uninstall;
                    else if (_patchInfo.Revision < installedPatchInfo.Revision)
                        return Common.ExecMode.Unknown;
                }
            }

            return Common.ExecMode.Install;
        }

        private Common.PatchError CheckPrerequisite()
        {
            var err = CheckAdministrativePrivileges();

            // Stops at the first failure, so the target checks never run without admin rights.
            if (err != Common.PatchError.Success) return err;

            err = CheckTargetAppConditions();
            if (err != Common.PatchError.Success) return err;

            return err;
        }

        private Common.PatchError CheckAdministrativePrivileges()
        {
            if (!AdminPrivileges.IsAdmin())
            {
                return Common.PatchError.Admin_Privileges_Required;
            }

            return Common.PatchError.Success;
        }

        private Common.PatchError CheckTargetAppConditions()
        {
            var target = _patchInfo.Target;

            if (target != null)
            {
                var appInstalled = AppBuilder.GetAppInfo(target.GetTargetApp());
                // Stored globally even when the version check below then fails.
                AppBuilder.MainTargetApp = appInstalled;

                var err = CheckTargetAppVersionCondition(target, appInstalled);
                if (err != Common.PatchError.Success) return err;

                return err;
            }

            return Common.PatchError.Patch_Internal_Error;
        }

        private Common.PatchError CheckTargetAppVersionCondition(PatchTarget target, DSSApp.IDSSApp installed)
        {
            if (installed.IsInstalled())
            {
                System.Version targetVer = target.GetVersion();
                System.Version installedVer = installed.GetVersion();
                CompareOperation op = target.GetCompareOperation();
                // Arguments are ordered as installed version, then operator, then the version the
                // patch requires.
                if (VersionComparer.Compare(installedVer, op, targetVer))
                {
                    return Common.PatchError.Success;
                }
                else
                {
                    return Common.PatchError.Target_Version_Error;
                }
            }
            else
            {
                return Common.PatchError.Target_Not_Installed;
            }
        }

        private Common.PatchError CheckTargetAppRunningCondition()
        {
            IDSSApp app = AppBuilder.GetAppInfo(_patchInfo.Target.GetTargetApp());
            // The set can include other apps' processes; for Express it also covers DM and TM.
            Common.DSSProcessType target = app.GetConfirmExitTarget();

            var procs = AppBuilder.GetMultiProcessInfo(target);
            foreach (var proc in procs)
            {
                // In silent mode a DM or TM process gets a further CheckExistsProcess(6, 500)
                // check. A false result skips that process with continue, while a true result or
                // an exception falls through to the running-app error.
                if (proc.ExistsProcess())
                {
                    if (_options.Silent)
                    {
                        try
                        {
                            if (proc is AppODMSDM)
                            {
                                var dmapp = proc as AppODMSDM;
                                if (!dmapp.CheckExistsProcess(6, 500))
                                {
                                    LogHelper.outInfoLog("DM.CheckExistsProcess retruned false.");
                                    continue;
                                }
                                LogHelper.outInfoLog("DM.CheckExistsProcess retruned true.");
                            }
                            else if (proc is AppODMSTM)
                            {
                                var tmapp = proc as AppODMSTM;
                                if (!tmapp.CheckExistsProcess(6, 500))
                                {
                                    LogHelper.outInfoLog("TM.CheckExistsProcess retruned false.");
                                    continue;
                                }
                                LogHelper.outInfoLog("TM.CheckExistsProcess retruned true.");
                            }
                        }
                        catch (System.Exception ex)
                        {
                            LogHelper.outErrorLog(ex, "CheckTargetAppRunningCondition caught an exception!");
                        }
                    }

                    // Used in the message; it stays "ODMS" only when proc does not implement
                    // IDSSApp.
                    string appName = "ODMS"; // 何らかの理由でODMSまたはIAppではなかったらこの表記にするが通常はありえないはず
                    IDSSApp app2 = proc as IDSSApp;
                    if (app2 != null)
                    {
                        appName = app2.GetApplicationName();
                    }

                    // The first process still counted as running ends the check with
                    // Target_App_Running.
                    PatchGUI.ShowMessage(MessageID.MSG_TARGET_IS_RUNNING, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, appName);

                    return Common.PatchError.Target_App_Running;
                }
            }
            return Common.PatchError.Success;
        }

        private bool DecideInstallationMode(Common.ExecMode mode)
        {
            bool result = true;

            // Uninstall means this exact revision is already installed. With /i that becomes a
            // refusal; otherwise the user must answer Yes.
            if (mode == Common.ExecMode.Uninstall)
            {
                if (_options.SpecifiedInstall)
                {
                    PatchGUI.ShowMessage(MessageID.MSG_THIS_PATCH_ALREADY_INSTALLED, MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK);
                    result = false;
                }
                else
                {
                    var dr = PatchGUI.ShowMessage(MessageID.MSG_UNINSTALL_CONFIRMATION, MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.Yes);
                    if (dr != DialogResult.Yes)
                    {
                        result = false;
                    }
                }
            }
            else if (mode == Common.ExecMode.Unknown)
            {
                // Unknown means a newer revision of this patch is installed, and that is always
                // refused.
                PatchGUI.ShowMessage(MessageID.MSG_NEWER_PATCH_ALREADY_INSTALLED, MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK);
                result = false;
            }
            else if (mode == Common.ExecMode.Install)
            {
                // Install combined with /u means there is nothing of this patch to remove.
                if (_options.SpecifiedUninstall)
                {
                    PatchGUI.ShowMessage(MessageID.MSG_THIS_PATCH_NOT_INSTALLED, MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK);
                    result = false;
                }
            }

            return result;
        }

        private bool ExecuteExeByCommandLineOption()
        {
            // Execute ignores the return value, so false only records in the log why nothing was
            // started. /d and /t together start neither.
            if (_options.ExecuteDM && _options.ExecuteTM)
            {
                LogHelper.outErrorLog("Detected /d and /t");
                return false;
            }
            // A non-zero PatchNumber is accepted only together with /u. AppODMSPatch must then
            // accept the number for the target version, and it is started after a 2-second pause.
            if (_options.PatchNumber != 0)
            {
                LogHelper.outInfoLog(String.Format("PatchNumber is [{0}].", _options.PatchNumber));

                if (!_options.SpecifiedUninstall)
                {
                    LogHelper.outErrorLog("/u not found.");
                    return false;
                }

                string targetVersion = _patchInfo.Target.GetVersion().ToString();

                AppODMSPatch patch = AppODMSPatch.GetInstance();

                if (!patch.IsValid(targetVersion, _options.PatchNumber))
                {
                    LogHelper.outErrorLog("patch.IsValid returns false.");
                    return false;
                }

                System.Threading.Thread.Sleep(2000);

                if (!patch.Excecute(_options.ExecuteDM, _options.ExecuteTM, _options.OutputLog))
                {
                    LogHelper.outErrorLog("patch.Excecute returns false.");
                    return false;
                }
            }
            else
            {
                // Without a patch number, /d starts DM, or else /t starts TM. A failed start is
                // only logged, and the method still returns true.
                bool result = true;
                if (_options.ExecuteDM)
                {
                    LogHelper.outInfoLog("ExecuteDM mode");
                    AppODMSDM app = AppODMSDM.GetInstance();
                    result = app.ManualStartup();
                }
                else if (_options.ExecuteTM)
                {
                    LogHelper.outInfoLog("ExecuteTM mode");
                    AppODMSTM app = AppODMSTM.GetInstance();
                    result = app.ManualStartup();
                }
                if (!result)
                {
                    LogHelper.outErrorLog("ManualStartup returns false.");
                }
            }

            return true;
        }

        private void WaitOtherProcess()
        {
            // この処理はODMSの操作マニュアルやチュートリアルの起動がODMSの再起動とかち合うことが多かったため、
            // /dまたは/tの少なくともどちらかが指定されていてかつサイレントモードの場合はインストール時に限り3秒待つようにする
            // アンインストール時は削除してから立ち上げるモードが存在しないため待たない
            if (_options.Silent && _options.SpecifiedInstall)
            {
                if (_options.ExecuteDM || _options.ExecuteTM)
                {
                    System.Threading.Thread.Sleep(3000);
                }
            }
        }

        private bool CheckCommandLineOption()
        {
            // /i and /u together are contradictory, so the run stops with only a log entry.
            if (_options.SpecifiedInstall && _options.SpecifiedUninstall)
            {
                LogHelper.outErrorLog("Detected /i and /u");
                return false;
            }

            return true;
        }

    }
}
