/*
 * Builds one view model for each register item of a layout group and passes load, store, update
 * and Dispose on to each of them in list order. The group's column widths live in a
 * ColumnWidthModel. It is loaded and stored in the same storage object the registers use, after
 * them. State is a notifying property that this class never sets itself.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using UDENetLib;
using UDENetLib.NetViewSrv;
using UDENetLib.Storage;

using CpuWin.Layouts;
using CpuWin.LayoutFile;

namespace CpuWin.CpuViewModel
{
    public class CpuGroupViewModel : System.ComponentModel.INotifyPropertyChanged, ICpuViewModel, System.IDisposable
    {
        #region CpuGroupViewModel

        /// <summary>
        /// 32 is only the initializer; the constructor always overwrites it with the group's width.
        /// </summary>
        public uint Width { get; } = 32;
        public ObservableCollection<CpuRegisterViewModel> Register { get; } = new();
        public ColumnWidthModel ColumnWidth { get; } = new ColumnWidthModel();

        #endregion

        #region constructor

        public CpuGroupViewModel(Group Group, CRegisterEnumerations Enumerations, CachedRegisterAccess RegisterCache)
        {
            // This must run before the registers are built, because each one is given this.Width.
            Width = Group.Width;

            // add group registers ..

            if (Group.Items != null)
            {
                // Null entries are skipped, so Register can hold fewer entries than Group.Items.
                foreach (Item? item in Group.Items)
                {
                    if (item != null)
                    {
                        Register.Add(new CpuRegisterViewModel(item, Enumerations, RegisterCache, this.Width));
                    }

                }
            }
        }

        #endregion

        #region ICpuViewModel

        public EModelChangedState State
        {
            get { return m_State; }
            set
            {
                // An event is raised only on an actual change, so assigning the same state twice
                // notifies once.
                if (m_State != value)
                {
                    m_State = value;
                    notify_property_changed("State");
                }
            }
        }

        private EModelChangedState m_State;

        #endregion

        #region persitance

        public void load(UDEStorage Storage)
        {
            foreach (CpuRegisterViewModel register in Register)
            {
                // Every register receives the same storage object the group was given; the page
                // hands each group its own substorage.
                register.load(Storage);
            }

            ColumnWidth.load(Storage);
        }

        public void store(UDEStorage Storage)
        {
            foreach (CpuRegisterViewModel register in Register)
            {
                register.store(Storage);
            }

            // Column widths are written after the registers into the same storage, under their own
            // "ColumnWidth" substorage.
            ColumnWidth.store(Storage);
        }

        #endregion

        #region publics

        public void update()
        {
            foreach (CpuRegisterViewModel register in Register)
            {
                register.update();
            }
        }
        #endregion

        #region privates

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler? PropertyChanged;
        private void notify_property_changed(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        #endregion

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// disposedValue turns repeated calls into no-ops; registers are disposed first and then
        /// removed, so views bound to the collection drop them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (CpuRegisterViewModel register in Register)
                    {
                        register.Dispose();
                    }
                    Register.Clear();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion
    }
}
