/*
 * Hosts a tree grid whose model is a HierarchicalDataTree built from the control's DataContext
 * when that DataContext is a CpuWin.CpuViewModel.CpuViewModel. Each DataContext change first
 * clears Root and then builds a new tree, and bindings to Root and TreeModel are notified at each
 * step. The constructor only sets the grid's cell template selector from a resource.
 */
using System.Windows;
using System.Windows.Controls;

using UDEWPFControls.CommonControls.TreeGrid;
using UDEWPFControls.CommonControls.TreeGrid.UiModel;

using UDENetLib.Storage;

using CpuWin.LayoutFile;
using CpuWin.CpuViewModel;
using UDENetLib;

namespace CpuWin.Layouts.Hierarchical
{
    /// <summary>
    /// Interaction logic for HierarchicalLayout.xaml
    /// </summary>
    public partial class HierarchicalLayout : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region constructor/setup

        private HierarchicalDataTree m_Root;

        public HierarchicalLayout()
        {
            InitializeComponent();

            // This runs after InitializeComponent, because m_TreeGridView is created there.
            initialize(m_TreeGridView);
        }

        public TreeGridModel TreeModel
        {
            // This value comes from Root and has no field of its own, so the Root setter raises
            // its change as well.
            get { return (m_Root != null) ? m_Root.TreeModel : null; }
        }

        public HierarchicalDataTree Root
        {
            get { return m_Root; }
            set
            {
                if (m_Root != value)
                {
                    m_Root = value;
                    notify_property_changed("Root");
                    notify_property_changed("TreeModel");
                }
            }
        }

        #endregion

        #region events

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing first means that a DataContext which is not a CpuViewModel leaves Root null
            // instead of still showing the old tree.
            this.finalize();

            CpuWin.CpuViewModel.CpuViewModel? model = this.DataContext as CpuWin.CpuViewModel.CpuViewModel;
            initialize(model);
        }

        #endregion


        #region initialization

        private void finalize()
        {
            this.Root = null;
        }

        private void initialize(CpuWin.CpuViewModel.CpuViewModel Model)
        {
            // The as-cast in the caller yields null for any other DataContext type, so nothing is
            // built in that case.
            if (Model == null)
                return;

            this.Root = new HierarchicalDataTree(Model);
        }

        private void initialize(TreeGridControl TreeGrid)
        {
            initialize_celltemplate_selector(TreeGrid);
        }

        private void initialize_celltemplate_selector(TreeGridControl TreeGrid)
        {
            // WPF's FindResource throws when the key is not found in the resource lookup; the
            // as-cast gives null if the resource is not a DataTemplateSelector.
            TreeGrid.TemplateColumnCellTemplateSelector = this.FindResource("ude.control.cpuwin.layoutselector") as System.Windows.Controls.DataTemplateSelector;
        }

        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        private void notify_property_changed(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
            }
        }

        #endregion
    }
}
