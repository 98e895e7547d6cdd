/*
 * Fills ClassicPages with the pages of a CpuViewModel data context that have a non-empty Name. The
 * list is rebuilt from scratch each time the data context changes, and the first tab is selected
 * when at least one page passes the filter.
 */
using CpuWin.CpuViewModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace CpuWin.Layouts.Classic
{
    /// <summary>
    /// Procesora reģistru informācijas lapu attēlojums klasiskā izkārtojumā.
    /// </summary>
    public partial class ClassicLayout : UserControl
    {
        #region Konstruktori

        /// <summary>
        /// Izveido jaunu objektu.
        /// </summary>
        public ClassicLayout()
        {
            InitializeComponent();
        } // constructor

        #endregion

        #region Publiskas savdabības

        /// <summary>
        /// Kolekcija, kurā iekļauts izfiltrētais klasiskā izkārtojumā parādāmo procesora reģistru informācijas lapu saraksts.
        /// </summary>
        public ObservableCollection<CpuPageViewModel> ClassicPages
        {
            // The collection is created once and never replaced, so bindings to it stay valid
            // while only its contents are cleared and refilled.
            get;
        }
            = new ObservableCollection<CpuPageViewModel>();

        #endregion

        #region Privātas apstrādes rutīnas

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing first means a data context that is null or not a CpuViewModel leaves the
            // list empty instead of still showing the previous model's pages.
            ClassicPages.Clear();
            if (DataContext is CpuViewModel.CpuViewModel model)
            {
                foreach (CpuViewModel.CpuPageViewModel page in model.Pages)
                {
                    if (is_classic_page(page))
                    {
                        ClassicPages.Add(page);
                    }
                }

                // This is skipped when no page passed the filter, which leaves the current tab
                // selection untouched.
                if (0 < ClassicPages.Count)
                {
                    m_Tabs.SelectedIndex = 0;
                }
            }
        } // OnDataContextChanged

        private bool is_classic_page(CpuPageViewModel Page)
        {
            if (Page == null)
            {
                return false;
            }

            return !string.IsNullOrEmpty(Page.Name);
        } // is_classic_page

        #endregion
    } // class
} // namespace CpuWin.Layouts.Classic
