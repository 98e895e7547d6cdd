using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Markup;
using CpuWin.CpuViewModel;

namespace CpuWin.Layouts.Classic
{
   /// <summary>Interaction logic for ClassicGroup.xaml</summary>
   public partial class ClassicGroup : UserControl
   {
      /// <summary>The column width considered while showing information (may be null).</summary>
      private ColumnWidthModel m_ColumnWidth = null;

      public ClassicGroup()
      {
         this.InitializeComponent();
      }

      private void Grid_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
      {
         // Bindings are cleared before the model is swapped. Then the model is attached before new
         // bindings are made, because each binding captures m_ColumnWidth as its source when
         // created.
         detach_column_width_binding();
         detach_column_width_model();

         attach_column_width_model(DataContext as CpuGroupViewModel);
         attach_column_width_binding();
      }

      /// <summary>Destroys the width binding.</summary>
      private void detach_column_width_binding()
      {
         if (m_Grid != null)
         {
            foreach (DataGridColumn Column in m_Grid.Columns)
            {
               BindingOperations.ClearBinding(Column, DataGridColumn.WidthProperty);
            }
         }
      }
      /// <summary>Creates the width binding.</summary>
      private void attach_column_width_binding()
      {
         // Without a group model the columns stay unbound after the clear above.
         if ((m_Grid != null) && (m_ColumnWidth != null))
         {
            foreach (DataGridColumn Column in m_Grid.Columns)
            {
               // The header text is the key into the width model, e.g. "Register" gives path
               // "[Register]".
               BindingOperations.SetBinding(Column, DataGridColumn.WidthProperty, create_binding(Column.Header as String));
            }
         }
      }

      /// <summary>Creates a width property binding.</summary>
      /// <param name="ColumnName">The column to bind the width of.</param>
      /// <returns>A binding mapping column width to the model property for the column.</returns>
      private BindingBase create_binding(String ColumnName)
      {
         return new Binding("[" + ColumnName + "]")
         {
            Source = m_ColumnWidth,
            Mode = BindingMode.TwoWay
         };
      }

      /// <summary>Destroys the column widths.</summary>
      private void detach_column_width_model()
      {
         m_ColumnWidth = null;
      }
      /// <summary>Creates the column widths to be used.</summary>
      /// <param name="Model">The model providing the widths.</param>
      private void attach_column_width_model(CpuGroupViewModel Model)
      {
         if (Model != null)
         {
            m_ColumnWidth = Model.ColumnWidth;
         }
      }
   }
}
