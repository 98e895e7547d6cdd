using System;
using System.Windows.Controls;
using CpuWin.CpuViewModel;

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Input;

using System.ComponentModel;
using System.Windows.Threading;
using CpuWin.Converter;
using UDENetLib;

namespace CpuWin.Layouts
{
   /// <summary>Interaction logic for RegisterEntryNumeric.xaml</summary>
   public partial class RegisterEntryNumeric : UserControl, INumericInformationProvider, INotifyPropertyChanged
   {
      /// <summary>
      ///  The cpu register view model; may be null.
      ///  The container for a UDENetCOMLib.UDELib.Register.
      /// </summary>
      private CpuRegisterViewModel m_RegisterModel = null;

      /// <summary>The register name; may be null.</summary>
      private string m_EntryName = "";
      /// <summary>A tooltip containing the register ID; may be null.</summary>
      private string m_Tooltip = "";

      public RegisterEntryNumeric()
      {
         this.InitializeComponent();
      }

      public ERegisterFormat Format
      {
         // Without a model, the format reads as Default and assignments are ignored.
         get { return (m_RegisterModel != null ? m_RegisterModel.Format : ERegisterFormat.Default); }
         set { if (m_RegisterModel != null) m_RegisterModel.Format = value; }
      }

      /// <summary>
      ///  Gets the name of the register entry.
      ///  EntryName is derived from the register name.
      /// </summary>
      public string EntryName
      {
         get { return m_EntryName; }
         private set
         {
            // Raises the change notification only when the value really differs.
            if (m_EntryName != value)
            {
               m_EntryName = value;
               notify_property_changed("EntryName");
            }
         }
      }

      /// <summary>
      ///  Gets the tooltip of the register entry.
      ///  EntryTooltip reflects the register ID.
      /// </summary>
      public string EntryTooltip
      {
         get { return m_Tooltip; }
         private set
         {
            if (m_Tooltip != value)
            {
               m_Tooltip = value;
               notify_property_changed("EntryTooltip");
            }
         }
      }

      /// <summary>Gets or sets the register entry value.</summary>
      public Object EntryValue
      {
         // Reads as null while the entry is in the Error state, and also when there is no model or
         // no accessor.
         get { return (EntryState == EModelChangedState.Error) ? null : m_RegisterModel?.RegisterAccessor?.Value; }
         set
         {
            // A write that throws puts the entry into Error, so the getter then yields null.
            // Without an accessor the write is dropped and the state stays as it was.
            try
            {
               UDENetLib.NetViewSrv.MaskedRegisterAccess Accessor = m_RegisterModel?.RegisterAccessor;

               if (Accessor != null)
               {
                  Accessor.Value = value;
                  // Set only after the accessor accepted the value.
                  EntryState = EModelChangedState.Modified;
               }
            }
            catch { EntryState = EModelChangedState.Error; }
         }
      }

      /// <summary>The model witness the state of the register entry.</summary>
      public EModelChangedState EntryState
      {
         // With no model attached, the entry reports Unchanged.
         get { return m_RegisterModel?.State ?? EModelChangedState.Unchanged; }
         private set { if (m_RegisterModel != null) m_RegisterModel.State = value; }
      }

      /// <inheritdoc/>
      public uint BitWidth
      {
         get
         {
            // Both checks and the read use this one local reference.
            CpuRegisterViewModel Model = m_RegisterModel;

            if (Model == null)
               return 0U;
            if (Model.RegisterAccessor == null)
               return 0U;

            // Yields 0 when no model or no accessor is attached.
            return Model.RegisterAccessor.Length;
         }
      }

      /// <inheritdoc/>
      public CValueHistory History { get { return m_RegisterModel?.History; } }

