/*
 * Runs the installer on setups it must reject and checks that the log explains why while
 * AudioProc.dll keeps its original content.
 */
using System.IO;

using Xunit;

namespace Minoza.DSS.PatchInstaller.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Patch entry replacing AudioProc.dll in the install path, so a run that went ahead would
        /// visibly change the file.
        /// </summary>
        const string ReplaceAudio = "<Patch command=\"Replace\" file=\"AudioProc.dll\" target=\"[INSTALL_PATH]\"/>";

        [Fact]
        public void WithoutPatchInfoConstructionFailsAndIsShown()
        {
            using (var patch = new PatchFolder())
            {
                string dm = PatchFolder.Install("DM", "6.1.0.0", "AudioProc.dll");

                // The exit code stays 0 despite the failure; only the log shows the error.
                Assert.Equal(0, patch.Run("/s", "/l"));

                Assert.Contains("[ERROR] PatchInstallerMain caught an exception! System.IO.FileNotFoundException", patch.Log);
                Assert.Contains("[INFO] Exception: ", patch.Log);
                Assert.Equal("original AudioProc.dll", PatchFolder.Read(Path.Combine(dm, "AudioProc.dll")));
            }
        }

        [Fact]
        public void InstallAndUninstallTogetherStopBeforeAnyChange()
        {
            using (var patch = new PatchFolder())
            {
                string dm = PatchFolder.Install("DM", "6.1.0.0", "AudioProc.dll");
                PatchFolder.WritePatch("ODMS_DM", 1, PatchFolder.PatchGuid, ReplaceAudio);
                PatchFolder.AddFile("AudioProc.dll");

                // Upper-case switches are read like lower-case ones; giving both /I and /U leaves
                // the file unreplaced and creates no record folder.
                Assert.Equal(0, patch.Run("/s", "/l", "/I", "/U"));

                Assert.Contains("Detected /i and /u", patch.Log);
                Assert.Equal("original AudioProc.dll", PatchFolder.Read(Path.Combine(dm, "AudioProc.dll")));
                Assert.False(Directory.Exists(PatchFolder.Record));
            }
        }
    }
}
