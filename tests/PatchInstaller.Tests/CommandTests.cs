using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Microsoft.Win32;
using Minoza.DSS.PatchInstaller.Command;
using Minoza.DSS.PatchInstaller.Command.Conditions;
using Minoza.DSS.PatchInstaller.Command.Task;
using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.DSSApp;
using Minoza.DSS.PatchInstaller.Utility;
using Xunit;

namespace Minoza.DSS.PatchInstaller.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// The CreateRegistry commands write AudioFix under this key. PatchFolder.Dispose deletes
        /// the tree holding it, so each test starts without the value.
        /// </summary>
        const string SettingsKey = @"SOFTWARE\MINOZA\ODMSR6\Dictation Module\Settings";

        /// <summary>
        /// Builds one Patch element with target [INSTALL_PATH]; more is appended as raw attributes.
        /// Example: Node("Add", "New.dll") gives &lt;Patch command="Add" file="New.dll"
        /// target="[INSTALL_PATH]" /&gt;.
        /// </summary>
        private static string Node(string command, string file, string more = "")
        {
            return "<Patch command=\"" + command + "\" file=\"" + file + "\" target=\"[INSTALL_PATH]\" " + more + "/>";
        }

        /// <summary>
        /// Gives null when either the key or the value is missing, which is how the tests see a
        /// removed setting.
        /// </summary>
        private static object SettingsValue()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(SettingsKey))
            {
                return key == null ? null : key.GetValue("AudioFix");
            }
        }

        /// <summary>
        /// On install, Replace overwrites and backs up, and Add adds. AddIfFileExists adds only
        /// when its exists path is present: Opt.dll is added, Skip.dll is not. ReplaceCOM swaps the
        /// file and re-registers it, and CreateRegistry sets AudioFix to 7. The uninstall run
        /// undoes every step and removes the record folder.
        /// </summary>
        [Fact]
        public void InstallThenUninstallPutsEverythingBack()
        {
            using (var patch = new PatchFolder())
            {
                // The extra arguments name files created in the product folder, each reading
                // "original name".
                string dm = PatchFolder.Install("DM", "6.1.0.0", "AudioProc.dll", "GUIControl.dll", "Filter.ax");
                PatchFolder.WritePatch("ODMS_DM", 1, PatchFolder.PatchGuid,
                    Node("Replace", "AudioProc.dll"), Node("Replace", "GUIControl.dll"), Node("Add", "New.dll"),
                    Node("AddIfFileExists", "Opt.dll", "exists=\"[INSTALL_PATH]/AudioProc.dll\""),
                    Node("AddIfFileExists", "Skip.dll", "exists=\"[INSTALL_PATH]/Missing.dll\""),
                    Node("ReplaceCOM", "Filter.ax"),
                    "<Patch command=\"CreateRegistry\" root=\"HKEY_LOCAL_MACHINE\" key=\"" + SettingsKey + "\" name=\"AudioFix\" kind=\"DWORD\" value=\"7\"/>");
                var files = new[] { "AudioProc.dll", "GUIControl.dll", "New.dll", "Opt.dll", "Skip.dll", "Filter.ax" };
                // Skip.dll is in the patch folder as well, so its absence after install comes from
                // the failed condition, not from a missing source.
                Array.ForEach(files, PatchFolder.AddFile);

                patch.Run("/s", "/l");

                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);
                foreach (var file in new[] { "AudioProc.dll", "GUIControl.dll", "New.dll", "Opt.dll", "Filter.ax" })
                {
                    Assert.Equal("patched " + file, PatchFolder.Read(Path.Combine(dm, file)));
                }
                Assert.False(File.Exists(Path.Combine(dm, "Skip.dll")));
                foreach (var file in new[] { "AudioProc.dll", "GUIControl.dll", "Filter.ax" })
                {
                    // Replaced files are backed up under the record's OriginalFile folder with
                    // their original content.
                    Assert.Equal("original " + file, PatchFolder.Read(Path.Combine(PatchFolder.Record, "OriginalFile", file)));
                }
                // The record holds an exact copy of the installed PatchInfo.xml.
                Assert.Equal(File.ReadAllText(Path.Combine(PatchFolder.Dir, "PatchInfo.xml")), File.ReadAllText(Path.Combine(PatchFolder.Record, "PatchInfo.xml")));
                Assert.Equal(7, SettingsValue());

                patch.Run("/s", "/l");

                Assert.Contains("MSG_UNINSTALLED_SUCCESSFULLY", patch.Log);
                foreach (var file in new[] { "AudioProc.dll", "GUIControl.dll", "Filter.ax" })
                {
                    Assert.Equal("original " + file, PatchFolder.Read(Path.Combine(dm, file)));
                }
                Assert.False(File.Exists(Path.Combine(dm, "New.dll")));
                Assert.False(File.Exists(Path.Combine(dm, "Opt.dll")));
                Assert.False(Directory.Exists(PatchFolder.Record));
                Assert.Null(SettingsValue());
                string filter = Path.Combine(dm, "Filter.ax");
                // The regsvr32 log shows ReplaceCOM unregistering the old file and registering the
                // new one at install. The uninstall repeats that pair for the restored file. Each
                // line loses its "regsvr32: " prefix before comparing.
                Assert.Equal(new[] { "unregistered " + filter, "registered " + filter, "unregistered " + filter, "registered " + filter },
                    Array.ConvertAll(File.ReadAllLines(PatchFolder.RegSvr32Log), line => line.Substring("regsvr32: ".Length)));
            }
        }

        /// <summary>
        /// Revision 1 replaces both files. Revision 2 replaces AudioProc.dll again and uses Restore
        /// to bring GUIControl.dll back from the backup that revision 1 made.
        /// </summary>
        [Fact]
        public void RestoreInAHigherRevisionPutsBackWhatAnEarlierOneReplaced()
        {
            using (var patch = new PatchFolder())
            {
                string dm = PatchFolder.Install("DM", "6.1.0.0", "AudioProc.dll", "GUIControl.dll");
                PatchFolder.AddFile("AudioProc.dll");
                PatchFolder.AddFile("GUIControl.dll");
                PatchFolder.WritePatch("ODMS_DM", 1, PatchFolder.PatchGuid, Node("Replace", "AudioProc.dll"), Node("Replace", "GUIControl.dll"));
                patch.Run("/s");

                // Same GUID, higher revision: this run installs over revision 1 instead of
                // uninstalling it.
                PatchFolder.WritePatch("ODMS_DM", 2, PatchFolder.PatchGuid, Node("Replace", "AudioProc.dll"), Node("Restore", "GUIControl.dll"));
                patch.Run("/s", "/l");

                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);
                Assert.Equal("patched AudioProc.dll", PatchFolder.Read(Path.Combine(dm, "AudioProc.dll")));
                Assert.Equal("original GUIControl.dll", PatchFolder.Read(Path.Combine(dm, "GUIControl.dll")));

                // The backup is still the original, not the file of revision 1.
                patch.Run("/s", "/l");
                Assert.Contains("MSG_UNINSTALLED_SUCCESSFULLY", patch.Log);
                Assert.Equal("original AudioProc.dll", PatchFolder.Read(Path.Combine(dm, "AudioProc.dll")));
            }
        }

        /// <summary>
        /// Gone.dll is not in the patch folder, so the last Replace fails after Replace, Add and
        /// CreateRegistry have succeeded. All three are undone, and neither PatchInfo.xml nor a
        /// backup is left in the record.
        /// </summary>
        [Fact]
        public void FailingCommandRollsBackEverything()
        {
            using (var patch = new PatchFolder())
            {
                string dm = PatchFolder.Install("DM", "6.1.0.0", "AudioProc.dll", "Gone.dll");
                PatchFolder.AddFile("AudioProc.dll");
                PatchFolder.AddFile("New.dll");
                PatchFolder.WritePatch("ODMS_DM", 1, PatchFolder.PatchGuid, Node("Replace", "AudioProc.dll"), Node("Add", "New.dll"),
                    "<Patch command=\"CreateRegistry\" root=\"HKEY_LOCAL_MACHINE\" key=\"" + SettingsKey + "\" name=\"AudioFix\" kind=\"STRING\" value=\"on\"/>",
                    Node("Replace", "Gone.dll"));

                patch.Run("/s", "/l");

                Assert.Contains("MSG_FAIL_INSTALL", patch.Log);
                Assert.Equal("original AudioProc.dll", PatchFolder.Read(Path.Combine(dm, "AudioProc.dll")));
                Assert.Equal("original Gone.dll", PatchFolder.Read(Path.Combine(dm, "Gone.dll")));
                Assert.False(File.Exists(Path.Combine(dm, "New.dll")));
                Assert.Null(SettingsValue());
                Assert.False(File.Exists(Path.Combine(PatchFolder.Record, "PatchInfo.xml")));
                Assert.False(File.Exists(Path.Combine(PatchFolder.Record, "OriginalFile", "AudioProc.dll")));
            }
        }

        /// <summary>
        /// X.dll is not in the patch folder, so the run can only succeed if both "Bogus" and
        /// lowercase "add" are dropped rather than run. That shows command names are matched with
        /// case.
        /// </summary>
        [Fact]
        public void UnknownCommandIsDroppedAndTheRestRuns()
        {
            using (var patch = new PatchFolder())
            {
                string dm = PatchFolder.Install("DM", "6.1.0.0");
                PatchFolder.AddFile("New.dll");
                PatchFolder.WritePatch("ODMS_DM", 1, PatchFolder.PatchGuid, Node("Bogus", "X.dll"), Node("add", "X.dll"), Node("Add", "New.dll"));

                patch.Run("/s", "/l");

                Assert.Contains("MSG_INSTALLED_SUCCESSFULLY", patch.Log);
                Assert.Equal("patched New.dll", PatchFolder.Read(Path.Combine(dm, "New.dll")));
            }
        }

        /// <summary>
        /// Records every call in the shared list. Execute returns the given result, while Commit
        /// and Rollback always return true.
        /// </summary>
        private class Step : ICommand
        {
            private List<string> _calls;
            private string _name;
            private bool _result;

            internal Step(List<string> calls, string name, bool result)
            {
                _calls = calls;
                _name = name;
                _result = result;
            }

            public bool Execute() { _calls.Add("Execute " + _name); return _result; }
            public bool Commit() { _calls.Add("Commit " + _name); return true; }
            public bool Rollback() { _calls.Add("Rollback " + _name); return true; }
        }

        /// <summary>
        /// Execute stops at b's failure, so c never executes. Rollback still calls every command, c
        /// included, last one first.
        /// </summary>
        [Fact]
        public void ExecutableListStopsAtTheFirstFailureAndRollsBackLastFirst()
        {
            var calls = new List<string>();
            var list = new ExecutableList();
            list.Add(new Step(calls, "a", true));
            list.Add(new Step(calls, "b", false));
            list.Add(new Step(calls, "c", true));

            Assert.False(list.Execute());
            Assert.True(list.Rollback());

            Assert.Equal(new[] { "Execute a", "Execute b", "Rollback c", "Rollback b", "Rollback a" }, calls);
        }

        /// <summary>
        /// Without regsvr32 on PATH, each task's Execute fails and its Rollback returns true
        /// without a call. With the Stubs regsvr32, which logs one line per call to REGSVR32_LOG,
        /// some tasks run nothing: those whose condition is false, and a register of a missing
        /// file. The plain unregister and register tasks each run and roll back with the opposite
        /// call.
        /// </summary>
        [Fact]
        public void ComTasksRollBackOnlyWhatTheyDid()
        {
            using (new PatchFolder())
            {
                AppBuilder.MainTargetApp = AppODMSDM.GetInstance();
                string filter = Path.Combine(PatchFolder.Root, "Filter.ax");
                File.WriteAllText(filter, string.Empty);
                var file = new PatchFileInfo(filter);
                // 1.0 EQUAL 2.0 is false, so tasks given this condition skip their work yet report
                // success.
                var never = new ConditionVersionCompare(new Version(1, 0), CompareOperation.EQUAL, new Version(2, 0));
                string path = Environment.GetEnvironmentVariable("PATH");
                try
                {
                    // regsvr32 is not on PATH yet: each fails and so has nothing to roll back.
                    foreach (var task in new ICommand[] { new TaskUnregisterCOM(file), new TaskRegisterCOM(file) })
                    {
                        Assert.False(task.Execute());
                        Assert.True(task.Rollback());
                    }

                    // Stubs goes first so its regsvr32 is found. Both variables are reset in
                    // finally so later tests in this process see the earlier environment.
                    Environment.SetEnvironmentVariable("PATH", PatchFolder.Stubs + ":" + path);
                    Environment.SetEnvironmentVariable("REGSVR32_LOG", PatchFolder.RegSvr32Log);
                    foreach (var task in new ICommand[] { new TaskUnregisterCOM(file, never), new TaskRegisterCOM(file, never),
                        new TaskRegisterCOM(new PatchFileInfo(filter + ".missing")), new TaskUnregisterCOM(file), new TaskRegisterCOM(file) })
                    {
                        Assert.True(task.Execute());
                        Assert.True(task.Rollback());
                    }
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                    Environment.SetEnvironmentVariable("REGSVR32_LOG", null);
                }

                // Removing the prefix and the file path leaves the action. The order follows
                // unregister Execute and Rollback, then register Execute and Rollback.
                Assert.Equal(new[] { "unregistered", "registered", "registered", "unregistered" },
                    Array.ConvertAll(File.ReadAllLines(PatchFolder.RegSvr32Log), line => line.Replace("regsvr32: ", string.Empty).Replace(" " + filter, string.Empty)));
            }
        }

        /// <summary>
        /// The value attribute is converted per kind. DWORD 4294967295 is stored as int -1, the
        /// same 32 bits. STRING keeps the ';'. MULTISTRING splits on ';'. BINARY reads hex pairs in
        /// either case. An unknown kind gives no command.
        /// </summary>
        [Theory]
        [InlineData("DWORD", "4294967295", "-1")]
        [InlineData("STRING", "a;b", "a;b")]
        [InlineData("MULTISTRING", "a;b", "a|b")]
        [InlineData("BINARY", "0A 1b", "0A-1B")]
        [InlineData("UNKNOWN", "1", null)]
        public void CreateRegistrySetsEachKindAndRollbackRemovesIt(string kind, string value, string expected)
        {
            using (new PatchFolder())
            {
                var doc = new XmlDocument();
                doc.LoadXml("<Patch command=\"CreateRegistry\" root=\"HKEY_LOCAL_MACHINE\" key=\"" + SettingsKey + "\" name=\"AudioFix\" kind=\"" + kind + "\" value=\"" + value + "\"/>");

                // Build returns null for a kind it does not handle.
                ICommand command = CommandCreateRegistry.Build(ExecMode.Install, doc.DocumentElement);
                if (expected == null)
                {
                    Assert.Null(command);
                    return;
                }

                Assert.True(command.Execute());
                object set = RegistryAccessor<object>.GetRegistryValue(RegType.HKEY_LOCAL_MACHINE, SettingsKey, "AudioFix", null);
                // Formats byte[] as dashed hex, string[] joined by '|' and anything else by
                // ToString, to match the expected column.
                Assert.Equal(expected, set is byte[] ? BitConverter.ToString((byte[])set) : set is string[] ? string.Join("|", (string[])set) : set.ToString());

                Assert.True(command.Rollback());
                Assert.Null(SettingsValue());
            }
        }
    }
}
