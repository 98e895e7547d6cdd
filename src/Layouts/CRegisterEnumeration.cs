/*
 * Builds lookup tables that map numeric register values to names from the enumerations of a loaded
 * layout. Each CRegisterEnumeration turns one layout enumeration into a uint-to-name dictionary.
 * It takes each entry's key from the entry's value text or, failing that, from the entry's
 * position in the list. CRegisterEnumerations collects them keyed by enumeration name. Both
 * indexers return an empty result (empty string or null) for unknown keys instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CpuWin.Layouts
{
    public class CRegisterEnumeration
    {
        // Data Members //////////////////////////////////////////////////////////////////////////////
        public Dictionary<uint, string> Dictionary { get; } = new Dictionary<uint, string>();
        public CRegisterEnumeration(LayoutFile.Enumeration Enumeration)
        {
            if (Enumeration != null) {
                Name = Enumeration.Name;
                if (Enumeration.Values != null) {
                    // pos counts every entry, keyed or not. Example: values "0x10", "" and "5"
                    // give keys 16, 1 and 5, since the empty one falls back to its position 1.
                    uint pos = 0;
                    foreach (var enumValue in Enumeration.Values) {
                        // A key already present makes Add throw; the catch drops the later entry,
                        // so the first name given for a value wins.
                        try {
                            Dictionary.Add(value_or_pos(enumValue.Value, pos), enumValue.Name);
                        }
                        catch {
                        }
                        ++pos;
                    }
                }
            }
        }
        public string Name { get; }
        public string this[uint Key] {
            get {
                if (Dictionary.ContainsKey(Key)) {
                    return Dictionary[Key];
                }
                // Unknown values map to an empty string, so callers can display the result without
                // a null check.
                return "";
            }
        }

        // Helpers ///////////////////////////////////////////////////////////////////////////////////
        private uint value_or_pos(string value, uint pos)
        {
            try {
                if (!string.IsNullOrEmpty(value)) {
                    // Text that is not a valid uint after preprocessing also falls back to pos,
                    // for example a negative number, one above uint.MaxValue, or words.
                    Tuple<string, NumberStyles> preprocessed_values = preprocess(value.Trim());
                    return uint.Parse(preprocessed_values.Item1, preprocessed_values.Item2);
                }
            }
            catch {
            }
            return pos;
        }
        private Tuple<string, NumberStyles> preprocess(string value)
        {
            try {
                // Only a lowercase "0x" prefix selects hex parsing, so "0x1F" becomes "1F" with
                // HexNumber and gives 31. Any other text is parsed with NumberStyles.Number, so
                // "0X1F" does not parse and the position is used.
                if (value.StartsWith("0x")) {
                    return new Tuple<string, NumberStyles>(value.Substring(2), NumberStyles.HexNumber);
                }
                else {
                    return new Tuple<string, NumberStyles>(value, NumberStyles.Number);
                }
            }
            catch {
            }
            return new Tuple<string, NumberStyles>("", NumberStyles.Number);
        }
    }

    public class CRegisterEnumerations
    {
        // Data Members //////////////////////////////////////////////////////////////////////////////
        private Dictionary<string, CRegisterEnumeration> Dictionary = new Dictionary<string, CRegisterEnumeration>();

        // Constructors //////////////////////////////////////////////////////////////////////////////
        public CRegisterEnumerations(LayoutFile.Enumeration[] Enumerations)
        {
            if (Enumerations != null) {
                foreach (var enumeration in Enumerations) {
                    add_enumeration(enumeration);
                }
            }
        }

        // Dictionary Implementation /////////////////////////////////////////////////////////////////
        public bool ContainsKey(string Key)
        {
            return Dictionary.ContainsKey(Key);
        }
        public CRegisterEnumeration this[string Key] {
            get {
                if (Dictionary.ContainsKey(Key)) {
                    return Dictionary[Key];
                }
                // Returns null for unknown names; ContainsKey lets callers check first.
                return null;
            }
        }

        // Helpers ///////////////////////////////////////////////////////////////////////////////////
        private void add_enumeration(LayoutFile.Enumeration Enumeration)
        {
            if (Enumeration != null) {
                CRegisterEnumeration cregEnum = new CRegisterEnumeration(Enumeration);
                // Enumerations without a name are skipped. A second enumeration whose name is
                // already present makes Add throw ArgumentException, which is not caught here and
                // leaves the constructor.
                if (cregEnum != null && !string.IsNullOrEmpty(cregEnum.Name)) {
                    Dictionary.Add(cregEnum.Name, cregEnum);
                }
            }
        }
    }
}
