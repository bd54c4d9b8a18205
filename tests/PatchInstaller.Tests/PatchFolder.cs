using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Microsoft.Win32;
using Xunit;

// The tests share the registry, the temp folder and CommonApplicationData: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Minoza.DSS.PatchInstaller.Tests
{
    /// <summary>
    /// A patch folder (PatchInstaller.exe beside PatchInfo.xml) and the stand-in product, as a user
    /// has them. Runs are silent unless asked, without a display, so that any box fails the run.
    /// Dispose removes the product, its registry keys, the record of installed patches, the log
    /// and the stand-in processes.
    /// </summary>
    internal sealed class PatchFolder : IDisposable
    {
        internal const string PatchGuid = "5E14759A-8B67-4237-A482-994D2DD488A7";
        internal const string Title = "PatchInstaller test patch";
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "PatchInstallerTest");
        internal static readonly string Dir = Path.Combine(Root, "patch");
        internal static readonly string RecordRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Minoza");
        internal static readonly string Record = Path.Combine(RecordRoot, "Patch", "DM", "6.1.0.0", "Official", PatchGuid);
        internal static readonly string RegSvr32Log = Path.Combine(Root, "regsvr32.log");
        internal static readonly string Stubs = FindStubs();

        internal string LogPath = Path.Combine(Path.GetTempPath(), "PatchInstaller.log");

        internal PatchFolder()
        {
            Dispose();
            Directory.CreateDirectory(Dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PatchInstaller.exe"), Path.Combine(Dir, "PatchInstaller.exe"));
        }

        internal string Log
        {
            get { return File.Exists(LogPath) ? File.ReadAllText(LogPath) : string.Empty; }
        }

        /// <summary>
        /// Installs the stand-in product (install-product.sh) in Root/app and gives its folder.
        /// </summary>
        internal static string Install(string app, string version, params string[] args)
        {
            string dir = Path.Combine(Root, app);
            var p = Process.Start(new ProcessStartInfo("bash", string.Join(" ", Path.Combine(Stubs, "install-product.sh"), app, version, dir, string.Join(" ", args))) { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            return dir;
        }

        /// <summary>
        /// PatchInfo.xml for target version 6.1.0.0 (EQUAL) of app.
        /// </summary>
        internal static void WritePatch(string app, int revision, string guid, params string[] patchNodes)
        {
            File.WriteAllText(Path.Combine(Dir, "PatchInfo.xml"),
                "<DSSPatch><PatchInfo version=\"1.0.0.0\"><Release>Official</Release><GUID>" + guid + "</GUID><Revision>" + revision +
                "</Revision><Title>" + Title + "</Title><Target><App>" + app + "</App><Version>6.1.0.0</Version><VersionCompare>EQUAL</VersionCompare></Target>" +
                "</PatchInfo><PatchList>" + string.Join("", patchNodes) + "</PatchList></DSSPatch>");
        }

        /// <summary>
        /// A patch that adds New.dll to the install folder.
        /// </summary>
        internal static void WriteAddPatch(string app, int revision = 1, string guid = PatchGuid)
        {
            WritePatch(app, revision, guid, "<Patch command=\"Add\" file=\"New.dll\" target=\"[INSTALL_PATH]\"/>");
            AddFile("New.dll");
        }

        /// <summary>
        /// A file of the patch, reading "patched (name)".
        /// </summary>
        internal static void AddFile(string name)
        {
            File.WriteAllText(Path.Combine(Dir, name), "patched " + name);
        }

        internal static string Read(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }

        internal int Run(params string[] args)
        {
            var p = Start(false, args);
            Assert.True(p.WaitForExit(60000));
            return p.ExitCode;
        }

        internal Process Start(bool display, params string[] args)
        {
            return StartProcess(display, "mono", Path.Combine(Dir, "PatchInstaller.exe") + " " + string.Join(" ", args));
        }

        /// <summary>
        /// Starts a program with regsvr32's stand-in on PATH; its log is deleted first.
        /// </summary>
        internal Process StartProcess(bool display, string fileName, string arguments)
        {
            File.Delete(LogPath);
            var psi = new ProcessStartInfo(fileName, arguments) { UseShellExecute = false };
            if (!display) psi.EnvironmentVariables.Remove("DISPLAY");
            psi.EnvironmentVariables["PATH"] = Stubs + ":" + psi.EnvironmentVariables["PATH"];
            psi.EnvironmentVariables["REGSVR32_LOG"] = RegSvr32Log;
            psi.EnvironmentVariables["TMPDIR"] = Path.GetDirectoryName(LogPath);
            return Process.Start(psi);
        }

        public void Dispose()
        {
            foreach (var name in new[] { "ODMSDM", "ODMSTM", "ODMSExp", "PatchInstaller" })
            {
                foreach (var p in Process.GetProcessesByName(name))
                {
                    Stop(p);
                }
            }
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\MINOZA", false);
            foreach (var dir in new[] { Root, RecordRoot })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
            File.Delete(LogPath);
        }

        /// <summary>
        /// Ends a process and waits until it is gone: an orphan stays listed until init reaps it.
        /// </summary>
        internal static void Stop(Process p)
        {
            p.Kill();
            for (int i = 0; i < 100 && Directory.Exists("/proc/" + p.Id); i++)
            {
                Thread.Sleep(100);
            }
        }

        private static string FindStubs()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string stubs = Path.Combine(dir.FullName, "stubs");
                if (File.Exists(Path.Combine(stubs, "install-product.sh"))) return stubs;
            }
            throw new DirectoryNotFoundException("stubs");
        }
    }
}
