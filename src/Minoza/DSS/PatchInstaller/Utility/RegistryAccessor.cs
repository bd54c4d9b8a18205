/*
 * Small helpers for reading, writing and deleting single registry values under HKEY_CURRENT_USER
 * or HKEY_LOCAL_MACHINE. RegistryInfo bundles a root, a key path and a value name so that callers
 * such as the app descriptions can pass one location around. RegistryAccessor<T> opens the key on
 * each call, disposes it with using, and turns any failure into a fallback: the default for reads,
 * false for writes and nothing for deletes. An empty key or value name, or any other root, is
 * turned away before a key is opened.
 */
using System;

using Microsoft.Win32;

namespace Minoza.DSS.PatchInstaller.Utility
{
    internal class RegistryInfo
    {
        internal RegType hKey;
        internal string keyName;
        internal string valueName;

        internal RegistryInfo(RegType key, string kName, string vName)
        {
            hKey = key;
            keyName = kName;
            valueName = vName;
        }
    }

    /// <summary>
    /// 継承を想定していないのでinternalを指定しましたが、ここにおきました。
    /// </summary>
    internal static class RegistryAccessor<T>
    {
        internal static T GetRegistryValue(RegType hKey, string keyName, string valueName, T defaultValue)
        {
            T result = defaultValue;

            if (string.IsNullOrEmpty(keyName) || string.IsNullOrEmpty(valueName)) return result;

            RegistryKey r = null; 
            try
            {
                // OpenSubKey opens the key read-only and returns null for a missing key. The null
                // then throws inside the using block and lands in the catch, which gives the
                // default.
                if (hKey == RegType.HKEY_CURRENT_USER) r = Registry.CurrentUser.OpenSubKey(keyName);
                else if (hKey == RegType.HKEY_LOCAL_MACHINE) r = Registry.LocalMachine.OpenSubKey(keyName);
                else return result;

                using (r)
                {
                    // The cast must match the stored type; for example, asking for int from a
                    // string value throws and yields the default. A missing value comes back as
                    // null: for a reference type T it is replaced by the default, and for a value
                    // type T the cast throws and is caught, which also gives the default.
                    result = (T)r.GetValue(valueName);
                    if (result == null)
                    {
                        result = defaultValue;
                    }
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }

        internal static T GetRegistryValue(RegistryInfo info, T defaultValue)
        {
            return RegistryAccessor<T>.GetRegistryValue(info.hKey, info.keyName, info.valueName, defaultValue);
        }

        internal static bool SetRegistryValue(RegType hKey, string keyName, string valueName, T value, RegistryValueKind valueKind = RegistryValueKind.String)
        {
            if (string.IsNullOrEmpty(keyName) || string.IsNullOrEmpty(valueName)) return false;

            RegistryKey r = null; 
            try
            {
                // CreateSubKey opens the key for writing and creates it, with any missing parents,
                // when it does not exist.
                if (hKey == RegType.HKEY_CURRENT_USER) r = Registry.CurrentUser.CreateSubKey(keyName);
                else if (hKey == RegType.HKEY_LOCAL_MACHINE) r = Registry.LocalMachine.CreateSubKey(keyName);
                else return false;

                using (r)
                {
                    // valueKind defaults to String. Any exception here, such as access denied
                    // under HKLM, makes the method return false.
                    r.SetValue(valueName, value, valueKind);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        internal static void DeleteRegistryValue(RegType hKey, string keyName, string valueName)
        {
            if (string.IsNullOrEmpty(keyName) || string.IsNullOrEmpty(valueName)) return;

            RegistryKey r = null; 
            try
            {
                // CreateSubKey is used here too, so deleting from a key that does not exist
                // creates that empty key first.
                if (hKey == RegType.HKEY_CURRENT_USER) r = Registry.CurrentUser.CreateSubKey(keyName);
                else if (hKey == RegType.HKEY_LOCAL_MACHINE) r = Registry.LocalMachine.CreateSubKey(keyName);
                else return;

                using (r)
                {
                    // With false as the second argument, a value that does not exist is not
                    // treated as an error.
                    r.DeleteValue(valueName, false);
                }
            }
            catch
            {
                return;
            }
        }
    }
}
