namespace Minoza.DSS.PatchInstaller.Options
{
    /// <summary>
    /// コマンドライン引数で指定されたオプションです。
    /// </summary>
    internal class PatchOptions
    {
        /// <summary>/i: インストールのみ行います</summary>
        internal bool SpecifiedInstall { get; set; }
        /// <summary>/u: アンインストールのみ行います</summary>
        internal bool SpecifiedUninstall { get; set; }
        /// <summary>/s: メッセージを表示しません</summary>
        internal bool Silent { get; set; }
        /// <summary>/d: 終了後にDMを起動します</summary>
        internal bool ExecuteDM { get; set; }
        /// <summary>/t: 終了後にTMを起動します</summary>
        internal bool ExecuteTM { get; set; }
        /// <summary>/l: ログを出力します</summary>
        internal bool OutputLog { get; set; }
        /// <summary>/p N: アンインストール後に実行するパッチの番号です</summary>
        internal int PatchNumber { get; set; }

        /// <summary>
        /// All options off.
        /// </summary>
        internal PatchOptions()
        {
        }

        /// <summary>
        /// Switches are case-insensitive; the argument after /p is the patch number, 0 when it is
        /// not a number. Other arguments are ignored.
        /// </summary>
        internal PatchOptions(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i].ToLowerInvariant())
                {
                    case "/i": SpecifiedInstall = true; break;
                    case "/u": SpecifiedUninstall = true; break;
                    case "/s": Silent = true; break;
                    case "/d": ExecuteDM = true; break;
                    case "/t": ExecuteTM = true; break;
                    case "/l": OutputLog = true; break;
                    case "/p":
                        int number;
                        if (i + 1 < args.Length && int.TryParse(args[i + 1], out number))
                        {
                            PatchNumber = number;
                            i++;
                        }
                        break;
                }
            }
        }
    }
}
