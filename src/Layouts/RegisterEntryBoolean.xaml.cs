/*
 * Binds a register view model taken from DataContext to this control, exposing its name, tooltip,
 * value and change state as notifying properties. When DataContext changes, the control detaches
 * from the previous model, attaches to the new one and raises notifications for all four
 * properties so bindings refresh. Model Value and State changes are relayed as EntryValue and
 * EntryState notifications. Writes go through the model's register accessor, and the outcome is
 * recorded in the model's State.
 */
using CpuWin.CpuViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CpuWin.Layouts
{
    public partial class RegisterEntryBoolean : UserControl, INotifyPropertyChanged
	{
		private bool m_EntryNameIsVisible;

		public bool EntryNameIsVisible
		{
			get { return m_EntryNameIsVisible; }
			set
			{
				if (m_EntryNameIsVisible != value)
				{
					m_EntryNameIsVisible = value;
					this.notify_property_changed("EntryNameIsVisible");
				}
			}
		}

		private string m_EntryName = "";
		public string EntryName
		{
			get { return m_EntryName; }
			private set
			{
				if (m_EntryName != value)
				{
					m_EntryName = value;
					this.notify_property_changed("EntryName");
				}
			}
		}

		private string m_Tooltip = "";
		public string EntryTooltip
		{
			get { return m_Tooltip; }
			private set
			{
				if (m_Tooltip != value)
				{
					m_Tooltip = value;
					this.notify_property_changed("EntryTooltip");
				}
			}
		}

		private CpuRegisterViewModel m_RegisterModel;

		/// <summary>
		/// Reads return null while the model is in Error, so a failed write shows no value. A
		/// successful write marks Modified, and any exception from the accessor marks Error instead
		/// of propagating.
		/// </summary>
		public object EntryValue
		{
			get 
			{
				if (EntryState == EModelChangedState.Error)
				{
					return null;
				}
				return m_RegisterModel?.RegisterAccessor?.Value;
			}
			set
			{
				try
				{
					var accessor = m_RegisterModel?.RegisterAccessor;
                    if (accessor != null)
                    {
						accessor.Value = value;
						EntryState = EModelChangedState.Modified;
					}
				}
				catch
				{
					EntryState = EModelChangedState.Error;
				}
			}
		}

		public EModelChangedState EntryState
		{
			get
			{
				// Without a model the entry reports Unchanged, and the setter below ignores
				// writes.
				if (m_RegisterModel == null)
				{
					return EModelChangedState.Unchanged;
				}
				return m_RegisterModel.State;
			}
			private set
			{
				if (m_RegisterModel != null)
				{
					m_RegisterModel.State = value;
				}
			}
		}

		public RegisterEntryBoolean()
        {
			this.InitializeComponent();
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Runs before m_RegisterModel is replaced, so it resets the previous model's state,
			// not the new one's.
			EntryState = EModelChangedState.Unchanged;
            if (m_RegisterModel != null)
            {
				m_RegisterModel.PropertyChanged -= RegisterModel_PropertyChanged;
				m_RegisterModel = null;
			}
			
			m_RegisterModel = this.DataContext as CpuRegisterViewModel;
			if (m_RegisterModel != null)
			{
				this.EntryName = m_RegisterModel.Name;
				m_RegisterModel.PropertyChanged += RegisterModel_PropertyChanged;
				// Assigned to the field directly; the notification at the end covers it.
				m_Tooltip = m_RegisterModel.Tooltip;
			}
			this.notify_property_changed("EntryName");
			this.notify_property_changed("EntryValue");
			this.notify_property_changed("EntryState");
			this.notify_property_changed("EntryTooltip");
		}

		private void RegisterModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Value":
					notify_property_changed("EntryValue");
					break;
				// A State change can switch EntryValue to or from null, so both are raised.
				case "State":
					notify_property_changed("EntryState");
					notify_property_changed("EntryValue");
					break;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void notify_property_changed(string Property)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Property));
		}
	}
}
