/*
 * Presents one register field from a layout item to the UI and keeps its display format and value
 * history across sessions. The constructor runs a fixed chain of setup steps that resolves the
 * register name, type, masked accessor, default format and tooltip from the item. The accessor's
 * events then drive State, and every change of State or Format raises PropertyChanged. load and
 * store read and write the format and history under a key built from Name and Register, and
 * Dispose releases the accessor.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using CpuWin.Layouts;
using CpuWin.LayoutFile;
using UDENetLib.NetViewSrv;
using UDENetLib.Storage;

namespace CpuWin.CpuViewModel
{
    public class CpuRegisterViewModel : INotifyPropertyChanged, ICpuViewModel, System.IDisposable
    {
        /// <summary>
        /// Created with the object and never replaced, so the null checks in load_history and
        /// store_history always pass.
        /// </summary>
        public CValueHistory History { get; } = new CValueHistory();
        public CpuRegisterViewModel(Item Item, CRegisterEnumerations Enumerations, CachedRegisterAccess RegisterCache, uint Width)
        {
            m_Item = Item;
            initialize(Enumerations, RegisterCache, Width);
        }
        public string Type => m_Item.Type;
        public string Name => m_Item.Name;
        public string Register => m_Item.Register;
        public string Row => m_Item.Row;
        public string Column => m_Item.Column;
        public string Tooltip { get; private set; }
        public MaskedRegisterAccess RegisterAccessor { get; private set; }
        /// <summary>
        /// Null once the object is disposed, because dispose_accessor clears RegisterAccessor
        /// first.
        /// </summary>
        public object Value => RegisterAccessor?.Value;
        public ERegisterType RegisterType { get; private set; }
        public CRegisterEnumeration Enumeration { get; private set; }
        public ERegisterFormat Format
        {
            get => m_Format;
            set
            {
                // Raising the event only on a real change keeps bindings from refreshing when the
                // same format is assigned again.
                if (m_Format != value)
                {
                    m_Format = value;
                    notify_property_changed("Format");
                }
            }
        }
        public EModelChangedState State
        {
            get => m_State;
            set
            {
                if (m_State != value)
                {
                    m_State = value;
                    notify_property_changed("State");
                }
            }
        }
        /// <summary>
        /// Only a stored entry changes anything; a register with no saved entry keeps the format
        /// from its layout item.
        /// </summary>
        public void load(UDEStorage Storage)
        {
            var key = make_key();
            if (Storage.contains_key(key))
            {
                UDEStorage RegisterStorage = Storage[key];
                load_format(RegisterStorage);
                load_history(RegisterStorage);
            }
        }

        public void store(UDEStorage Storage)
        {
            // When nothing differs from the defaults, the register's entry is dropped rather than
            // written, so storage holds only registers the user customised.
            if (needs_to_be_stored())
            {
                UDEStorage RegisterStorage = Storage.get_substorage(make_key());
                store_format(RegisterStorage);
                store_history(RegisterStorage);
            }
            else
            {
                Storage.key -= make_key();
            }
        }

        /// <summary>
        /// Resets State to Unchanged; a COMException raised while doing so, which can only come
        /// from a PropertyChanged handler, turns the state into Error instead.
        /// </summary>
        public void update()
        {
            try
            {
                State = EModelChangedState.Unchanged;
            }
            catch (COMException)
            {
                State = EModelChangedState.Error;
            }
        }

        private void notify_property_changed(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Pairs a state with the value read at the same moment; equals compares only Value and
        /// ignores State.
        /// </summary>
        private class UpdateState
        {
            public UpdateState(EModelChangedState State, object Value)
            {
                this.State = State;
                this.Value = Value;
            }
            public EModelChangedState State { get; }
            public object Value { get; }
            public bool equals(UpdateState other)
            {
                return object.Equals(Value, other.Value);
            }
        }

        private bool needs_to_be_stored()
        {
            // For example, a register left at Default with an empty history is not stored, but one
            // with any history entry is stored even at Default format.
            return (Format != ERegisterFormat.Default) || (History.Count != 0);
        }

        private string make_key()
        {
            // Both Name and Register go into the key, so equal field names in different registers
            // get separate entries.
            return CpuWinStorageKeys.make_storage_key("Reg_" + Name + "_" + Register);
        }

        private void store_format(UDEStorage RegisterStorage)
        {
            if (Format != ERegisterFormat.Default)
            {
                RegisterStorage.write("Format", Format.ToString());
            }
            else
            {
                // A format stored before and now back to Default must not come back on load.
                RegisterStorage.key -= "Format";
            }
        }

        private void load_format(UDEStorage RegisterStorage)
        {
            var format_string = RegisterStorage.read("Format");
            var format = ERegisterFormat.Default;
            // A missing or unparsable string makes TryParse fail, and Format keeps its current
            // value.
            if (System.Enum.TryParse(format_string, out format))
            {
                Format = format;
            }
        }

        private void load_history(UDEStorage RegisterStorage)
        {
            if (History != null)
            {
                History.load(RegisterStorage);
            }
        }

        private void store_history(UDEStorage RegisterStorage)
        {
            if (History != null)
            {
                History.store(RegisterStorage);
            }
        }

        /// <summary>
        /// Order matters: Register must already fall back to Name before the type lookup and the
        /// accessor are built, the item is preprocessed before create_accessor reads m_Item.Width,
        /// and the tooltip compares the final Name and Register.
        /// </summary>
        private void initialize(CRegisterEnumerations Enumerations, CachedRegisterAccess RegisterCache, uint Width)
        {
            initialize_register_name();
            initialize_register_type(Enumerations);
            initialize_item(Width);
            initialize_register_accessor(RegisterCache);
            initialize_default_format();
            initialize_tooltip();
        }

        private void initialize_register_type(CRegisterEnumerations Enumerations)
        {
            RegisterType = RegisterEntryTypeConverter.get_entry_type(m_Item, Enumerations);
            switch (RegisterType)
            {
                case ERegisterType.Enumeration:
                    // Only enumeration registers get an Enumeration; for every other type it stays
                    // null.
                    Enumeration = Enumerations[m_Item.Type];
                    break;
            }
        }

        private void initialize_item(uint GroupWidth)
        {
            m_Item.preprocess(GroupWidth);
        }

        private void initialize_register_accessor(CachedRegisterAccess RegisterCache)
        {
            // Detaching first removes the handlers from any previous accessor, so a repeated call
            // does not leave the old accessor feeding State. During construction RegisterAccessor
            // is still null and nothing is detached.
            detach_register_accessor_events();
            RegisterAccessor = create_accessor(RegisterCache);
            attach_register_accessor_events();
        }

        private MaskedRegisterAccess create_accessor(CachedRegisterAccess RegisterCache)
        {
            // The cached access reads the whole register by name and width, and the mask built
            // from the item limits the value to this field.
            return MaskedRegisterAccess.create(RegisterCache.create(m_Item.Register, m_Item.Width), ItemRegisterMaskBase.create(m_Item));
        }

        private void attach_register_accessor_events()
        {
            var accessor = RegisterAccessor;
            if (accessor != null)
            {
                accessor.BeginUpdate += Accessor_BeginUpdate;
                accessor.TargetModified += Accessor_TargetModified;
                accessor.UserModified += Accessor_UserModified;
                accessor.UpdateError += Accessor_UpdateError;
            }
        }

        private void detach_register_accessor_events()
        {
            var accessor = RegisterAccessor;
            if (accessor != null)
            {
                accessor.BeginUpdate -= Accessor_BeginUpdate;
                accessor.TargetModified -= Accessor_TargetModified;
                accessor.UserModified -= Accessor_UserModified;
                accessor.UpdateError -= Accessor_UpdateError;
            }
        }

        void initialize_register_name()
        {
            if (string.IsNullOrEmpty(m_Item.Register))
            {
                // An item without its own register is treated as a register of the same name.
                m_Item.Register = m_Item.Name;
            }
        }

        private void initialize_default_format()
        {
            // An empty or unparsable layout format leaves Format at its initial value.
            if (!string.IsNullOrEmpty(m_Item.Format))
            {
                var format = ERegisterFormat.Default;
                if (System.Enum.TryParse(m_Item.Format, out format))
                {
                    Format = format;
                }
            }
        }

        void initialize_tooltip()
        {
            // For example, Name "ZF" in register "PSW" gives "PSW.ZF", while an item whose
            // Register fell back to its Name shows just the name.
            Tooltip = Name == Register ? Name : Register + "." + Name;
        }

        /// <summary>
        /// Each accessor event maps to one state: a new read starts as Unchanged, then target
        /// changes, user edits or errors override it.
        /// </summary>
        private void Accessor_BeginUpdate(object sender, System.EventArgs e)
        {
            State = EModelChangedState.Unchanged;
        }

        private void Accessor_TargetModified(object sender, System.EventArgs e)
        {
            State = EModelChangedState.Changed;
        }

        private void Accessor_UserModified(object sender, System.EventArgs e)
        {
            State = EModelChangedState.Modified;
        }

        private void Accessor_UpdateError(object sender, System.EventArgs e)
        {
            State = EModelChangedState.Error;
        }

        private UpdateState current_state()
        {
            return new UpdateState(State, RegisterAccessor.Value);
        }

        #region
        #region IDisposable Support
        private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    dispose_accessor();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
        private void dispose_accessor()
        {
            var accessorobj = RegisterAccessor;
            // The property is cleared before disposing, so Value returns null from this point
            // instead of reaching a disposed accessor.
            RegisterAccessor = null;
            if (accessorobj != null)
            {
                accessorobj.Dispose();
                accessorobj = null;
            }
        }
        #endregion

        private ERegisterFormat m_Format;
        private EModelChangedState m_State;
        private Item m_Item;
    }
}
