namespace Minoza.DSS.PatchInstaller.Utility
{
    /// <summary>
    /// バージョン比較のオペレーション
    /// </summary>
    /// <remarks>
    /// パッチのバージョンの比較を行う場合には
    /// FROMには不等号付き、TOには不等号無しを利用して下さい。
    /// 逆の場合には比較を行うことができません。
    /// TOで指定されているバージョンは常にインストール対象の
    /// バージョンである必要があります。
    /// </remarks>
    internal enum CompareOperation
    {
        /// <summary>
        /// The explicit values fix the mapping, so the order must not change.
        /// </summary>
        EQUAL = 0,             // 等しい
        NOT_EQUAL = 1,         // 違う
        GREATER   = 2,         // より大きい
        GREATER_OR_EQUAL = 3,  // 大きいか等しい
        LESS = 4,              // より小さい
        LESS_OR_EQUAL = 5,     // より小さいか等しい
        /// <summary>
        /// ANY presumably matches regardless of version; the comparison is done in VersionComparer.
        /// </summary>
        ANY  = 6,              // 何でも
    };
}
