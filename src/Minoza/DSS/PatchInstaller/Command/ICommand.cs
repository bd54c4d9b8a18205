using System.Security.Cryptography;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// The numeric values are fixed explicitly, which suggests they may be stored or parsed, so
    /// existing numbers should not be renumbered.
    /// </summary>
    internal enum PatchCommand
    {
        /// <summary>
        /// 未定義
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 置き換えます
        /// </summary>
        Replace = 1,
        /// <summary>
        /// 追加します
        /// </summary>
        Add = 2,
        /// <summary>
        /// 指定されたファイルが存在していれば
        /// 追加します。
        /// </summary>
        AddIfFileExists = 3,
        /// <summary>
        /// 削除します。
        /// </summary>
        Remove = 4,
        /// <summary>
        /// 書き換え前の状態に戻します
        /// </summary>
        Restore = 5,
        /// <summary>
        /// 外部のプロセスを実行します。
        /// </summary>
        Execute = 6,
        /// <summary>
        /// 同じものが存在してもコピーします。
        /// </summary>
        Overwrite = 7,
        /// <summary>
        /// ロールバック処理を行います。
        /// </summary>
        Rollback = 8,
        /// <summary>
        /// COM対応のためのCOMDLL_Replacer.exe起動に
        /// 対応しました
        /// </summary>
        ReplaceCOM = 9,
        /// <summary>
        /// レジストリの新規作成のみ対応します
        /// </summary>
        CreateRegistry = 10
    };
    /// <summary>
    /// パッチ内の各コマンドのインターフェースを規定します。
    /// </summary>
    internal interface ICommand
    {
        /// <summary>
        /// コマンドを実行します
        /// temp場所に対して、処理を行います
        /// </summary>
        bool Execute();

        /// <summary>
        /// コミット処理を行います
        /// </summary>
        bool Commit();
        
        /// <summary>
        /// 処理を終了します
        /// </summary>
        bool Rollback();
    }
}
