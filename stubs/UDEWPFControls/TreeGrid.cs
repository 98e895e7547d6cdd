// Stand-in for the debugger's tree grid (UDEWPFControls.CommonControls.TreeGrid): a plain WPF tree
// that shows each item's label and, beside it, one cell for each visible column, each cell drawn
// by the template that TemplateColumnCellTemplateSelector picks for it.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using UDEWPFControls.CommonControls.TreeGrid.UiModel;
using UDEWPFControls.CommonControls.TreeGrid.View;

namespace UDEWPFControls.CommonControls.TreeGrid
{
    public class TreeGridControl : TreeView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(TreeGridModel), typeof(TreeGridControl),
            new PropertyMetadata(null, (Control, e) => ((TreeGridControl)Control).show(e.NewValue as TreeGridModel)));

        public TreeGridControl()
        {
            Style ItemStyle = new Style(typeof(TreeViewItem));
            ItemStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding("SubItems.IsExpanded") { Mode = BindingMode.OneWay }));
            ItemStyle.Setters.Add(new Setter(TreeViewItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.OneWay }));
            ItemContainerStyle = ItemStyle;
        }

        public TreeGridModel Model
        {
            get { return (TreeGridModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public DataTemplateSelector TemplateColumnCellTemplateSelector { get; set; }

        private void show(TreeGridModel Shown)
        {
            ItemsSource = null;
            if (Shown == null)
            {
                return;
            }

            FrameworkElementFactory Row = new FrameworkElementFactory(typeof(StackPanel));
            Row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory Label = new FrameworkElementFactory(typeof(TextBlock));
            Label.SetBinding(TextBlock.TextProperty, new Binding("TreeCell.Label"));
            if (Shown.FirstColumn != null)
            {
                Label.SetValue(WidthProperty, Shown.FirstColumn.Width);
            }
            Row.AppendChild(Label);
            foreach (Column Column in Shown.Columns)
            {
                if (Column.Visible)
                {
                    FrameworkElementFactory Cell = new FrameworkElementFactory(typeof(ContentControl));
                    Cell.SetBinding(ContentControl.ContentProperty, new Binding("TreeCell.Values[" + Column.Key + "]"));
                    Cell.SetValue(ContentControl.ContentTemplateSelectorProperty, TemplateColumnCellTemplateSelector);
                    Cell.SetValue(WidthProperty, Column.Width);
                    Row.AppendChild(Cell);
                }
            }
            ItemTemplate = new HierarchicalDataTemplate() { ItemsSource = new Binding("SubItems"), VisualTree = Row };
            ItemsSource = Shown.ItemsSource;
        }
    }
}

namespace UDEWPFControls.CommonControls.TreeGrid.UiModel
{
    public enum ColumnTemplate
    {
        TREEGRID_TEMPLATE_TEXT,
        TREEGRID_TEMPLATE_RICH_TEXT_EDITOR,
    }

    public class Column
    {
        public string Key { get; set; }
        public string Label { get; set; }
        public ColumnTemplate TemplateType { get; set; }
        public bool Visible { get; set; }
        public double Width { get; set; }
        public bool Sortable { get; set; }
    }

    /// <summary>
    /// FirstColumn shows the tree; Columns the cells beside it.
    /// </summary>
    public class TreeGridModel
    {
        public Column FirstColumn { get; set; }
        public ObservableCollection<Column> Columns { get; } = new ObservableCollection<Column>();
        public ObservableCollection<TreeGridItem> ItemsSource { get; } = new ObservableCollection<TreeGridItem>();
    }
}

namespace UDEWPFControls.CommonControls.TreeGrid.View
{
    public class TreeCell
    {
        public string Label { get; set; }
        /// <summary>
        /// The item's cells, keyed by column key.
        /// </summary>
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();
    }

    public class TreeGridItem
    {
        public TreeGridItem(bool IsSelected)
        {
            this.IsSelected = IsSelected;
        }

        public bool IsSelected { get; }
        public TreeCell TreeCell { get; } = new TreeCell();
        public int Level { get; set; }
        public TreeGridItemCollection SubItems { get; set; }
    }

    public class TreeGridItemCollection : ObservableCollection<TreeGridItem>
    {
        /// <summary>
        /// IsExpanded: the items of this collection are shown under their parent.
        /// </summary>
        public TreeGridItemCollection(bool IsExpanded)
        {
            this.IsExpanded = IsExpanded;
        }

        public bool IsExpanded { get; }
    }
}
