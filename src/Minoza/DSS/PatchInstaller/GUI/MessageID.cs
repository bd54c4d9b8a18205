namespace Minoza.DSS.PatchInstaller.GUI
{
    /// <summary>
    /// メッセージのリソースID
    /// </summary>
    internal enum MessageID : uint
    {
        /// <summary>
        /// 未設定
        /// </summary>
        MSG_UNDEFINED = 0,
        /// <summary>
        /// 内部エラー
        /// </summary>
        MSG_INTERNAL_ERROR = 1,
        /// <summary>
        /// 実行確認メッセージ
        /// </summary>
        MSG_UNINSTALL_CONFIRMATION = 100,
        /// <summary>
        /// 新しいバージョンがインストールされています
        /// </summary>
        MSG_NEWER_PATCH_ALREADY_INSTALLED,
        /// <summary>
        /// インストールに成功しました
        /// </summary>
        MSG_INSTALLED_SUCCESSFULLY,
        /// <summary>
        /// インストールに失敗しました
        /// </summary>
        MSG_FAIL_INSTALL,
        /// <summary>
        /// アンインストールに成功しました
        /// </summary>
        MSG_UNINSTALLED_SUCCESSFULLY,
        /// <summary>
        /// アンインストールに失敗しました
        /// </summary>
        MSG_FAIL_UNINSTALL,
        /// <summary>
        /// 管理者権限が必要です
        /// </summary>
        MSG_ADMIN_PRIVILEGES_NEEDED,
        /// <summary>
        /// 該当するDSS製品がインストールされていません
        /// </summary>
        MSG_TARGET_NOT_INSTALLED,
        /// <summary>
        /// 対象DSS製品のバージョンが一致しません
        /// </summary>
        MSG_TARGET_VERSION_ERROR,
        /// <summary>
        /// 関連アプリケーションが起動中のため実行できません
        /// </summary>
        MSG_TARGET_IS_RUNNING,

        /// <summary>
        /// このパッチは既に適用されています
        /// </summary>
        MSG_THIS_PATCH_ALREADY_INSTALLED,

        /// <summary>
        /// このパッチは適用されていません
        /// </summary>
        MSG_THIS_PATCH_NOT_INSTALLED,
    }     
}
