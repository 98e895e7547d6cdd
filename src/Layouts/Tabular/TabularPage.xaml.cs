using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using CpuWin.CpuViewModel;

using System;

namespace CpuWin.Layouts.Tabular
{
   /// <summary>Interaction logic for TabularPage.xaml</summary>
   public partial class TabularPage : UserControl
   {
      /// <summary>The column width considered while showing information (may be null).</summary>
      private ColumnWidthModel m_ColumnWidth = null;

      public TabularPage()
      {
         this.InitializeComponent();
      }

      private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         // Clear first, so a new table does not append its columns to the previous ones. A
         // non-table context then leaves an empty grid with no width source.
         finalize_columns();
         initialize_columns(DataContext as TabularDataTable);
      }

      /// <summary>Destroys entries to be shown.</summary>
      private void finalize_columns()
      {
         finalize_column_width();
         m_Tabular?.Columns?.Clear();
      }

      /// <summary>Destroys the column widths.</summary>
      private void finalize_column_width()
      {
         m_ColumnWidth = null;
      }

      /// <summary>Creates columns to be shown.</summary>
      /// <param name="Table">The table to generate columns from.</param>
      private void initialize_columns(TabularDataTable Table)
      {
         if (Table != null)
         {
            // This must come before the columns are created. Each width binding captures
            // m_ColumnWidth as its source when it is built, and later changes of the field do not
            // reach it.
            initialize_column_width(Table);
            // FindResource throws when the key is missing. A resource of another type becomes a
            // null template.
            initialize_columns(Table, FindResource("ude.datatemplate.gridcolumn.entries") as DataTemplate);
         }
      }

      /// <summary>Initializes the columns while taking templating into account.</summary>
      /// <param name="Table">The table to generate columns from.</param>
      /// <param name="ContentTemplate">The datatemplate to use for obtaining the column content.</param>
      private void initialize_columns(TabularDataTable Table, DataTemplate ContentTemplate)
      {
         foreach (String ColumnHeader in Table.Columns)
         {
            m_Tabular.Columns.Add(new_column(ColumnHeader, ContentTemplate));
         }
      }

      /// <summary>Attaches columns widths to the table.</summary>
      /// <param name="Table">The table whose columns are to be considered.</param>
      private void initialize_column_width(TabularDataTable Table)
      {
         if (Table != null)
         {
            m_ColumnWidth = Table.ColumnWidth;
         }
      }

      /// <summary>Creates a new column.</summary>
      /// <param name="ColumnHeader">The header text for the column.</param>
      /// <param name="ContentTemplate">The template to shows column entries with.</param>
      /// <returns>A column with header ColumnHeader incorporating ContentTemplate.</returns>
      private DataGridTemplateColumn new_column(String ColumnHeader, DataTemplate ContentTemplate)
      {
         DataGridTemplateColumn Column = new DataGridTemplateColumn()
         {
            CellTemplate = ContentTemplate,
            CellStyle = FindResource("ude.style.datagrid.cell") as Style,
            Header = ColumnHeader
         };

         // bind width to model width
         BindingOperations.SetBinding(Column, DataGridTemplateColumn.WidthProperty, create_binding(ColumnHeader));

         return Column;
      }

      /// <summary>Creates a width property binding.</summary>
      /// <param name="ColumnName">The column to bind the width of.</param>
      /// <returns>A binding mapping column width to the model property for the column.</returns>
      private BindingBase create_binding(String ColumnName)
      {
         // Indexer path on the width model. For example, header "Value" gives path "[Value]",
         // which binds to ColumnWidth["Value"]. Two-way, so a resize by the user is written back
         // to the model.
         return new Binding("[" + ColumnName + "]")
         {
            Source = m_ColumnWidth,
            Mode = BindingMode.TwoWay
         };
      }
   }
}
