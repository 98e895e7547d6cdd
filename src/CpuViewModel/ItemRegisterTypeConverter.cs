/*
 * Decides how a layout item's register entry is presented. get_entry_type trims Item.Type and
 * looks it up first in a fixed name table and then among the keys of the given enumerations. A
 * null, empty or unmatched type falls back to Numeric, so Empty serves only as the helpers'
 * no-match result.
 */
using System.Collections.Generic;
////
using CpuWin.LayoutFile;
using CpuWin.Layouts;
using CpuWin.CpuViewModel;
////

namespace CpuWin.CpuViewModel
{
    ////
    public enum ERegisterType { Empty = -1, Numeric, Boolean, Enumeration = 10, }
    ////

    ////
    public class RegisterEntryTypeConverter
    {
        /// <summary>
        /// Lookups use the default case-sensitive string comparer, so "numeric" misses here and
        /// goes on to the enumeration lookup. The type is accepted either as a name or as the
        /// digits "0" and "1".
        /// </summary>
        static Dictionary<string, ERegisterType> g_NameMap = new Dictionary<string, ERegisterType>
        {
            { "Numeric",  ERegisterType.Numeric },
            { "Boolean",  ERegisterType.Boolean },
            { "0",        ERegisterType.Numeric },
            { "1",        ERegisterType.Boolean },
        };

        public static ERegisterType get_entry_type(Item Item, CRegisterEnumerations Enumerations)
        {
            if (string.IsNullOrEmpty(Item.Type) == false)
            {
                ERegisterType Type = ERegisterType.Empty;
                string str = Item.Type.Trim();

                Type = convert_from_numeric(str);
                if (Type != ERegisterType.Empty)
                {
                    return Type;
                }

                // This lookup only runs when the name table misses, so an enumeration keyed
                // "Boolean" or "1" would not be chosen.
                Type = convert_from_enumeration(str, Enumerations);
                if (Type != ERegisterType.Empty)
                {
                    return Type;
                }
            }
            // A Type that is null, empty, or unknown to both tables reads as Numeric.
            return ERegisterType.Numeric;
        }
        static ERegisterType convert_from_numeric(string Type)
        {
            try
            {
                if (g_NameMap.ContainsKey(Type))
                {
                    return g_NameMap[Type];
                }
            }
            catch
            {
            }
            return ERegisterType.Empty;
        }

        static ERegisterType convert_from_enumeration(string Type, CRegisterEnumerations Enumerations)
        {
            // Only presence of the key matters here, and the enumeration's contents are not
            // inspected.
            if (Enumerations.ContainsKey(Type))
            {
                return ERegisterType.Enumeration;
            }
            return ERegisterType.Empty;
        }
    }
}
