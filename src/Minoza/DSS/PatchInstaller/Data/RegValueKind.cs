namespace Minoza.DSS.PatchInstaller.Data
{
    /// <summary>
    /// レジストリの値の形式の列挙型
    /// </summary>
    internal enum RegValueKind
    {
        /// <summary>
        /// 0 is reserved so that an unparsed or default value can be detected.
        /// </summary>
        UNKNOWN = 0,    // 異常

        /// <summary>
        /// The values from 1 to 5 are this enum's own and are not the Win32 REG_* constants.
        /// </summary>
        DWORD = 1,      // 32ビット符号なし整数
        STRING = 2,     // ヌル終端文字列
        EXPANDSTRING = 3,   // ヌル終端文字列で環境変数表記あり
        BINARY = 4,     // 任意の長さのバイナリデータ
        MULTISTRING = 5 // 文字列配列
    }

}
