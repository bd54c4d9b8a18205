using System.Security.Cryptography;

namespace Minoza.DSS.PatchInstaller.Command.Conditions
{
    /// <summary>
    /// コマンドの処理条件のインターフェースを規定します。
    /// </summary>
    internal interface ICondition
    {
        /// <summary>
        /// 条件のチェック
        /// </summary>
        bool Check();
    }
}
