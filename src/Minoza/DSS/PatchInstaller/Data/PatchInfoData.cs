/*
 * Holds the patch details as raw strings, with typed views computed on every read, so changing a
 * string property changes what the matching typed property returns. The static property lets one
 * instance be shared.
 */
using System;

namespace Minoza.DSS.PatchInstaller.Data
{
    /// <summary>
    /// PatchInfo.xmlのパッチ情報です。
    /// The values are kept as read; a value that does not parse reads as its type's default.
    /// </summary>
    internal class PatchInfoData
    {
        /// <summary>
        /// 実行中のパッチの情報です。
        /// </summary>
        internal static PatchInfoData MainPatchInfoData { get; set; }

        internal string VersionStr { get; set; }
        internal string ReleaseStr { get; set; }
        internal string GUIDStr { get; set; }
        internal string RevisionStr { get; set; }
        internal string DispInfo { get; set; }
        internal string Title { get; set; }
        internal PatchTarget Target { get; set; }

        internal Guid GUID
        {
            get
            {
                Guid guid;
                return Guid.TryParse(GUIDStr, out guid) ? guid : Guid.Empty;
            }
        }

        internal int Revision
        {
            get
            {
                int revision;
                // "12" gives 12; empty, null or "abc" gives 0, the same as a real revision 0.
                return int.TryParse(RevisionStr, out revision) ? revision : 0;
            }
        }

        internal ReleaseType Release
        {
            get
            {
                ReleaseType release;
                // Matches the enum member names case-sensitively.
                return Enum.TryParse(ReleaseStr, out release) ? release : ReleaseType.Unknown;
            }
        }
    }
}