      #region // INotifyPropertyChanged
      /// <summary>Implementation of the INotifyPropertyChanged interface.</summary>
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>Indicates that one dependency property has changed.</summary>
      /// <param name="Property">The signature of the dependency property which has changed.</param>
      private void notify_property_changed(String Property)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Property));
      }
      private void notify_every_property_changed()
      {
         // An empty property name tells WPF bindings that every property of this object may have
         // changed.
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(""));
      }
      #endregion

      #region // datacontext handling
      /// <summary>Occurs when register entry data context is changed.</summary>
      private void OnDataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
      {
         // This runs before the field is replaced, so it resets the state of the model being
         // detached.
         EntryState = EModelChangedState.Unchanged;

         if (m_RegisterModel != null)
         {
            // Unsubscribe first so the previous model no longer pushes notifications into this
            // control.
            m_RegisterModel.PropertyChanged -= RegisterModel_PropertyChanged;
            m_RegisterModel = null;
         }

         m_RegisterModel = DataContext as CpuRegisterViewModel;

         if (m_RegisterModel != null)
         {
            EntryName = m_RegisterModel.Name;
            m_RegisterModel.PropertyChanged += RegisterModel_PropertyChanged;

            // Assigned to the field directly, so no single notification is raised here. The
            // blanket notification below covers it.
            m_Tooltip = m_RegisterModel.Tooltip;
            // The combo box binding is rebuilt each time a register model is attached.
            create_entryvalue_binding();
         }

         // Raised even when the new context is not a register model, so bindings re-read the reset
         // values.
         notify_every_property_changed();
      }

      private void RegisterModel_PropertyChanged(Object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case nameof(CpuRegisterViewModel.Value):
               notify_property_changed(nameof(EntryValue));
               break;
            case nameof(CpuRegisterViewModel.State):
               {
                  // EntryValue depends on the state, because Error hides the value. A state change
                  // therefore refreshes both.
                  notify_property_changed(nameof(EntryState));
                  notify_property_changed(nameof(EntryValue));
               }
               break;
            case nameof(CpuRegisterViewModel.Format):
               notify_property_changed(nameof(Format));
               break;
         }
      }
      #endregion

      #region // format commands
      public void CanSelectFormatDefault(Object sender, CanExecuteRoutedEventArgs e)
      {
         can_select_format(sender, e, ERegisterFormat.Default);
      }

      /// <summary>Changes register format to be "default".</summary>
      public void OnSelectFormatDefault(Object sender, EventArgs args)
      {
         on_select_format(sender, args, ERegisterFormat.Default);
      }

      /// <summary>Indicates whether register format can be changed to be "decimal".</summary>
      public void CanSelectFormatDecimal(Object sender, CanExecuteRoutedEventArgs e)
      {
         can_select_format(sender, e, ERegisterFormat.Decimal);
      }
      /// <summary>Changes register format to be "decimal".</summary>
      public void OnSelectFormatDecimal(Object sender, EventArgs args)
      {
         on_select_format(sender, args, ERegisterFormat.Decimal);
      }

      /// <summary>Indicates whether register format can be changed to be "unsigned decimal".</summary>
      public void CanSelectFormatUnsignedDecimal(Object sender, CanExecuteRoutedEventArgs e)
      {
         can_select_format(sender, e, ERegisterFormat.UnsignedDecimal);
      }
      public void OnSelectFormatUnsignedDecimal(Object sender, EventArgs args)
      {
         on_select_format(sender, args, ERegisterFormat.UnsignedDecimal);
      }

      /// <summary>Indicates whether register format can be changed to be "floating point".</summary>
      public void CanSelectFormatFloatingPoint(Object sender, CanExecuteRoutedEventArgs e)
      {
         can_select_format(sender, e, ERegisterFormat.FloatingPoint);
      }
      /// <summary>Changes register format to be "floating point".</summary>
      public void OnSelectFormatFloatingPoint(Object sender, EventArgs args)
      {
         on_select_format(sender, args, ERegisterFormat.FloatingPoint);
      }

      /// <summary>Indicates whether the format is selected ("on") or not ("off").</summary>
      /// <param name="format">The format to query.</param>
      /// <returns>true in case it is selected; false otherwise.</returns>
      private bool is_selected_format(ERegisterFormat format)
      {
         return (format == Format);
      }

      /// <summary>This mirrors the CanExecute command event.</summary>
      /// <param name="sender">The source of the format command.</param>
      /// <param name="e">How to proceed on CanExecute.</param>
      /// <param name="Format">The register display format to change to.</param>
      private void can_select_format(Object sender, CanExecuteRoutedEventArgs e, ERegisterFormat Format)
      {
         // Requests from any other sender leave CanExecute untouched. Its default of false keeps
         // the menu item disabled.
         if (sender == this && e != null)
         {
            // The format already shown is disabled, so only the other formats can be picked.
            e.CanExecute = !is_selected_format(Format);
         }
      }

      /// <summary>This mirrors the Executed command event.</summary>
      /// <param name="sender">The source of the format command.</param>
      /// <param name="args">An empty event argument list.</param>
      /// <param name="Format">The register display format to change to.</param>
      public void on_select_format(Object sender, EventArgs args, ERegisterFormat Format)
      {
         if (sender == this)
         {
            // Has no effect while no register model is attached, because the Format setter ignores
            // it.
            this.Format = Format;
         }
      }

      #endregion

      #region // entry value binding
      /// <summary>
      ///  Create entryvalue binding once a register with register id is attached.
      /// </summary>
      private void create_entryvalue_binding()
      {
         m_HistoryInput.SetBinding(ComboBox.TextProperty, create_binding());
      }

      /// <summary>Creates binding.</summary>
      /// <returns>The register entry binding.</returns>
      private MultiBinding create_binding()
      {
         MultiBinding Binding = new MultiBinding();
         // The text is converted and written to the register only when the combo box loses focus,
         // not on each keystroke.
         Binding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

         set_value_converter(Binding);
         set_value_bindings(Binding);
         set_validation(Binding);

         return Binding;
      }

      /// <summary>Sets the value converter in the register entry binding.</summary>
      /// <param name="Binding">The register entry binding.</param>
      private void set_value_converter(MultiBinding Binding)
      {
         Binding.Converter = FindResource("NumericToStringConverter") as RegisterEntryNumericConverter;
         // The control itself is the converter parameter. It implements
         // INumericInformationProvider.
         Binding.ConverterParameter = this;
      }

      /// <summary>Sets the source properties and the binding direction.</summary>
      /// <param name="Binding">The register entry binding.</param>
      private void set_value_bindings(MultiBinding Binding)
      {
         Collection<BindingBase> Bindings = Binding.Bindings;

         // the binding order is of vital importance to the numeric to string converter !
         Bindings.Add(new Binding("Format") { Source = this, Mode = BindingMode.TwoWay });
         // Both bindings are two-way, so the converted-back values are written to Format and
         // EntryValue in this order.
         Bindings.Add(new Binding("EntryValue") { Source = this, Mode = BindingMode.TwoWay });
      }

      /// <summary>Attaches a validation rule to the register entry binding Binding.</summary>
      /// <param name="Binding">The register entry binding.</param>
      private void set_validation(MultiBinding Binding)
      {
         // A failing rule marks the input invalid instead of passing it on to the register.
         Binding.ValidationRules.Add(new NumericValidationRule());
      }
      #endregion
   }
}
