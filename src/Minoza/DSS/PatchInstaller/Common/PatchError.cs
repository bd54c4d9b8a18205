namespace Minoza.DSS.PatchInstaller.Common
{
    /// <summary>
    /// 異常終了事由一覧
    /// </summary>
    internal enum PatchError
    {
        /// <summary>
        /// 正常終了
        /// </summary>
        Success = 0,
        /// <summary>
        /// 内部エラー
        /// </summary>
        Patch_Internal_Error = 1,

        /// <summary>
        /// 対象のOLY製品がインストールされていなかった
        /// </summary>
        Target_Not_Installed = 100,
        /// <summary>
        /// 対象のバージョンが違っていた
        /// </summary>
        Target_Version_Error,
        /// <summary>
        /// よりバージョンの古いものがインストール済みであった
        /// </summary>
        Target_Version_Older,
        /// <summary>
        /// よりバージョンの新しいものがインストール済みであった
        /// </summary>
        Target_Version_Newer,
        /// <summary>
        /// 関連するプロセスが起動していた
        /// </summary>
        Target_App_Running,

        /// <summary>
        /// 既に同じものがインストールされていた
        /// </summary>
        Newer_Patch_Installed,

        /// <summary>
        /// Adminの権限で動いていないのに実行された。
        /// </summary>
        Admin_Privileges_Required,
    }
}
