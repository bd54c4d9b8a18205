using System;
using Minoza.DSS.PatchInstaller.Common;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// 各DSSプロセスのインターフェースの定義
    /// </summary>
    internal interface IDSSApp
    {
        /// <summary>
        /// アプリケーションの名称
        /// </summary>
        string GetApplicationName();

        /// <summary>
        /// インストールされているか否か
        /// </summary>
        bool IsInstalled();
        /// <summary>
        /// インストールパスの取得
        /// </summary>
        string GetInstalledPath();

        /// <summary>
        /// バージョン情報の取得
        /// </summary>
        Version GetVersion();

        /// <summary>
        /// バックアップフォルダの名称
        /// </summary>
        string GetBackupFolderName();

        /// <summary>
        /// 定義文字列の展開を行う。
        /// </summary>
        string ExpandPathDefinition(string pathDef);

        /// <summary>
        /// Processes that must be confirmed by the user before they are closed.
        /// </summary>
        DSSProcessType GetConfirmExitTarget();

        /// <summary>
        /// Processes that may be closed without asking.
        /// </summary>
        DSSProcessType GetAutoExitTarget();

    }

    /// <summary>
    /// プロセスを確認して、必要があれば終了させるか、
    /// 又は、再起動を行う処理のインターフェース。
    /// </summary>
    internal interface IProcessHandler
    {
        /// <summary>
        /// Whether any handled process is currently running.
        /// </summary>
        bool ExistsProcess();
        /// <summary>
        /// Returns false if the processes could not be closed.
        /// </summary>
        bool AutoExit();
        bool AutoStartup();
    }
}
