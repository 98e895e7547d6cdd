/*
 * Builds the view model for a whole CPU window from its layout, with one page model per layout
 * page and one table model per layout table. All pages share one set of register enumerations and
 * the given register cache. load, store, update and Dispose fan out to the children: load and
 * store go to tables first and then pages, while update and Dispose reach only the pages.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CpuWin.Layouts;
using CpuWin.LayoutFile;
using UDENetLib.NetViewSrv;
using UDENetLib.Storage;

namespace CpuWin.CpuViewModel
{
    public class CpuViewModel : ICpuViewModel, System.IDisposable
    {
        public ObservableCollection<CpuTabularModel> Tables { get; } = new ObservableCollection<CpuTabularModel>();
        public ObservableCollection<CpuPageViewModel> Pages { get; } = new ObservableCollection<CpuPageViewModel>();
        public CpuViewModel(CpuWinLayout Layout, CachedRegisterAccess RegisterCache)
        {
            initialize(Layout, RegisterCache);
        }
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public EModelChangedState State
        {
            get => m_State;
            set
            {
                if (m_State != value)
                {
                    m_State = value;
                    notify_property_changed("State");
                }
            }
        }
        public void load(UDEStorage Storage)
        {
            load_tables(Storage);
            load_pages(Storage);
        }

        public void store(UDEStorage Storage)
        {
            store_tables(Storage);
            store_pages(Storage);
        }

        /// <summary>
        /// Refresh goes only to pages, since the table models keep no register values.
        /// </summary>
        public void update()
        {
            foreach (var page in Pages)
            {
                page.update();
            }
        }

        private void notify_property_changed(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void initialize(CpuWinLayout Layout, CachedRegisterAccess RegisterCache)
        {
            // One enumeration set is built from the layout and handed to every page, so all
            // registers resolve enumeration types against the same definitions.
            var enumerations = new CRegisterEnumerations(Layout.Enumerations);
            // A layout without pages or tables simply leaves the matching collection empty.
            if (Layout.Pages != null)
            {
                foreach (var page in Layout.Pages)
                {
                    Pages.Add(new CpuPageViewModel(page, enumerations, RegisterCache));
                }
            }
            if (Layout.Tabular != null)
            {
                foreach (var table in Layout.Tabular)
                {
                    Tables.Add(new CpuTabularModel(table));
                }
            }

        }

        private void load_tables(UDEStorage Storage)
        {
            foreach (CpuTabularModel tabular in Tables)
            {
                tabular.load(Storage);
            }
        }

        private void load_pages(UDEStorage Storage)
        {
            foreach (var page in Pages)
            {
                page.load(Storage);
            }
        }

        private void store_tables(UDEStorage Storage)
        {
            foreach (var tabular in Tables)
            {
                tabular.store(Storage);
            }
        }

        private void store_pages(UDEStorage Storage)
        {
            foreach (var page in Pages)
            {
                page.store(Storage);
            }
        }

        #region
        #region IDisposable Support
        private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Each page is disposed before the collection is cleared, so no page remains
                    // in Pages after disposal.
                    foreach (CpuPageViewModel page in Pages)
                    {
                        page.Dispose();
                    }
                    Pages.Clear();
                }

                // Set even when disposing is false, so a second call does nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        #endregion

        private EModelChangedState m_State;
    }
}
