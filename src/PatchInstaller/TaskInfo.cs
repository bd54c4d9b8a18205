using System;

namespace PatchInstaller
{
    public enum InstallType
    {
        PATCH_INSTALL           = 0x01, // PATCH INSTALL
        PATCH_UNINSTALL         = 0x02, // PATCH UNINSTALL
        /// <summary>
        /// Means a newer version of the patch is already installed.
        /// </summary>
        PATCH_NEWER_VERSION_EXISTS     = 0x03  // Other version which is NEWER than current is already installed
    }

    /// <summary>
    /// R5 Release Type
    /// </summary>
    public enum ReleaseType
    {
        RELEASE_UNKNOWN         = 0x00,
        RELEASE_OFFICIAL        = 0x01,
        RELEASE_TEMPORARY       = 0x02,
    }

    /// <summary>
    /// Flags: R5_DMTM is both modules together, so test for a module with a bitwise AND, not with
    /// equality.
    /// </summary>
    [Flags]
    public enum R5Module
    {
        R5_NONE = 0x00,
        R5_DM = 0x01,
        R5_TM = 0x02,
        R5_DMTM = R5_DM | R5_TM
    }

    public enum RegType
    {
        /// <summary>
        /// Values start at 0x02 and have no zero member, so a default RegType matches neither hive.
        /// </summary>
        HKEY_CURRENT_USER       = 0x02, // HKCU
        HKEY_LOCAL_MACHINE      = 0x03, // HKLM
    }
} // END namespace PatchInstaller
