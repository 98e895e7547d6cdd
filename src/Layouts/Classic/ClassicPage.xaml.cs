using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using CpuWin.CpuViewModel;

namespace CpuWin.Layouts.Classic {
    /// <summary>
	/// Interaction logic for ClassicPage.xaml
	/// </summary>
	public partial class ClassicPage : UserControl {
        public ObservableCollection<CpuGroupViewModel> ClassicGroups { get; private set; } = new ObservableCollection<CpuGroupViewModel>();

        public ClassicPage() {
            InitializeComponent();
        }

        /// <summary>
        /// A data context that is not a page leaves the previous groups in place.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            CpuPageViewModel PageModel = this.DataContext as CpuPageViewModel;
            
            if (null != PageModel) {
                m_Groups.ItemsSource = PageModel.Groups;
            }
        }
    }
}
