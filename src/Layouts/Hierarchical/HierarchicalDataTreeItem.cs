using CpuWin.CpuViewModel;
using System.Collections.ObjectModel;
using UDEWPFControls.CommonControls.TreeGrid.View;

namespace CpuWin.Layouts.Hierarchical
{
    /// <summary>
    /// Hierarhiskajā izkārtojumā izmantojamā koka elementa apraksts.
    /// </summary>
    public class HierarchicalDataTreeItem
    {
        #region Konstruktori

        /// <summary>
        /// Izveido jaunu koka elementa objektu, kurā nav lietotāja informācijas iekļauta.
        /// </summary>
        /// <param name="Name">koka elementa vārds</param>
        /// <param name="Level">koka elementa līmeņa norāde</param>
        public HierarchicalDataTreeItem(string Name, int Level)
        {
            // Name and Level must be set before initialize, which copies them into TreeGridItem.
            this.Name = Name;
            this.Level = Level;
            // Items is still empty here, so the initial SubItems collection is empty; it is filled
            // through the handler below.
            initialize();
            Items.CollectionChanged += Items_CollectionChanged;
        } // constructor

        /// <summary>
        /// Izveido jaunu koka elementa objektu, kurā iekļauta lietotāja informācija.
        /// </summary>
        /// <param name="Name">koka elementa vārds</param>
        /// <param name="Level">koka elementa līmeņa norāde</param>
        /// <param name="Register">lietotāja reģistra informācija</param>
        public HierarchicalDataTreeItem(string Name, int Level, CpuRegisterViewModel Register)
        {
            this.Name = Name;
            this.Level = Level;
            // The register is set before initialize so that it is stored under the "Value" key of
            // the cell.
            this.Register = Register;
            initialize();
            Items.CollectionChanged += Items_CollectionChanged;
        } // constructor

        #endregion

        #region Publiskas savdabības

        /// <summary>
        /// Koka elementa līmenis.
        /// </summary>
        public int Level
        {
            // Changing Level after construction does not update TreeGridItem.Level, which is
            // copied only in initialize.
            get;set;
        } = 0;

        /// <summary>
        /// Koka elementa vārds.
        /// </summary>
        public string Name
        {
            get;
        }
            = string.Empty;

        /// <summary>
        /// Reģistra apraksts, ja koka elements attēlo reģistru.
        /// </summary>
        public CpuRegisterViewModel Register
        {
            get;
        }
            = null;

        /// <summary>
        /// Apakšelementu saraksts.
        /// </summary>
        public ObservableCollection<HierarchicalDataTreeItem> Items
        {
            get;
        }
            = new ObservableCollection<HierarchicalDataTreeItem>();

        /// <summary>
        /// Savienotais koka elements.
        /// </summary>
        public TreeGridItem TreeGridItem
        {
            // The item is created when the object is, so initialize can fill it before the
            // constructor body runs. Replacing it later would drop the link to the parent's
            // SubItems.
            get;set;
        }
            = new TreeGridItem(false);

        #endregion

        #region Privātās apstrādes rutīnas

        private void initialize()
        {
            TreeGridItem.TreeCell.Label = Name;
            if (Register != null)
            {
                // The key "Value" matches the Value column defined in HierarchicalDataTree.
                TreeGridItem.TreeCell.Values.Add("Value", Register);
            }
            TreeGridItem.Level = Level;
            TreeGridItem.SubItems = create_children();
        } // initialize

        private TreeGridItemCollection create_children()
        {
            // A new collection is built on every call, so each sub-item appears once in the order
            // of Items.
            TreeGridItemCollection collection = new TreeGridItemCollection(true);
            foreach (HierarchicalDataTreeItem item in Items)
            {
                collection.Add(item.TreeGridItem);
            }

            return collection;
        } // create_children

        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any change to Items, including a single Add, replaces SubItems with a fresh copy, so
            // the grid children always mirror Items.
            TreeGridItem.SubItems = create_children();
        } // Items_CollectionChanged

        #endregion
    } // class
} // namespace CpuWin.Layouts.Hierarchical
