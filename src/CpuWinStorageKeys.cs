/*
 * Collects the key names used to read and write settings in UDEStorage, and turns a layout file
 * path into a usable storage key. Names joined by an underscore are keys inside the substorage of
 * their prefix. LayoutSpecification, for example, reads Path and IsUserFile inside the LayoutFile
 * substorage.
 */
using System.Text;
using UDENetLib.Storage;
using UDENetLib;


namespace CpuWin
{
    public static class CpuWinStorageKeys
    {
        public const string SelectedLayout = "SelectedLayout";

        public const string LayoutFile = "LayoutFile"; // Key to UDEStorage that identifies class CpuWin::LayoutSpecification
        public const string LayoutFile_IsUserFile = "IsUserFile";
        public const string LayoutFile_Path = "Path";

        public const string CpuViewModel = "CpuViewModel";
        public const string CpuViewModel_Page = "Page";
        public const string CpuViewModel_Page_Group_Register_Format = "Format";

        public const string History = "History";
        public const string History_MaxHistoryLength = "MaxHistoryLength";
        public const string History_Count = "Count";
        /// <summary>
        /// With string.Format and 3 this gives Entry_3, since D without a precision adds no zero
        /// padding.
        /// </summary>
        public const string History_Format_Entry = "Entry_{0:D}";

        public const string View_ColumnWidth = "ColumnWidth";


        /// <summary>
        /// Keeps only ASCII letters, digits and underscores, and drops every other character. For
        /// example, C:\Layouts\my-file.xml becomes CLayoutsmyfilexml. Paths that differ only in
        /// dropped characters give the same key, and a path of only dropped characters gives an
        /// empty key.
        /// </summary>
        public static string make_storage_key(string LayoutFilePath)
        {
            // LayoutFilePath cannot be used as storage key directly,
            // since LayoutFilePath may contain invalid characters.

            StringBuilder storage_key = new StringBuilder(LayoutFilePath.Length);

            foreach (char c in LayoutFilePath)
            {
                if (is_allowed_character(c))
                {
                    storage_key.Append(c);
                }
            }

            return storage_key.ToString();
        }

        /// <summary>
        /// Checks are made on char code ranges, so accented and other non-ASCII letters are
        /// rejected.
        /// </summary>
        public static bool is_allowed_character(char c)
        {
            if (('0' <= c) && (c <= '9'))
            {
                return true;
            }

            if (('A' <= c) && (c <= 'Z'))
            {
                return true;
            }

            if (('a' <= c) && (c <= 'z'))
            {
                return true;
            }

            if ('_' == c)
            {
                return true;
            }

            return false;
        }
    }
}
