/*
 * Creates or removes one registry value that an XML node describes. Build reads the root, key,
 * name, kind and value attributes. Execute converts the value text by kind, records the value that
 * was there before, then sets or deletes it. Rollback uses that record to restore the earlier
 * state, while Commit keeps the change. Rollback acts only if Execute got past converting and
 * reading the value.
 */
using System;
using System.Xml;

using Microsoft.Win32;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// レジストリの値を新規作成します。
    /// Install sets the value, creating its key; uninstall deletes it. Rollback puts back the value
    /// that was there before, or deletes one that was not.
    /// </summary>
    internal class CommandCreateRegistry : ICommand
    {
        private ExecMode _mode;
        private RegType _root;
        private string _key;
        private string _name;
        private RegValueKind _kind;
        private string _value;

        /// <summary>
        /// The value Rollback writes back; when it is null, Rollback deletes the value instead.
        /// </summary>
        private object _previous;
        /// <summary>
        /// Set only after the value has been converted and read, so a failure before that leaves
        /// Rollback with nothing to undo.
        /// </summary>
        private bool _done = false;

        /// <summary>
        /// Null when root or kind is not a known name.
        /// </summary>
        internal static ICommand Build(ExecMode mode, XmlNode node)
        {
            var dic = XmlUtil.GetAttributeDictionary(node);
            RegType root;
            RegValueKind kind;
            // The kind must parse and must not be UNKNOWN; key, name and value fall back to empty
            // strings when the attributes are absent.
            if (!Enum.TryParse(dic.GetParsedValue("root", string.Empty), out root) ||
                !Enum.TryParse(dic.GetParsedValue("kind", string.Empty), out kind) || kind == RegValueKind.UNKNOWN)
            {
                return null;
            }

            return new CommandCreateRegistry(mode, root, dic.GetParsedValue("key", string.Empty),
                dic.GetParsedValue("name", string.Empty), kind, dic.GetParsedValue("value", string.Empty));
        }

        private CommandCreateRegistry(ExecMode mode, RegType root, string key, string name, RegValueKind kind, string value)
        {
            _mode = mode;
            _root = root;
            _key = key;
            _name = name;
            _kind = kind;
            _value = value;
        }

        public bool Execute()
        {
            try
            {
                // Conversion comes first: a DWORD text that is empty or not a number throws here,
                // Execute returns false and _done stays false.
                object value = GetValue();
                object current = RegistryAccessor<object>.GetRegistryValue(_root, _key, _name, null);
                // What an uninstall deletes is the value that the install set, so that is put back.
                _previous = (_mode == ExecMode.Install || current == null) ? current : value;
                _done = true;

                if (_mode == ExecMode.Install)
                {
                    // The write's result is returned as it is; the earlier value is already
                    // recorded, so Rollback runs even if the write fails.
                    return RegistryAccessor<object>.SetRegistryValue(_root, _key, _name, value, GetValueKind());
                }

                // Uninstall reports success as soon as the delete returns without throwing.
                RegistryAccessor<object>.DeleteRegistryValue(_root, _key, _name);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public bool Commit()
        {
            return true;
        }

        public bool Rollback()
        {
            if (!_done) return true;

            if (_previous == null)
            {
                RegistryAccessor<object>.DeleteRegistryValue(_root, _key, _name);
                return true;
            }
            return RegistryAccessor<object>.SetRegistryValue(_root, _key, _name, _previous, GetValueKind());
        }

        /// <summary>
        /// DWORD is decimal, BINARY hex bytes, MULTISTRING parts split on ';'; the string kinds are
        /// taken as they are.
        /// </summary>
        private object GetValue()
        {
            switch (_kind)
            {
                case RegValueKind.DWORD:
                    // Parsed as unsigned and kept as its bit pattern: "4294967295" becomes -1,
                    // which the registry holds as the DWORD 0xFFFFFFFF.
                    return (int)uint.Parse(_value);

                case RegValueKind.BINARY:
                    string hex = _value.Replace(" ", string.Empty);
                    // Each byte takes two hex digits once spaces are removed, so "0A 1F" gives
                    // {0x0A, 0x1F}; an odd last digit is dropped, so "0A1" gives one byte.
                    var bytes = new byte[hex.Length / 2];
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
                    }
                    return bytes;

                case RegValueKind.MULTISTRING:
                    return _value.Split(';');
            }
            return _value;
        }

        /// <summary>
        /// Maps the kind to the registry API's type; any kind not listed, plain strings included,
        /// is written as String.
        /// </summary>
        private RegistryValueKind GetValueKind()
        {
            switch (_kind)
            {
                case RegValueKind.DWORD: return RegistryValueKind.DWord;
                case RegValueKind.EXPANDSTRING: return RegistryValueKind.ExpandString;
                case RegValueKind.BINARY: return RegistryValueKind.Binary;
                case RegValueKind.MULTISTRING: return RegistryValueKind.MultiString;
            }
            return RegistryValueKind.String;
        }
    }
}
