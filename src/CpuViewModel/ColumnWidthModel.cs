/*
 * Keeps a table of DataGrid column widths, looked up by column key, that a view can bind to, and
 * persists it in a "ColumnWidth" substorage. Reading an unknown key yields Auto. Setting a key
 * raises PropertyChanged with that key as the property name. load parses each stored string with
 * the invariant DataGridLength converter and sets it through the indexer, while store writes only
 * the widths that are not Auto.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using UDENetLib.Storage;

namespace CpuWin.CpuViewModel
{
    public class ColumnWidthModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region interface

        public ColumnWidthModel() { }

        public DataGridLength this[string ColumnKey]
        {
            get
            {
                // Reading an unknown key does not add it to the table, so store only ever sees
                // columns whose width was set explicitly.
                return m_ColumnWidths.ContainsKey(ColumnKey) ? m_ColumnWidths[ColumnKey] : DefaultColumnWidth;
            }
            set
            {
                m_ColumnWidths[ColumnKey] = value;
                // Using the column key itself as the property name lets a binding to that one
                // indexed entry refresh without touching the others.
                notify_property_changed(ColumnKey);
            }
        }

        public void load(UDEStorage Storage)
        {
            // false means a missing substorage is not created; nothing is loaded then and the
            // current widths stay as they are.
            UDEStorage? pStorage = Storage.get_substorage(this.make_key(), false);
            if (pStorage != null && pStorage.IsValid)
            {
                foreach (string key in pStorage)
                {
                    string value = pStorage.read(key);
                    // Empty values are skipped, but a non-empty value that fails to parse still
                    // becomes Auto through convert.
                    if (!string.IsNullOrEmpty(value))
                    {
                        this[key] = this.convert(value);
                    }
                }
            }
        }

        public void store(UDEStorage Storage)
        {
            // With an empty table the substorage is not even created, so widths stored earlier are
            // left untouched.
            if (0 < m_ColumnWidths.Count)
            {
                UDEStorage? pStorage = Storage.get_substorage(this.make_key(), true);
                if (pStorage != null && pStorage.IsValid)
                {
                    foreach (var columnwidth in m_ColumnWidths)
                    {
                        // Auto widths are not written, and one stored before is removed. On load
                        // they come back as the default anyway.
                        if (!columnwidth.Value.IsAuto)
                        {
                            pStorage.write(columnwidth.Key, this.convert(columnwidth.Value));
                        }
                        else
                        {
                            pStorage.key -= columnwidth.Key;
                        }
                    }
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        private void notify_property_changed(string Property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(Property));
            }
        }

        #endregion

        #region privates

        private System.Windows.Controls.DataGridLengthConverter m_Converter = new DataGridLengthConverter();

        private DataGridLength DefaultColumnWidth = DataGridLength.Auto;
        private Dictionary<string, DataGridLength> m_ColumnWidths = new Dictionary<string, DataGridLength>();

        private string make_key()
        {
            return "ColumnWidth";
        }

        private DataGridLength convert(string Value)
        {
            try
            {
                // Parsing with the invariant culture keeps stored text such as "120" or "Auto"
                // independent of the user's locale; any parse failure falls through to the
                // default.
                return (DataGridLength)m_Converter.ConvertFromInvariantString(null, Value);
            }
            catch { }

            return DefaultColumnWidth;
        }

        private string convert(DataGridLength Value)
        {
            try
            {
                return m_Converter.ConvertToInvariantString(null, Value);
            }
            catch { }

            // This fallback text parses back to Auto on the next load.
            return "Auto";
        }

        #endregion
    }
}
