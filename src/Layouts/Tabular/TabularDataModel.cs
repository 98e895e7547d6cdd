/*
 * Builds a grid of register view models for one tabular layout. The layout's column names and row
 * names are numbered in order, and each row is pre-filled with one null slot per column. Each
 * register is then placed into its cell if it sits on a page that lists this table's name and its
 * Row and Column both name known entries. Rows and the table share lookup dictionaries from name
 * to position, so cells can be addressed by name as table[row][column]. Construction throws when
 * the layout lacks its column or row lists, or when a row or column name repeats.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using CpuWin.CpuViewModel;
using CpuWin.LayoutFile;
using CpuWin.Layouts.Tabular;

namespace CpuWin.Layouts.Tabular {
    public class TabularDataRow : ObservableCollection<CpuRegisterViewModel> {
        /// <summary>
        /// The table passes the same dictionary instance to each of its rows, so a column's
        /// position is the same in every row.
        /// </summary>
        Dictionary<string, int> m_ColumnIndex;

        public TabularDataRow(string Header, Dictionary<string, int> ColumnIndex)
            : base() {
            RowHeader = Header;
            m_ColumnIndex = ColumnIndex;

            // Pre-filling with nulls gives every column a slot, so the name indexer can replace by
            // position. For columns A and B, a register in column B lands at index 1 while index 0
            // stays null.
            reserve(m_ColumnIndex.Count);
        }

        public string RowHeader {
            get;
            private set;
        }

        public CpuRegisterViewModel this[string column] {
            get {
                // An unknown column name makes the dictionary lookup throw KeyNotFoundException.
                return base[m_ColumnIndex[column]];
            }
            set {
                base[m_ColumnIndex[column]] = value;
            }
        }

        private void reserve(int Count) {
            for (int i = 0; i < Count; ++i) {
                Add(null);
            }
        }
    }

    public class TabularDataTable : ObservableCollection<TabularDataRow> {
        CpuTabularModel m_Tabular;
        public ObservableCollection<string> Columns { get; private set; } = new ObservableCollection<string>();

        Dictionary<string, int> m_RowIndex = new Dictionary<string, int>();
        Dictionary<string, int> m_ColumnIndex = new Dictionary<string, int>();

        public TabularDataTable(CpuTabularModel Tabular, ObservableCollection<CpuPageViewModel> Pages)
            : base() {
            if (false == is_valid_layout(Tabular)) {
                throw new Exception("Invalid Tabular Layout");
            }

            m_Tabular = Tabular;
            initialize(Tabular, Pages);
        }

        public string TableName {
            get {
                return m_Tabular.Name;
            }
        }

        public ColumnWidthModel ColumnWidth {
            get {
                return m_Tabular.ColumnWidth;
            }
        }

        public TabularDataRow this[string row] {
            get {
                return base[m_RowIndex[row]];
            }
        }

        private void initialize(CpuTabularModel Tabular, ObservableCollection<CpuPageViewModel> Pages) {
            add_columns(Tabular.Columns);
            add_rows(Tabular.Rows);
            add_entries(Pages);
        }

        private void add_columns(ColumnsDefinition ColumnDefinitions) {
            foreach (string i in ColumnDefinitions.Columns) {
                // The index is recorded before the name is appended, so the first column gets 0. A
                // repeated name makes Add throw and aborts construction.
                m_ColumnIndex.Add(i, Columns.Count);
                Columns.Add(i);
            }
        }

        private void add_rows(RowsDefinition RowDefinitions) {
            foreach (string i in RowDefinitions.Rows) {
                TabularDataRow Row = new TabularDataRow(i, m_ColumnIndex);
                m_RowIndex.Add(i, this.Count);
                Add(Row);
            }
        }

        private void add_entries(ObservableCollection<CpuPageViewModel> Pages) {
            foreach (CpuPageViewModel Page in Pages) {
                if (true == contains_entries(Page)) {
                    foreach (CpuGroupViewModel Group in Page.Groups) {
                        foreach (CpuRegisterViewModel RegisterModel in Group.Register) {
                            if (true == register_matches_tabular(RegisterModel)) {
                                add(RegisterModel);
                            }
                        }
                    }
                }
            }
        }

        private void add(CpuRegisterViewModel Register) {
            try {
                // A second register with the same row and column replaces the first, so the last
                // one found wins.
                this[Register.Row][Register.Column] = Register;
            }
            catch {
                //
                // Drop
                //

            }
        }

        private bool contains_entries(CpuPageViewModel Page) {
            foreach (string Table in Page.Tabular) {
                if (TableName == Table) {
                    return true;
                }
            }

            return false;
        }

        private bool register_matches_tabular(CpuRegisterViewModel Register) {
            if (null == Register) {
                return false;
            }

            if (string.IsNullOrEmpty(Register.Row)) {
                return false;
            }

            if (string.IsNullOrEmpty(Register.Column)) {
                return false;
            }

            // Registers whose row or column is unknown to this table are skipped here rather than
            // reaching the indexers in add.
            return (true == m_RowIndex.ContainsKey(Register.Row) && (true == m_ColumnIndex.ContainsKey(Register.Column)));
        }

        private bool is_valid_layout(CpuTabularModel Tabular) {
            if (null == Tabular) {
                return false;
            }

            if (null == Tabular.Columns) {
                return false;
            }

            if (null == Tabular.Columns.Columns) {
                return false;
            }

            if (null == Tabular.Rows) {
                return false;
            }

            if (null == Tabular.Rows.Rows) {
                return false;
            }

            return true;
        }
    }
}
