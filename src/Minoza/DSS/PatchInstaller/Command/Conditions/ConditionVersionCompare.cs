using System;
using System.Security.Cryptography;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Command.Conditions
{
    /// <summary>
    /// バージョンの比較を行います。
    /// </summary>
    class ConditionVersionCompare : ICondition
    {
        /// <summary>
        /// 比較対象V1とV2を比較します。
        /// </summary>
        private Version _v1;
        /// <summary>
        /// 比較対象V1とV2を比較します。
        /// </summary>
        private Version _v2;
        
        /// <summary>
        /// 比較演算子を指定します。
        /// </summary>
        private CompareOperation _ope;
        
        /// <summary>
        /// コンストラクタです。
        /// 比較条件を定義ファイルから構築する場合に使用します。
        /// </summary>
        internal ConditionVersionCompare(Version v1, CompareOperation ope, Version v2)
        {
            // Null versions are not rejected here; the comparison decides what a null means.
            _v1  = v1;
            _ope = ope;
            _v2  = v2;
        }
        
        /// <summary>
        /// バージョンの比較を行います。
        /// </summary>
        /// <returns>
        /// true:   比較成功
        /// false:  比較失敗
        /// </returns>
        public bool Check()
        {
            // The operands are passed in order, so GREATER means _v1 > _v2, not the reverse.
            return VersionComparer.Compare(_v1, _ope, _v2);
                      
        }      
        
    }
}
