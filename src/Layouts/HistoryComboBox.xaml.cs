/*
 * Editable combo box that keeps a history of accepted values and filters its drop-down by what the
 * user types. Tab or Return commits text that passes NumericValidationRule into the CValueHistory
 * bound as ItemsSource; otherwise the bound Text is pulled back from its source. Ordinary keys
 * narrow the list to items starting with the typed text. OnPreviewKeyDown records the text in
 * PreviousFilterItem so OnKeyUp can tell whether the key changed it, and CurrentFilterItem carries
 * the text to the predicate attached to the source's default view. Leaving the box clears the
 * filter and restores the source value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using CpuWin.Converter;

namespace CpuWin.Layouts
{
    // <summary>
    // Lógica de interacción para HistoryComboBox.xaml
    // </summary>
    public partial class HistoryComboBox : ComboBox
    {
        /// <summary>
        /// Shortest typed text that triggers filtering, and the default of 0 makes every change
        /// filter. Example with 3: typing "0x" leaves the list unfiltered, "0x1" filters it, and
        /// clearing back to empty refreshes it to show everything.
        /// </summary>
        public static readonly DependencyProperty MinimumSearchLengthProperty = DependencyProperty.Register(nameof(MinimumSearchLength), typeof(int), typeof(HistoryComboBox), new UIPropertyMetadata(0));
        public int MinimumSearchLength {
            get { return (int)GetValue(MinimumSearchLengthProperty); }
            set { SetValue(MinimumSearchLengthProperty, value); }
        }

        /// <summary>
        /// Text as it was when the last key went down, compared in OnKeyUp.
        /// </summary>
        private string PreviousFilterItem = string.Empty;
        /// <summary>
        /// Text the filter predicate matches against; when it is empty, every non-empty item shows.
        /// </summary>
        private string CurrentFilterItem = string.Empty;

        public HistoryComboBox()
        {
            InitializeComponent();
        }

        // Keystroke Handling ////////////////////////////////////////////////////////////////////////
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key) {
            case Key.Tab:
            case Key.Return:
                // Commit keys do not reach the base handler, and invalid text is replaced by the
                // bound source value instead of being kept.
                IsDropDownOpen = false;
                string input = UserInput;
                if (input_is_valid(input)) {
                    history_push_front(input);
                }
                else {
                    revert_to_source_value();
                }
                break;
            case Key.Escape:
                IsDropDownOpen = false;
                // Setting SelectedIndex to -1 drops the highlighted item before the text is
                // restored from the source.
                SelectedIndex = -1;
                revert_to_source_value();
                break;
            case Key.Down:
                // The drop-down opens first, and then the base handler moves the selection within
                // it.
                IsDropDownOpen = true;
                base.OnPreviewKeyDown(e);
                break;
            default:
                base.OnPreviewKeyDown(e);
                break;
            }
            // Runs for every key, before the typed character reaches the text box, so OnKeyUp
            // compares against the text from before the key.
            PreviousFilterItem = UserInput;
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            switch (e.Key) {
            case Key.Tab:
            case Key.Return:
                // After a commit the filter is cleared, so the next drop-down shows the whole
                // history.
                filter_clear();
                break;
            case Key.Up:
            // Arrow keys move through the list and must not refilter it.
            case Key.Down:
                break;
            default:
                string skey = UserInput;
                CurrentFilterItem = skey;
                if (skey != PreviousFilterItem) {
                    if (skey.Length == 0 || skey.Length >= MinimumSearchLength) {
                        TextBox input_box = EditableTextBox;
                        if (input_box != null) {
                            // The caret and selection are saved and put back so that refreshing
                            // the view and opening the drop-down leave the user's editing position
                            // where it was.
                            int cpoint = input_box.SelectionStart;
                            int cselect = input_box.SelectionLength;
                            filter_refresh();
                            IsDropDownOpen = true;
                            input_box.SelectionStart = cpoint;
                            input_box.SelectionLength = cselect;
                        }
                    }
                }
                base.OnKeyUp(e);
                break;
            }
        }
        private void ComboBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            filter_clear();
            // Setting SelectedIndex to -1 and then back forces a real change, so the saved item is
            // applied again even when the index itself is unchanged.
            int saved_selection = SelectedIndex;
            revert_to_source_value();
            SelectedIndex = -1;
            SelectedIndex = saved_selection;
        }

        // Filter ////////////////////////////////////////////////////////////////////////////////////
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (newValue != null) {
                // The predicate is attached to the collection's default view, which WPF shares
                // among controls bound to the same collection. Detaching it from the old source
                // stops it from filtering a list this box no longer shows.
                ICollectionView view = CollectionViewSource.GetDefaultView(newValue);
                view.Filter += filter_predicate;
            }
            if (oldValue != null) {
                ICollectionView view = CollectionViewSource.GetDefaultView(oldValue);
                view.Filter -= filter_predicate;
            }
            base.OnItemsSourceChanged(oldValue, newValue);
        }
        private void filter_refresh()
        {
            if (ItemsSource != null) {
                CollectionViewSource.GetDefaultView(ItemsSource).Refresh();
            }
        }
        private void filter_clear()
        {
            CurrentFilterItem = string.Empty;
            filter_refresh();
        }
        /// <summary>
        /// Case-insensitive prefix match on the typed text, which a commit or leaving the box
        /// clears. For example, input "0x1" shows "0X1F" and "0x10" but not "10". Empty items are
        /// always hidden, and empty input shows every other item.
        /// </summary>
        private bool filter_predicate(object value)
        {
            bool show = false;
            string svalue = value.ToString().ToLower();
            string input = CurrentFilterItem?.ToLower();
            if (string.IsNullOrEmpty(svalue))
                show = false;
            else if (string.IsNullOrEmpty(input))
                show = true;
            else
                show = svalue.StartsWith(input);
            return show;
        }
        private void history_push_front(string NewEntry)
        {
            if (!string.IsNullOrEmpty(NewEntry)) {
                // Only a CValueHistory source is updated. After push_front the entry sits at index
                // 0, whether it was new or moved, so selecting index 0 selects it.
                CValueHistory history = ItemsSource as CValueHistory;
                if (history != null) {
                    history.push_front(NewEntry);
                    SelectedIndex = 0;
                }
            }
        }

        // Helpers ///////////////////////////////////////////////////////////////////////////////////
        private bool input_is_valid(string Input)
        {
            return new NumericValidationRule().Validate(Input, null).IsValid;
        }
        private void revert_to_source_value()
        {
            // UpdateTarget copies the current source value into Text, discarding the typed text;
            // when Text has no binding, nothing happens.
            BindingExpressionBase sourceBindingExpression = BindingOperations.GetBindingExpressionBase(this, TextProperty);
            if (sourceBindingExpression != null) {
                sourceBindingExpression.UpdateTarget();
            }
        }
        private void hide_toggle_button()
        {
            collapse_toggle_button();
            collapse_second_column();
        }
        private void forward_contextmenu()
        {
            TextBox input_box = EditableTextBox;
            if (input_box != null) {
                // The combo box's own context menu is placed on the inner text box so that it
                // appears when the text is right-clicked.
                input_box.ContextMenu = ContextMenu;
            }
        }
        private void clear_editbox_margin()
        {
            TextBox input_box = EditableTextBox;
            if (input_box != null) {
                input_box.Margin = new Thickness(0);
            }
        }
        private void collapse_toggle_button()
        {
            // Template parts are looked up by name, and if the template lacks one, that step does
            // nothing.
            if (GetTemplateChild("toggleButton") is ToggleButton element) {
                element.Visibility = Visibility.Collapsed;
            }
        }
        private void collapse_second_column()
        {
            if (GetTemplateChild("2_T") is System.Windows.Controls.ColumnDefinition element) {
                element.MinWidth = 0;
                element.Width = new System.Windows.GridLength(0);
            }
        }
        /// <summary>
        /// This is null until the template has been applied, and UserInput is then null too.
        /// </summary>
        protected TextBox EditableTextBox => GetTemplateChild("PART_EditableTextBox") as TextBox;
        protected string UserInput => EditableTextBox?.Text;
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            hide_toggle_button();
            forward_contextmenu();
        }
    }
}
