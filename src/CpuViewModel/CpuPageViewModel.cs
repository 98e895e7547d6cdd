/*
 * Turns a layout page into a name, a list of tabular entries split from one semicolon-separated
 * string, and a collection of group view models. Persistence nests storage. A page substorage
 * keyed from the page name holds one substorage per group, keyed by the group's position in
 * Groups. Each group then loads or stores its registers and column widths there. load never
 * creates substorages, so a page or group with nothing saved keeps its current values, while store
 * creates them as needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using UDENetLib;
using UDENetLib.NetViewSrv;
using UDENetLib.Storage;

using CpuWin.Layouts;
using CpuWin.LayoutFile;

namespace CpuWin.CpuViewModel
{
    public class CpuPageViewModel : System.ComponentModel.INotifyPropertyChanged, ICpuViewModel, System.IDisposable
    {
        #region CpuPageViewModel

        public string Name { get; }
        /// <summary>
        /// Filled once in the constructor; it is a plain list, so later additions would not notify
        /// a bound view.
        /// </summary>
        public List<string> Tabular { get; } = new List<string>();
        public ObservableCollection<CpuGroupViewModel> Groups { get; } = new();


        public CpuPageViewModel(Page Page, CRegisterEnumerations Enumerations, CachedRegisterAccess RegisterCache)
        {
            this.Name = Page.Name;

            initialize_tabular(Page.Tabular);
            initialize_groups(Page.Groups, Enumerations, RegisterCache);
        }
        #endregion

        #region ICpuViewModel

        public EModelChangedState State
        {
            get { return m_State; }
            set
            {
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
            // false means that when no page has been saved yet, the call just returns without
            // loading anything.
            UDEStorage? pStorage = get_page_storage(Storage, false);
            if (pStorage != null && pStorage.IsValid)
            {
                // The index counts positions in Groups, not in Page.Groups, so null groups skipped
                // at construction take no index: with groups A, null, B the keys are built from
                // Group_0 for A and Group_1 for B.
                uint index = 0;
                foreach (CpuGroupViewModel group in Groups)
                {
                    // index is incremented even when a group has no saved substorage, so later
                    // groups still read their own keys.
                    UDEStorage? pGroupStorage = get_group_storage(pStorage, index++, false);
                    if (pGroupStorage != null && pGroupStorage.IsValid)
                    {
                        group.load(pGroupStorage);
                    }
                }
            }
        }

        public void store(UDEStorage Storage)
        {
            // true creates the page and group substorages on the first store, so the next load
            // finds them.
            UDEStorage? pStorage = get_page_storage(Storage, true);
            if (pStorage != null && pStorage.IsValid)
            {
                uint index = 0;
                foreach (CpuGroupViewModel group in Groups)
                {
                    UDEStorage? pGroupStorage = get_group_storage(pStorage, index++, true);
                    if (pGroupStorage != null && pGroupStorage.IsValid)
                    {
                        group.store(pGroupStorage);
                    }
                }
            }
        }

        #endregion

        #region publics

        public void update()
        {
            foreach (CpuGroupViewModel group in Groups)
            {
                group.update();
            }
        }
        #endregion

        #region privates

        private void initialize_tabular(string PageTabular)
        {
            if (string.IsNullOrEmpty(PageTabular))
                return;

            // Empty pieces are dropped: "A;;B;" yields A and B.
            var tabulars = PageTabular.Split(';');
            foreach (string tabular in tabulars)
            {
                if (!string.IsNullOrEmpty(tabular))
                {
                    Tabular.Add(tabular);
                }
            }
        }

        private void initialize_groups(Group[]? Groups, CRegisterEnumerations Enumerations, CachedRegisterAccess RegisterCache)
        {
            // A page without groups leaves Groups empty instead of failing.
            if (Groups == null)
                return;

            foreach (Group? group in Groups)
            {
                if (group != null)
                {
                    this.Groups.Add(new CpuGroupViewModel(group, Enumerations, RegisterCache));
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler? PropertyChanged;
        private void notify_property_changed(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        #endregion

        #region persistance

        private UDEStorage? get_page_storage(UDEStorage Storage, bool force_create)
        {
            return Storage.get_substorage(make_key(), force_create);
        }

        private UDEStorage? get_group_storage(UDEStorage Storage, uint index, bool force_create)
        {
            return Storage.get_substorage(make_key(index), force_create);
        }

        private string make_key()
        {
            // The page key is built from Name, so the stored data follows the page's name and not
            // its position.
            return CpuWinStorageKeys.make_storage_key("Page_" + Name);
        }

        private string make_key(uint index)
        {
            // The text passed in depends only on the position, so reordering groups in the layout
            // makes saved data load into different groups.
            return CpuWinStorageKeys.make_storage_key("Group_" + index.ToString());
        }

        #endregion

        #region IDisposable

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // initialize_groups never adds null, so the check here only guards the call.
                    foreach (CpuGroupViewModel group in Groups)
                    {
                        if (group != null)
                            group.Dispose();
                    }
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
