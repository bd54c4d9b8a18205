/*
 * Drives the patch installer end to end through the PatchFolder fixture, then checks its log, its
 * record file and the product folder. Most tests install a product and write a patch, run the
 * installer with switches, and look for message keys in the log. Runs within one test build on
 * each other, so their order matters. The last two tests call VersionComparer and GetParsedValue
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Minoza.DSS.PatchInstaller.Utility;
using Xunit;

namespace Minoza.DSS.PatchInstaller.Tests
{
    public class PatchInfoTests
    {
        [Fact]
        public void NotAdministratorIsRefused()
        {
            using (var patch = new PatchFolder())
            {
                string dm = PatchFolder.Install("DM", "6.1.0.0");
                PatchFolder.WriteAddPatch("ODMS_DM", 1);
                patch.LogPath = Path.Combine(PatchFolder.Root, "PatchInstaller.log");
                // Opens the fixture root to all users so the process started below under an
                // unprivileged identity can reach the installer and write its log there.
                Process.Start("chmod", "777 " + PatchFolder.Root).WaitForExit();

                // setpriv switches to user and group 65534 with no supplementary groups before
                // mono starts the installer, so it runs without administrator rights; /s runs
                // silently and /l turns on the log.
                var p = patch.StartProcess(false, "setpriv", "--reuid=65534 --regid=65534 --clear-groups mono " + Path.Combine(PatchFolder.Dir, "PatchInstaller.exe") + " /s /l");
                p.WaitForExit();

                Assert.Contains("MSG_ADMIN_PRIVILEGES_NEEDED", patch.Log);
                Assert.False(File.Exists(Path.Combine(dm, "New.dll")));
            }
        }

        [Fact]
        public void TargetNotInstalledOrOfAnotherVersionIsRefused()
        {
            using (var patch = new PatchFolder())
            {
                PatchFolder.WriteAddPatch("ODMS_DM", 1);
                patch.Run("/s", "/l");
                Assert.Contains("MSG_TARGET_NOT_INSTALLED", patch.Log);

                string dm = PatchFolder.Install("DM", "6.0.0.0");
                patch.Run("/s", "/l");
                Assert.Contains("MSG_TARGET_VERSION_ERROR", patch.Log);
                Assert.False(File.Exists(Path.Combine(dm, "New.dll")));
            }
        }

        [Fact]
        public void ModeFollowsTheInstalledCopy()
        {
            using (var patch = new PatchFolder())
            {
                string newFile = Path.Combine(PatchFolder.Install("DM", "6.1.0.0"), "New.dll");

                // Sequence: revision 2 installs; revision 1 with the same GUID is refused as
                // older; revision 1 under a fresh GUID counts as another patch and installs;
                // revision 3 then installs over it.
                PatchFolder.WriteAddPatch("ODMS_DM", 2);
                patch.Run("/s", "/l");
                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);

                PatchFolder.WriteAddPatch("ODMS_DM", 1);
                patch.Run("/s", "/l");
                Assert.Contains("MSG_NEWER_PATCH_ALREADY_INSTALLED", patch.Log);

                PatchFolder.WriteAddPatch("ODMS_DM", 1, Guid.NewGuid().ToString());
                patch.Run("/s", "/l");
                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);

                PatchFolder.WriteAddPatch("ODMS_DM", 3);
                patch.Run("/s", "/l");
                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);
                Assert.Contains("<Revision>3</Revision>", File.ReadAllText(Path.Combine(PatchFolder.Record, "PatchInfo.xml")));

                // The same GUID and revision: /s takes the default Yes to the uninstall question.
                patch.Run("/s", "/l");
                Assert.Contains("MSG_UNINSTALL_CONFIRMATION", patch.Log);
                Assert.Contains("MSG_UNINSTALLED_SUCCESSFULLY", patch.Log);
                Assert.False(File.Exists(newFile));
                Assert.False(Directory.Exists(PatchFolder.Record));
            }
        }

        [Fact]
        public void NoToTheUninstallQuestionStopsIt()
        {
            using (var patch = new PatchFolder())
            {
                string newFile = Path.Combine(PatchFolder.Install("DM", "6.1.0.0"), "New.dll");
                PatchFolder.WriteAddPatch("ODMS_DM", 1);
                patch.Run("/s");

                // Without /s the uninstall question appears as a window; xdotool waits for a
                // window with the installer title, pauses one second and sends the n key to it.
                var run = patch.Start(true, "/l");
                var xdotool = Process.Start(new ProcessStartInfo("bash", "-c \"w=$(xdotool search --sync --name '" + PatchFolder.Title + "' | head -1) && sleep 1 && xdotool key --window $w n\"") { UseShellExecute = false });
                // The 30-second limits make a dialog that never appears or never closes fail the
                // test instead of hanging it.
                Assert.True(xdotool.WaitForExit(30000));
                Assert.True(run.WaitForExit(30000));

                Assert.Contains("MSG_UNINSTALL_CONFIRMATION", patch.Log);
                Assert.Contains("DecideInstallationMode returned false.", patch.Log);
                // Answering No leaves both the installed file and the record in place.
                Assert.True(File.Exists(newFile));
                Assert.True(File.Exists(Path.Combine(PatchFolder.Record, "PatchInfo.xml")));
            }
        }

        [Fact]
        public void SpecifiedModeMustMatchWhatIsInstalled()
        {
            using (var patch = new PatchFolder())
            {
                PatchFolder.Install("DM", "6.1.0.0");
                PatchFolder.WriteAddPatch("ODMS_DM", 1);

                patch.Run("/s", "/l", "/u");
                Assert.Contains("MSG_THIS_PATCH_NOT_INSTALLED", patch.Log);

                // Without /l nothing is logged, yet this run installs the patch, which is why the
                // next /i run reports it as already installed.
                patch.Run("/s", "/i");
                Assert.Equal(string.Empty, patch.Log);

                patch.Run("/s", "/l", "/i");
                Assert.Contains("MSG_THIS_PATCH_ALREADY_INSTALLED", patch.Log);
            }
        }

        [Theory]
        [InlineData("EQUAL", false, true, false)]
        [InlineData("NOT_EQUAL", true, false, true)]
        [InlineData("GREATER", false, false, true)]
        [InlineData("GREATER_OR_EQUAL", false, true, true)]
        [InlineData("LESS", true, false, false)]
        [InlineData("LESS_OR_EQUAL", true, true, false)]
        [InlineData("ANY", true, true, true)]
        public void VersionComparerComparesTheInstalledVersionWithTheTarget(string operation, bool older, bool same, bool newer)
        {
            var ope = (CompareOperation)Enum.Parse(typeof(CompareOperation), operation);
            var target = new Version(6, 1, 0, 0);
            Assert.Equal(older, VersionComparer.Compare(new Version(6, 0, 9, 9), ope, target));
            Assert.Equal(same, VersionComparer.Compare(new Version(6, 1, 0, 0), ope, target));
            Assert.Equal(newer, VersionComparer.Compare(new Version(6, 1, 0, 1), ope, target));
        }

        [Fact]
        public void GetParsedValueGivesTheDefaultForAMissingOrEmptyValue()
        {
            var dic = new Dictionary<string, string> { { "Revision", "2" }, { "GUID", string.Empty } };

            Assert.Equal("2", dic.GetParsedValue("Revision", "0"));
            // An empty string counts as missing, so GUID and Title both give the default.
            Assert.Equal("0", dic.GetParsedValue("GUID", "0"));
            Assert.Equal("0", dic.GetParsedValue("Title", "0"));
        }
    }
}
