/*
 * Presents a register view model from DataContext for editing as an enumeration, exposing name,
 * tooltip, value and state as notifying properties and filling Enumeration from the model's
 * value-to-name dictionary. On attach and on every model Value change, a current value missing
 * from that dictionary is added with an empty name to both the dictionary and the list, so it can
 * still be shown. The dictionary belongs to the model, so these additions remain on it.
 */
using CpuWin.CpuViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using UDENetLib.Storage;

namespace CpuWin.Layouts
{
	public partial class RegisterEntryEnum : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Bindable list of name/value pairs mirroring m_Enumeration.Dictionary, including entries
		/// appended for unknown register values.
		/// </summary>
		public ObservableCollection<EnumerationListEntry> Enumeration { get; } = new ObservableCollection<EnumerationListEntry>();

		private CRegisterEnumeration m_Enumeration;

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

		/// <summary>
		/// Unlike the empty entry's fixed Unchanged, a missing model reports Error here, which
		/// makes EntryValue return null.
		/// </summary>
		public EModelChangedState EntryState
		{
			get
			{
				if (m_RegisterModel != null)
				{
					return m_RegisterModel.State;
				}
				return EModelChangedState.Error;
			}
			set
			{
				if (m_RegisterModel != null)
				{
					m_RegisterModel.State = value;
				}
			}
		}

		public RegisterEntryEnum()
		{
			this.InitializeComponent();
		}


		private void maybe_append_enum_entry()
		{
			// if the value itself doesn't exist in the 
			// enumeration, we append it to the enum:
			try
			{
				// Conversion or accessor failures, including a null model or accessor, are
				// swallowed and nothing is appended.
				uint value = Convert.ToUInt32(m_RegisterModel.RegisterAccessor.Value);
				maybe_append_enum_entry(value);
			}
			catch { }			
		}
		/// <summary>
		/// Example: with {0:"Off",1:"On"} and value 5, an entry ("",5) is added; a later value of 5
		/// finds the key and adds nothing, so duplicates do not occur.
		/// </summary>
		private void maybe_append_enum_entry(uint Value)
        {
			if (m_Enumeration != null && !m_Enumeration.Dictionary.ContainsKey(Value))
			{
				append_enum_entry(Value);
			}
		}
		private void append_enum_entry(uint Value)
        {
			if (m_Enumeration != null)
			{
				var entry = new EnumerationListEntry(string.Empty, Value);
				// Dictionary.Add throws on a duplicate key; the ContainsKey check in the caller
				// keeps that from happening.
				m_Enumeration.Dictionary.Add(entry.Value, entry.Name);
				Enumeration.Add(entry);
			}
		}
		private void append_enumeration()
        {
			if (m_Enumeration != null)
			{
				foreach (var e in m_Enumeration.Dictionary)
				{
					// Dictionary keys are the numeric values and dictionary values the names, so
					// they are swapped into the entry's (name, value) order.
					Enumeration.Add(new EnumerationListEntry(e.Value, e.Key));
				}
			}
		}




		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			EntryState = EModelChangedState.Unchanged;
			if (m_RegisterModel != null)
			{
				// Entries from the previous model are dropped before the new model's enumeration
				// is loaded.
				Enumeration.Clear();
				m_RegisterModel.PropertyChanged -= RegisterModel_PropertyChanged;	
			}

			m_RegisterModel = this.DataContext as CpuRegisterViewModel;
			if (m_RegisterModel != null)
			{
				m_RegisterModel.PropertyChanged += RegisterModel_PropertyChanged;
				m_EntryName = m_RegisterModel.Name;
				m_Tooltip = m_RegisterModel.Tooltip;
				m_Enumeration = m_RegisterModel.Enumeration;
				append_enumeration();
				// Runs after the list is filled, so a value that already has a name is not
				// appended again.
				maybe_append_enum_entry();
			}

			notify_property_changed("EntryName");
			notify_property_changed("EntryValue");
			notify_property_changed("EntryState");
			notify_property_changed("EntryTooltip");
		}

		private void RegisterModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Value":
					maybe_append_enum_entry();
					notify_property_changed("EntryValue");
					break;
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
