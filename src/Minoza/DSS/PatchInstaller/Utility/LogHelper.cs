using System;
using System.IO;

using Minoza.DSS.PatchInstaller.Options;

namespace Minoza.DSS.PatchInstaller.Utility
{
    /// <summary>
    /// ログを出力します。
    /// With /l every call appends a time-stamped line to PatchInstaller.log in the temp folder;
    /// without it nothing is written.
    /// </summary>
    internal static class LogHelper
    {
        static readonly string LogFileName = "PatchInstaller.log";

        internal static PatchOptions Option { get; set; }

        internal static void outInfoLog(string msg)
        {
            Write("INFO", msg);
        }

        internal static void outErrorLog(string msg)
        {
            Write("ERROR", msg);
        }

        internal static void outErrorLog(Exception ex, string msg)
        {
            Write("ERROR", msg + " " + ex);
        }

        private static void Write(string level, string msg)
        {
            if (Option == null || !Option.OutputLog) return;

            try
            {
                string line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, msg, Environment.NewLine);
                File.AppendAllText(Path.Combine(Path.GetTempPath(), LogFileName), line);
            }
            catch
            {
                // A log that cannot be written does not stop the patch.
            }
        }
    }
}
