using System;

using Minoza.DSS.PatchInstaller.GUI;
using Minoza.DSS.PatchInstaller.Options;

namespace Minoza.DSS.PatchInstaller
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// A PatchInfo.xml that cannot be read fails the construction; the error is shown and
        /// nothing runs.
        /// </summary>
        [STAThread]
        internal static void Main(string[] args)
        {
            try
            {
                new PatchInstallerMain(new PatchOptions(args)).Execute();
            }
            catch (Exception ex)
            {
                PatchGUI.DispException(ex);
            }
        }
    }
}
