/*
 * Turns each table of a CpuViewModel into a TabularDataTable listed in TabularPages. It also
 * supplies a converter that resolves a data grid cell to the register stored in its row under the
 * column's header text. Tables are rebuilt whenever the data context changes, and a table whose
 * construction throws is left out without affecting the others.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using CpuWin.CpuViewModel;
using CpuWin.Layouts.Tabular;

namespace CpuWin.Layouts.Tabular {
    [ValueConversion(typeof(DataGridCell), typeof(CpuRegisterViewModel))]
    public class DataGridCellConverter : IValueConverter {
        public DataGridCellConverter() {

        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            try {
                DataGridCell Cell = value as DataGridCell;

                if (null != Cell) {
                    TabularDataRow Row = Cell.DataContext as TabularDataRow;

                    if (null != Row) {
                        DataGridColumn Column = Cell.Column;

                        if (null != Column) {
                            // The header text serves as the column key, so it must match a column
                            // name of the layout. A non-string header or an unknown name throws,
                            // and that ends in the catch below.
                            CpuRegisterViewModel RegisterModel = Row[Column.Header as string];

                            if (null != RegisterModel) {
                                return RegisterModel;
                            }
                        }
                    }
                }
            } catch {
                //
                // Drop exceptions
                //

            }

            // This is returned for empty cells and for every failure, so the binding leaves its
            // target unchanged.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return Binding.DoNothing;
        }
    }

    /// <summary>
	/// Interaction logic for TabularLayout.xaml
	/// </summary>
	public partial class TabularLayout : UserControl {
        public ObservableCollection<TabularDataTable> TabularPages { get; private set; } = new ObservableCollection<TabularDataTable>();

        public TabularLayout() {
            InitializeComponent();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Clearing first means a null or non-CpuViewModel data context shows no tables at all.
            TabularPages.Clear();
            initialize_tabular(this.DataContext as CpuViewModel.CpuViewModel);

            if (0 < TabularPages.Count) {
                m_Tabs.SelectedIndex = 0;
            }
        }

        private void initialize_tabular(CpuViewModel.CpuViewModel Model) {
            if (null == Model) {
                return;
            }

            foreach (CpuTabularModel Tabular in Model.Tables) {
                try {
                    TabularPages.Add(new TabularDataTable(Tabular, Model.Pages));
                }
                catch {
                    //
                    // Drop
                    //

                }
            }
        }
    }

}
