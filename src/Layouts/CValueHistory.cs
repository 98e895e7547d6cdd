/*
 * Keeps a most-recent-first list of entered strings that a WPF control can bind to, capped at
 * MaxHistoryLength. The list is saved to and restored from a UDEStorage tree. The observable list
 * provides order and change notifications, while m_HistoryEntries mirrors its contents for
 * membership tests, so adding or removing an entry has to touch both. push_front moves a known
 * entry to the top, or inserts a new one there and trims the tail. load and store use a "History"
 * substorage holding the limit, a count and one numbered key per entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UDENetLib.Storage;

namespace CpuWin.Layouts
{
    public class CValueHistory : ObservableCollection<string>
    {
        // Data Members //////////////////////////////////////////////////////////////////////////////
        public int MaxHistoryLength { get; set; } = 10;
        /// <summary>
        /// Sorted set of the same strings as the list, used only to answer whether an entry is
        /// present.
        /// </summary>
        private SortedSet<string> m_HistoryEntries = new SortedSet<string>();

        // Constructors //////////////////////////////////////////////////////////////////////////////
        public CValueHistory() { }

        // Content-Only Modifiers ////////////////////////////////////////////////////////////////////
        public void push_front(string NewEntry)
        {
            // An existing entry is only moved, so the count stays the same and no trimming is
            // needed.
            if (contains(NewEntry)) {
                move_to_front(NewEntry);
            }
            else {
                add(NewEntry);
                ensure_limit();
            }
        }

        // I/O ///////////////////////////////////////////////////////////////////////////////////////
        public void load(UDEStorage Storage)
        {
            try {
                // Any failure while reading is swallowed, leaving the history as far as loading
                // got.
                if (Storage.contains_key("History")) {
                    UDEStorage history = Storage["History"];
                    load_properties(history);
                    load_history(history);
                }
            }
            catch {
            }
        }
        public void store(UDEStorage Storage)
        {
            try {
                // An empty history writes nothing, so any "History" data already in the storage is
                // left as it was.
                if (Count > 0) {
                    UDEStorage history = Storage.get_substorage("History", true);
                    store_properties(history);
                    store_history(history);
                }
            }
            catch {
            }
        }

        // Helpers ///////////////////////////////////////////////////////////////////////////////////
        private bool contains(string NewEntry)
        {
            return m_HistoryEntries.Contains(NewEntry);
        }
        private void add(string NewEntry)
        {
            m_HistoryEntries.Add(NewEntry);
            Insert(0, NewEntry);
        }
        private void move_to_front(string NewEntry)
        {
            // IndexOf finds the entry because the set and the list hold the same strings, and Move
            // raises a single move notification rather than a remove and an insert.
            Move(IndexOf(NewEntry), 0);
        }
        private void append_entry(string NewEntry)
        {
            // Null and empty values are skipped, and entries are appended so they keep the stored
            // order, front first.
            if (!string.IsNullOrEmpty(NewEntry)) {
                try {
                    m_HistoryEntries.Add(NewEntry);
                    Add(NewEntry);
                }
                catch { }
            }
        }
        private void ensure_limit()
        {
            // Example with limit 3: after "d" is pushed onto "c", "b", "a", the count is 4. The
            // loop runs once, for z = 3, and removes "a" from both the set and the list. Counting
            // down from the end keeps the earlier indexes valid.
            if (Count < MaxHistoryLength) {
                return;
            }
            else {
                for (int z = Count - 1; z >= MaxHistoryLength; --z) {
                    m_HistoryEntries.Remove(this[z]);
                    RemoveAt(z);
                }
            }
        }
        private string make_entry_key(int Entry)
        {
            // Entry 2 gives the key "Entry_2".
            return string.Format("Entry_{0:D}", Entry);
        }

        // I/O Helpers ///////////////////////////////////////////////////////////////////////////////
        public void load_properties(UDEStorage Storage)
        {
            try {
                // The current limit is passed as the default to read.
                MaxHistoryLength = Storage.read("MaxHistoryLength", MaxHistoryLength);
            }
            catch {
            }
        }
        public void load_history(UDEStorage Storage)
        {
            // Count defaults to 0, so a missing count loads nothing.
            int count = Storage.read("Count", 0);
            for (int z = 0; z < count; ++z) {
                append_entry(Storage.read(make_entry_key(z)));
            }
        }
        public void store_properties(UDEStorage Storage)
        {
            try {
                Storage.write("MaxHistoryLength", MaxHistoryLength);
            }
            catch {
            }
        }
        public void store_history(UDEStorage Storage)
        {
            // Entries are written in list order, so Entry_0 is the most recent and load_history
            // restores the same order.
            Storage.write("Count", Count);
            int counter = 0;
            foreach (string entry in this) {
                Storage.write(make_entry_key(counter++), entry);
            }
            // Loading does not trim, so a smaller loaded limit takes effect only here, after the
            // full list has been written.
            ensure_limit();
        }
    }
}
