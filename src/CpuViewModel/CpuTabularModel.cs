/*
 * Exposes one table definition from the layout to the view and persists only its column widths,
 * keyed by the table name. State always reads Unchanged and ignores assignments, and the update
 * and Dispose methods do nothing.
 */
using System.ComponentModel;
using CpuWin.LayoutFile;
using UDENetLib.NetViewSrv;
using UDENetLib.Storage;

namespace CpuWin.CpuViewModel
{
    public class CpuTabularModel : INotifyPropertyChanged, ICpuViewModel, System.IDisposable
    {
        public ColumnWidthModel ColumnWidth { get; } = new ColumnWidthModel();
        public CpuTabularModel(Tabular Tabular)
        {
            m_Tabular = Tabular;
        }
        public string Name => m_Tabular.Name;
        public RowsDefinition Rows => m_Tabular.Rows;
        public ColumnsDefinition Columns => m_Tabular.Columns;

        public EModelChangedState State
        {
            get => EModelChangedState.Unchanged; set {}  // nothing to do
        }
        public void load(UDEStorage Storage)
        {
            // Passing false and checking for null or an invalid storage means a table with no
            // saved widths keeps its current ColumnWidth values.
            UDEStorage TabularStorage = Storage.get_substorage(make_key(), false);
            if (TabularStorage != null && TabularStorage.IsValid)
            {
                ColumnWidth.load(TabularStorage);
            }
        }
        public void store(UDEStorage Storage)
        {
            UDEStorage TabularStorage = Storage.get_substorage(make_key());
            if ( TabularStorage != null && TabularStorage.IsValid)
            {
                ColumnWidth.store(TabularStorage);
            }
        }

        public void update(string register_only)
        {
        }

        public void update()
        {
        }

        private void notify_property_changed(string Property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Property));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {
        }

        private string make_key()
        {
            // Tables with the same name share a storage entry.
            return CpuWinStorageKeys.make_storage_key("Tabular_" + Name);
        }

        private Tabular m_Tabular;
    }
}
