/*
 * Identifies a layout file by its path and by whether it is a user file, and saves or restores
 * that pair in a UDEStorage. store writes both values into a LayoutFile substorage, created if
 * missing. The storage constructor reads them back from the same place, so both must use the same
 * keys. An empty path means no layout has been chosen.
 */
using System.Diagnostics;
using System.IO;
using UDENetLib.Storage;


namespace CpuWin
{
    public class LayoutSpecification
    {
        public LayoutSpecification(string Path, bool IsUserFile)
        {
            this.Path = Path;
            this.IsUserFile = IsUserFile;
        }
        /// <summary>
        /// Without a LayoutFile entry the result is undefined, the same as from the parameterless
        /// constructor.
        /// </summary>
        public LayoutSpecification(UDEStorage Storage)
        {
            if (Storage.contains_key(CpuWinStorageKeys.LayoutFile))
            {
                UDEStorage from = Storage[CpuWinStorageKeys.LayoutFile];

                // false is the fallback when IsUserFile was never written.
                IsUserFile = from.read(CpuWinStorageKeys.LayoutFile_IsUserFile, false);
                Path = from.read(CpuWinStorageKeys.LayoutFile_Path);
            }
            else
            {
                Path = "";
                IsUserFile = false;
            }
        }
        public LayoutSpecification()
        {
            Path = "";
            IsUserFile = false;
        }

        public string Path
        {
            get;
        }
        public bool IsUserFile
        {
            get;
        }

        public bool IsUndefined
        {
            get
            {
                // A null path and an empty path both count as undefined.
                return string.IsNullOrEmpty(Path);
            }
        }

        /// <summary>
        /// Compares by value. Neither operand may be null, because their members are read without a
        /// check.
        /// </summary>
        public static bool operator== (LayoutSpecification first, LayoutSpecification second)
        {
            return (first.Path == second.Path) && (first.IsUserFile == second.IsUserFile);
        }
        public static bool operator !=(LayoutSpecification first, LayoutSpecification second)
        {
            return (first.Path != second.Path) || (first.IsUserFile != second.IsUserFile);
        }
        // Disable compiler warnings
        // "Class CpuWin.LayoutSpecification overrides Equals(object) but does not override GetHashCode()".
        // "Class CpuWin.LayoutSpecification defines operator == or operator != but does not override Object.Equals(object obj)."
        public override bool Equals(object obj)
        {
            // Equals and GetHashCode keep reference semantics. Two specifications equal under ==
            // can still differ under Equals or as dictionary keys.
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void store(UDEStorage Storage)
        {
            // create: true makes the substorage if it is missing, and the assert checks that one
            // was returned.
            UDEStorage to = Storage.get_substorage(CpuWinStorageKeys.LayoutFile, create: true);
            Debug.Assert(to != null);

            to.write(CpuWinStorageKeys.LayoutFile_IsUserFile, IsUserFile);
            to.write(CpuWinStorageKeys.LayoutFile_Path, Path);
        }
    }
}
