/*
 * Hosts a WPF register view (CpuWinStub) inside a WinForms ElementHost and connects it to a
 * debugger target reached over COM. Setup has two steps. _InitViewSrv builds the form and the
 * child control, and _InitFuncServerIntf then reads the target's services, hooks target-state
 * events and configures that child. Target-state changes and resets both go through
 * async_refresh_target_state_and_register, which passes the state to the child and refreshes
 * registers on the UI dispatcher while the target runs. Settings pass through one UDEStorage that
 * the child reads and writes. Cleanup releases the child, the target events and COM reference, the
 * storage and the host, in that order.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using UDELib;
using UDENetLib.NetViewSrv;
using UDENetLib.NetViewSrv.CoreServices;
using UDENetLib.Storage;
using UDENetLib.UI.Commands;

namespace CpuWin
{
    [ComVisible(true)]
    [ProgId("UDE.CpuWin2.2022")]
    [Guid("EBB5037E-FAA3-4151-BC16-633FFD621308")]
    [ClassInterface(ClassInterfaceType.None)]
    [ViewSrvComponent("UDECpuWin2")]
    [ViewSrvTitle("UDE CPU Window")]
    [ViewServerParent("0c53317f-db6b-47bf-89f8-e51112f591e2")]
    [ViewServerParent("8b849f32-bd4d-4ba4-bf99-347b62c98407")]
    [ViewServerParent("8edf444c-0727-4667-8545-2629c1b26bdd")]
    [ViewSrvMultiInstance(true)]
    public partial class CpuWinViewSrv : ViewSrvImpl
    {
        /// <summary>
        /// Shown from construction onward, and whenever the child's title is missing, empty or
        /// throws when read.
        /// </summary>
        private static string g_DefaultTitle = "Core Registers";

        private IUdeTargSrv m_Component;
        private TargetState m_TargetState;
        private UDEStorage m_Storage;

        public CpuWinViewSrv()
        {
            Core = new CoreIdentifier();
            Help = new UDEHelp(this, "CpuWin.chm");
            CurrentTitle = g_DefaultTitle;
        }

        protected override bool _InitViewSrv()
        {
            // Any exception from InitializeComponent is swallowed, and initialisation still
            // reports success.
            try
            {
                InitializeComponent();
            }
            catch { }
            return true;
        }

        /// <summary>
        /// The core identifier, title, event hooks and child setup only run when the function
        /// server is an IUdeTargSrv; storage is created first, so it is there even when a step
        /// throws.
        /// </summary>
        protected override void _InitFuncServerIntf()
        {
            // One catch covers the whole sequence, so the first step that throws ends setup and
            // skips the steps after it.
            try
            {
                m_Storage = new UDEStorage(LocalStorage);
                m_Component = _pUnkFuncSrv as IUdeTargSrv;
                if (m_Component != null)
                {
                    // The order matters: initialize_childcontrol reads m_TargetState, which
                    // connect_ude_events must set first.
                    set_core_identifier();
                    update_title();
                    set_log_sink();
                    connect_ude_events();
                    initialize_childcontrol();
                }
            }
            catch { }
        }

        protected override void _CleanupViewSrv()
        {
            // Runs child, then target events and COM reference, then storage, then host; an
            // exception in one step skips the ones after it.
            try
            {
                dispose_child_control();
                dispose_target();
                dispose_storage();
                dispose_controlHost();
            }
            catch { }
        }

        protected override void _RestoreSettingsViewSrv()
        {
            try
            {
                // The refresh runs only when connect_ude_events found a TargetState, and it runs
                // after the stored settings have been loaded into the child.
                load(m_Storage);
                if (m_TargetState != null)
                {
                    async_refresh_target_state_and_register(m_TargetState.State);
                }
            }
            catch { }
        }

        protected override void _StoreSettingsViewSrv()
        {
            try { store(m_Storage); }
            catch { }
        }

        private void update_title()
        {
            try
            {
                // The null-conditional chain yields null when the child or its Addition is
                // missing, which falls through to the default title just as an empty title does.
                if (!string.IsNullOrEmpty(m_ChildControl?.Addition?.Title))
                {
                    CurrentTitle = m_ChildControl.Addition.Title;
                    return;
                }
            }
            catch { }
            CurrentTitle = g_DefaultTitle;
        }

        protected void set_core_identifier()
        {
            // This is a direct cast, so a service of another type throws and ends the setup
            // sequence; the register service below uses as and leaves a null Accessor instead.
            CoreInfo ci = (CoreInfo)CoreServices.Service( UDECoreService.eIdentification );
            Core = new CoreIdentifier(ci);
            m_ChildControl.Core = Core;
            m_ChildControl.Accessor = CoreServices.Service( UDECoreService.eRegister ) as RegisterAccess;
            ci.Dispose();
            ci = null;
        }

        // Load from user settings
        private void load(UDEStorage Storage)
        {
            // m_Storage is null before _InitFuncServerIntf and after cleanup; in that case, or
            // when the storage reports itself invalid, nothing is loaded.
            if (Storage == null || !Storage.IsValid) { return; }
            m_ChildControl.load(Storage);
        }

        // Store into user settings
        private void store(UDEStorage Storage)
        {
            if (Storage == null || !Storage.IsValid) { return; }
            m_ChildControl.store(Storage);
        }

        private void update_register_entries()
        {
            if (m_ChildControl != null) { m_ChildControl.update(); }
        }

        private void set_log_sink()
        {
            LogSink sink = DiagnosticLog;
            if (sink != null) { sink.Component = "CpuWin"; }
        }

        private void connect_ude_events()
        {
            // Dropping any earlier subscription first means repeated calls leave one pair of
            // handlers, and the previous TargetState is disposed.
            disconnect_ude_events();
            m_TargetState = CoreServices.Service( UDECoreService.eTargetState ) as
                TargetState;
            if (m_TargetState != null)
            {
                m_TargetState.TargetStateChanged += TargetState_Changed;
                m_TargetState.TargetReset += TargetState_Reset;
            }
        }

        private void disconnect_ude_events()
        {
            // Take-and-clear: the field is emptied before the old service is unhooked and
            // disposed, so a second call finds null and does nothing.
            TargetState state = m_TargetState;
            m_TargetState = null;
            if (state != null)
            {
                state.TargetStateChanged -= TargetState_Changed;
                state.TargetReset -= TargetState_Reset;
                state.Dispose();
                state = null;
            }
        }

        private void dispose_child_control()
        {
            CpuWinStub child = m_ChildControl;
            m_ChildControl = null;
            if (child != null) { child.Dispose(); child = null; }
        }

        private void dispose_target()
        {
            disconnect_ude_events();
            IUdeTargSrv component = m_Component;
            m_Component = null;
            if (component != null)
            {
                Marshal.ReleaseComObject(component);
                component = null;
            }
        }

        private void dispose_storage()
        {
            UDEStorage storage = m_Storage;
            m_Storage = null;
            if (storage != null) { storage.Dispose(); storage = null; }
        }

        private void dispose_controlHost()
        {
            // The WPF child is detached before the host is removed from Controls and disposed;
            // dispose_child_control has already disposed the child.
            m_ControlHost.Child = null;
            Controls.Remove(m_ControlHost);
            m_ControlHost.Dispose();
        }

        /// <summary>
        /// Prefers the WPF application dispatcher; otherwise the dispatcher of the thread that
        /// created the child control, whatever thread raised the target event.
        /// </summary>
        private Dispatcher get_ui_dispatcher()
        {
            if (System.Windows.Application.Current != null)
            {
                return System.Windows.Application.Current.Dispatcher;
            }
            if (m_ChildControl != null)
            {
                return m_ChildControl.Dispatcher;
            }
            return null;
        }

        private void initialize_childcontrol()
        {
            // Dereferences m_TargetState, so connect_ude_events must have found the service;
            // otherwise this throws, setup ends, and PropertyChanged is never hooked.
            m_ChildControl.TargetState = m_TargetState.State;
            m_ChildControl.DiagnosticLog = DiagnosticLog;
            m_ChildControl.Commands = CoreServices.Service( UDECoreService.eCommands ) as UDECommands;

            m_ChildControl.PropertyChanged += ChildControl_PropertyChanged;
        }

        private void async_refresh_target_state_and_register(ETargetState CurrentState)
        {
            // The child gets the state read from m_TargetState, not the CurrentState argument; the
            // argument only decides whether registers are refreshed.
            m_ChildControl.TargetState = m_TargetState.State;

            // Only the running state refreshes register entries; any other state only updates the
            // child's TargetState.
            if (ETargetState.eRunning == CurrentState)
            {
                Dispatcher ui = get_ui_dispatcher();
                if (ui != null)
                {
                    // Invoke is synchronous, so the thread that raised the event waits until the
                    // register update has run on the UI thread.
                    ui.Invoke(new Action(()=>{
                        update_register_entries();
                    }));
                }
            }
        }

        private void ChildControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Addition and Title property names recompute the title; every other name is
            // ignored.
            switch(e.PropertyName)
            {
                case "Addition":
                case "Title":
                {
                    update_title();
                }
                break;
            }
        }

        public CoreIdentifier Core { get; private set; }

        [ComRegisterFunction]
        public static void RegisterUdeViewServerComponents(Type tp)
        {
            ViewSrvImpl.RegisterFunction(tp);
        }

        [ComUnregisterFunction]
        public static void UnregisterUdeViewServerComponents(Type tp)
        {
            ViewSrvImpl.UnregisterFunction(tp);
        }

        private void TargetState_Changed(object sender, TargetState.TargetStateChangedEventArgs e)
        {
            async_refresh_target_state_and_register(e.NewState);
        }

        private void TargetState_Reset(object sender, TargetState.TargetResetEventArgs e)
        {
            // Notifications raised before the reset are ignored; after it, the current state is
            // handled as if it had just changed.
            if (e.AfterReset)
            {
                async_refresh_target_state_and_register(m_TargetState.State);
            }
        }
    }
}
