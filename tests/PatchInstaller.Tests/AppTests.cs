/*
 * End-to-end tests that run the installer as a separate process against a product set up by
 * PatchFolder, then judge the outcome from its log, the product folder and the processes left
 * running. Each run passes /s so no message box appears, and mostly /l so the log can be read.
 * PatchFolder deletes the log before every start, so patch.Log only ever holds the latest run. Two
 * tests call the app classes directly instead of running the installer. Processes started here are
 * ended by PatchFolder.Dispose if a test leaves them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.DSSApp;
using Xunit;

namespace Minoza.DSS.PatchInstaller.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Each part is searched for from the index where the previous part was found, so the parts
        /// must occur in the given order. Because at is not moved past a match, two equal parts can
        /// match the same spot. Example: with log "AB" and parts "A", "B", A is found at 0 and B is
        /// then searched for from 0 and found at 1.
        /// </summary>
        private static void AssertInOrder(string log, params string[] parts)
        {
            int at = 0;
            foreach (var part in parts)
            {
                at = log.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(at >= 0, part + " in order in " + log);
            }
        }

        [Theory]
        [InlineData("ODMS_DM", "DM")]
        [InlineData("ODMS_TM", "TM")]
        [InlineData("EXP", "EXP")]
        [InlineData("LM", "LM")]
        [InlineData("RS", "RS")]
        public void TargetIsFoundFromItsRegistryPathAndVersion(string app, string product)
        {
            using (var patch = new PatchFolder())
            {
                PatchFolder.WriteAddPatch(app);
                string dir = PatchFolder.Install(product, "6.1.0.0");

                patch.Run("/s", "/l");

                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);
                Assert.True(File.Exists(Path.Combine(dir, "New.dll")));
            }
        }

        [Fact]
        public void ExpressCountsAsInstalledOnlyAlone()
        {
            using (var patch = new PatchFolder())
            {
                PatchFolder.WriteAddPatch("EXP");
                PatchFolder.Install("EXP", "6.1.0.0");
                PatchFolder.Install("DM", "6.1.0.0");

                patch.Run("/s", "/l");

                Assert.Contains("MSG_TARGET_NOT_INSTALLED", patch.Log);
            }
        }

        /// <summary>
        /// The first run meets a running DM process and stops: the process check is logged as true,
        /// MSG_TARGET_IS_RUNNING is given and New.dll is not added. In the second run the process
        /// is ended while the installer is still checking, the check turns false and the patch
        /// installs.
        /// </summary>
        [Fact]
        public void RunningTargetStopsTheRunUnlessItEndsWhileLookedAtAgain()
        {
            using (var patch = new PatchFolder())
            {
                string dm = PatchFolder.Install("DM", "6.1.0.0");
                PatchFolder.WriteAddPatch("ODMS_DM");
                Process.Start(Path.Combine(dm, "ODMSDM.exe"));

                patch.Run("/s", "/l");
                Assert.Contains("DM.CheckExistsProcess retruned true.", patch.Log);
                Assert.Contains("MSG_TARGET_IS_RUNNING: The patch cannot be applied while ODMS Dictation Module is running.", patch.Log);
                Assert.False(File.Exists(Path.Combine(dm, "New.dll")));

                // Start returns without waiting. The 1.5 s sleep lets this run reach its process
                // check before the DM process ends.
                var run = patch.Start(false, "/s", "/l");
                Thread.Sleep(1500);
                // Single throws unless exactly one DM process is running.
                PatchFolder.Stop(Process.GetProcessesByName("ODMSDM").Single());
                run.WaitForExit();
                Assert.Contains("DM.CheckExistsProcess retruned false.", patch.Log);
                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);
            }
        }

        /// <summary>
        /// Express is running while a DM patch runs. The log must show it closed before the
        /// commands and started again after them, with the result message last. This holds on
        /// success and again on failure.
        /// </summary>
        [Fact]
        public void AutoExitProcessesAreClosedAndStartedAgainOnSuccessAndFailure()
        {
            using (var patch = new PatchFolder())
            {
                PatchFolder.Install("DM", "6.1.0.0");
                Process.Start(Path.Combine(PatchFolder.Install("EXP", "6.1.0.0"), "ODMSExp.exe"));

                PatchFolder.WriteAddPatch("ODMS_DM");
                patch.Run("/s", "/l");
                AssertInOrder(patch.Log, "AutoExit AppExpress", "command.Execute succeeded.", "AutoStartup AppExpress", "MSG_INSTALLED_SUCCESSFULLY");

                // Missing.dll is not in the patch folder, so the Add command fails and the failure
                // path is taken.
                PatchFolder.WritePatch("ODMS_DM", 1, Guid.NewGuid().ToString(), "<Patch command=\"Add\" file=\"Missing.dll\" target=\"[INSTALL_PATH]\"/>");
                patch.Run("/s", "/l");
                AssertInOrder(patch.Log, "AutoExit AppExpress", "command.Execute failed.", "AutoStartup AppExpress", "MSG_FAIL_INSTALL");
            }
        }

        /// <summary>
        /// After a successful run, /d starts DM and /t starts TM. With both switches the run still
        /// succeeds but neither program is started.
        /// </summary>
        [Fact]
        public void LaunchOptionsStartDMOrTMButNotBoth()
        {
            using (var patch = new PatchFolder())
            {
                PatchFolder.Install("DM", "6.1.0.0");
                PatchFolder.Install("TM", "6.1.0.0");
                PatchFolder.WriteAddPatch("ODMS_DM");

                patch.Run("/s", "/d");
                // Assert.Single returns the one process, and Stop ends it so the next run starts
                // with none running.
                PatchFolder.Stop(Assert.Single(Process.GetProcessesByName("ODMSDM")));
                Assert.Empty(Process.GetProcessesByName("ODMSTM"));

                patch.Run("/s", "/t");
                PatchFolder.Stop(Assert.Single(Process.GetProcessesByName("ODMSTM")));
                Assert.Empty(Process.GetProcessesByName("ODMSDM"));

                patch.Run("/s", "/l", "/d", "/t");
                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);
                Assert.Empty(Process.GetProcessesByName("ODMSDM"));
                Assert.Empty(Process.GetProcessesByName("ODMSTM"));
            }
        }

        [Fact]
        public void NextPatchStartsOnlyAfterAnUninstallWithU()
        {
            using (var patch = new PatchFolder())
            {
                PatchFolder.Install("DM", "6.1.0.0");
                PatchFolder.Install("PATCH", "6.1.0.0", "3");
                PatchFolder.WriteAddPatch("ODMS_DM");

                patch.Run("/s", "/l", "/p", "3");
                Assert.Contains("/u not found.", patch.Log);
                patch.Run("/s", "/l", "/u", "/p", "4");
                Assert.Contains("patch.IsValid returns false.", patch.Log);
                Assert.Empty(Process.GetProcessesByName("PatchInstaller"));

                // This run has neither /u nor /p, and it installs the patch that the next run
                // removes.
                patch.Run("/s");
                var watch = Stopwatch.StartNew();
                patch.Run("/s", "/l", "/u", "/p", "3", "/t");
                Assert.True(watch.ElapsedMilliseconds >= 2000);
                Assert.Contains("MSG_UNINSTALLED_SUCCESSFULLY", patch.Log);
                var next = Assert.Single(Process.GetProcessesByName("PatchInstaller"));
                // /proc/<pid>/cmdline ends each argument with a NUL byte, so replacing NULs with
                // spaces leaves a trailing space. Only /t and /l are passed on to the next
                // installer; /s is not.
                string commandLine = File.ReadAllText("/proc/" + next.Id + "/cmdline").Replace('\0', ' ');
                Assert.Equal(Path.Combine(PatchFolder.Root, "PATCH", "6.1.0.0", "3", "PatchInstaller.exe") + " /t /l ", commandLine);
            }
        }

        /// <summary>
        /// For each app type, the confirm-exit and auto-exit targets expand to these handler
        /// classes in order. LM has neither, and RS only auto-closes ProcRepositoryService.
        /// </summary>
        [Theory]
        [InlineData("ODMS_DM", "AppODMSDM", "AppODMSDM AppExpress")]
        [InlineData("ODMS_TM", "AppODMSTM", "AppODMSTM AppExpress")]
        [InlineData("EXP", "AppODMSDM AppODMSTM AppExpress", "AppODMSDM AppODMSTM AppExpress")]
        [InlineData("LM", "", "")]
        [InlineData("RS", "", "ProcRepositoryService")]
        public void ConfirmAndAutoExitTargetsGiveTheirHandlers(string type, string confirm, string auto)
        {
            IDSSApp app = AppBuilder.GetAppInfo((DSSAppType)Enum.Parse(typeof(DSSAppType), type));
            // Joins the class names of the handlers for a target with spaces. A target with no
            // handlers gives "".
            Func<DSSProcessType, string> names = target => string.Join(" ", AppBuilder.GetMultiProcessInfo(target).Select(p => p.GetType().Name));

            Assert.Equal(confirm, names(app.GetConfirmExitTarget()));
            Assert.Equal(auto, names(app.GetAutoExitTarget()));
        }

        /// <summary>
        /// With no DM process the check is false. While one runs it is true. If the process is
        /// killed 300 ms into a check of 40 tries 100 ms apart, the check turns false within
        /// 200–3000 ms instead of running all 40 tries.
        /// </summary>
        [Fact]
        public void CheckExistsProcessIsFalseAsSoonAsTheProcessIsGone()
        {
            using (new PatchFolder())
            {
                var dm = AppODMSDM.GetInstance();
                Assert.False(dm.CheckExistsProcess(6, 500));

                var standin = Process.Start(Path.Combine(PatchFolder.Install("DM", "6.1.0.0"), "ODMSDM.exe"));
                Assert.True(dm.CheckExistsProcess(3, 100));

                var watch = Stopwatch.StartNew();
                // The timer kills the process 300 ms later on a pool thread. The 200 ms lower
                // bound shows the check did not return before the kill.
                new Timer(_ => standin.Kill(), null, 300, Timeout.Infinite);
                Assert.False(dm.CheckExistsProcess(40, 100));
                Assert.InRange(watch.ElapsedMilliseconds, 200, 3000);
            }
        }
    }
}
