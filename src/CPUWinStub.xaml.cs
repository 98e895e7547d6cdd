using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using UDENetLib.NetViewSrv;
using UDENetLib.Storage;
using UDENetLib.UI.Commands;
using CpuWin.CpuViewModel;
using CpuWin.LayoutFile;

namespace CpuWin
{
    /// <summary>
    /// CpuWinStub.xaml の相互作用ロジック
    /// </summary>
    public partial class CpuWinStub : UserControl, INotifyPropertyChanged, IDisposable
    {
        public CpuWinStub()
        {
            InitializeComponent();
            // Listening to its own event means every setter that notifies ends up in
            // This_PropertyChanged, which decides whether the model must be rebuilt.
            this.PropertyChanged += This_PropertyChanged;
        }

        #region "Public Properties"

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This_PropertyChanged tests this spec with IsUndefined; when that is true, it replaces
        /// the spec with the architecture's resource layout instead of reading it.
        /// </summary>
        LayoutSpecification m_LayoutFile = new LayoutSpecification();
        ECpuWinLayout m_SelectedLayout = ECpuWinLayout.Classic;
        CpuWin.CpuViewModel.CpuViewModel m_CpuModel = null;
        CoreIdentifier m_Core = null;
        RegisterAccess m_Accessor = null;
        CpuWin.Additions.CpuWinAddition m_Addition = null;
        /// <summary>
        /// Non-null only while a user layout file is attached; attach_to_file and detach_from_file
        /// are the only code that sets it.
        /// </summary>
        System.IO.FileSystemWatcher m_Watcher = null;
        /// <summary>
        /// Created lazily over Accessor by ensure_register_cache and handed to both the model and
        /// the addition; it is dropped whenever Accessor changes or is disposed.
        /// </summary>
        CachedRegisterAccess m_RegisterCache = null;

        public ECpuWinLayout SelectedLayout
        {
            get { return m_SelectedLayout; }
            set
            {
                if (m_SelectedLayout != value)
                {
                    m_SelectedLayout = value;
                    notify_property_changed("SelectedLayout");
                }
            }
        }

        public LayoutSpecification LayoutFile
        {
            get { return m_LayoutFile; }
            set
            {
                if (m_LayoutFile != value)
                {
                    // The old file's watcher is dropped before the switch and the new one attached
                    // before notifying, so the reload triggered by the notification already has
                    // its watcher in place.
                    detach_from_file();
                    m_LayoutFile = value;
                    attach_to_file(m_LayoutFile);
                    notify_property_changed("LayoutFile");
                }
            }
        }

        public CpuWin.CpuViewModel.CpuViewModel CpuModel
        {
            get { return m_CpuModel; }
            set
            {
                if (m_CpuModel != value)
                {
                    // The control owns the model it holds: the previous one is disposed before it
                    // is replaced, including when it is replaced with null.
                    dispose_model();
                    m_CpuModel = value;
                    notify_property_changed("CpuModel");
                }
            }
        }

        public CoreIdentifier Core
        {
            get { return m_Core; }
            set
            {
                if (m_Core != value)
                {
                    m_Core = value;
                    notify_property_changed("Core");
                }
            }
        }

        public RegisterAccess Accessor
        {
            get { return m_Accessor; }
            set
            {
                if (m_Accessor != value)
                {
                    // The cache wraps the old accessor, so it is released here;
                    // load_register_model builds a new one over the new accessor when the
                    // notification triggers a rebuild.
                    release_register_cache();
                    m_Accessor = value;
                    notify_property_changed("Accessor");
                }
            }
        }

        public ETargetState TargetState { get; set; }

        public LogSink DiagnosticLog { get; set; }

        public UDENetLib.UI.Commands.UDECommands Commands { get; set; }

        public CpuWin.Additions.CpuWinAddition Addition
        {
            get { return m_Addition; }
            // Only create_addition and dispose_addition set this; the notification lets bindings
            // pick up the new addition or its removal.
            private set
            {
                if (m_Addition != value)
                {
                    m_Addition = value;
                    notify_property_changed("Addition");
                }
            }
        }

        /// <summary>
        /// Order matters: load_layout may assign a new LayoutFile, which rebuilds CpuModel through
        /// This_PropertyChanged, and only then is saved state loaded into that new model and the
        /// addition recreated. A null storage does nothing.
        /// </summary>
        public void load(UDEStorage Storage)
        {
            if (Storage != null)
            {
                load_layout(Storage);
                load_model(Storage, this.CpuModel);
                update_addition();
            }
        }

        /// <summary>
        /// The model state is written under a key derived from the current layout path, so each
        /// layout file keeps its own saved state.
        /// </summary>
        public void store(UDEStorage Storage)
        {
            if (Storage != null)
            {
                store_layout(Storage);
                store_model(Storage, this.CpuModel);
            }
        }

        /// <summary>
        /// Refreshes the model, the shared register cache and the addition in turn, skipping any
        /// part that is null.
        /// </summary>
        public void update()
        {
            if (this.CpuModel != null) this.CpuModel.update();
            if (this.m_RegisterCache != null) this.m_RegisterCache.update();
            if (this.Addition != null) this.Addition.update();
        }

        #endregion

        #region "Common"

        private void notify_property_changed(string Property)
        {
            // Besides outside bindings, this also reaches This_PropertyChanged, so notifying
            // "Core", "Accessor" or "LayoutFile" can rebuild the model.
            if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(Property));
        }

        #endregion

        #region "Command Support - Select Layout"

        public void CanSelectClassicLayout(object sender, CanExecuteRoutedEventArgs e)
        {
            // Answers only when the control itself is the sender; otherwise e.CanExecute is left
            // as it was. Enabled when a model has at least one named page and Classic is not
            // already selected.
            if (sender == this && e != null)
            {
                if (this.CpuModel != null)
                {
                    e.CanExecute = has_classic_pages() && layout_is_selected(ECpuWinLayout.Classic) == false;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        public void OnSelectClassicLayout(object sender, EventArgs args)
        {
            if (sender == this)
            {
                this.SelectedLayout = ECpuWinLayout.Classic;
            }
        }

        public void CanSelectHierarchicalLayout(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender == this && e != null)
            {
                if (this.CpuModel != null)
                {
                    // Hierarchical uses the same named-page test as Classic, matching
                    // selected_layout_is_valid, which treats both layouts alike.
                    e.CanExecute = has_classic_pages() && layout_is_selected(ECpuWinLayout.Hierarchical) == false;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        public void OnSelectHierarchicalLayout(object sender, EventArgs args)
        {
            if (sender == this)
            {
                this.SelectedLayout = ECpuWinLayout.Hierarchical;
            }
        }

        public void CanSelectTabularLayout(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender == this && e != null)
            {
                if (this.CpuModel != null)
                {
                    // Tabular needs at least one table in the model and must not already be
                    // selected.
                    e.CanExecute = has_tabular_pages() && layout_is_selected(ECpuWinLayout.Tabular) == false;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        public void OnSelectTabularLayout(object sender, EventArgs args)
        {
            if (sender == this)
            {
                this.SelectedLayout = ECpuWinLayout.Tabular;
            }
        }

        #endregion

        #region "Command Support - Layout File"

        public void CanLoadLayoutFile(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender == this && e != null)
            {
                e.CanExecute = true;
            }
        }

        public void OnLoadLayoutFile(object sender, EventArgs args)
        {
            if (sender == this)
            {
                // The dialog's path is taken as it is; an empty path or a file that no longer
                // exists leaves the current layout untouched.
                string FilePath = this.request_user_layout_file();
                if (string.IsNullOrEmpty(FilePath) == false && File.Exists(FilePath) == true)
                {
                    // The true flag marks the spec as a user file, so it is read from disk rather
                    // than from resources and gets a file watcher.
                    this.LayoutFile = new LayoutSpecification(FilePath, true);
                }
            }
        }

        public void CanLoadDefaultLayout(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender == this && e != null)
            {
                // The built-in layout is only offered while a user file is loaded.
                e.CanExecute = this.LayoutFile.IsUserFile;
            }
        }

        public void OnLoadDefaultLayout(object sender, EventArgs args)
        {
            if (sender == this)
            {
                // Assigning a fresh default spec goes through the setter, which drops the file
                // watcher and lets This_PropertyChanged choose and load the layout again.
                this.LayoutFile = new LayoutSpecification();
            }
        }

        #endregion

        #region "Command Support - Show Commands"

        public void CanShowCode(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                // Unlike the other Can handlers, this one answers for any sender; it is enabled
                // whenever a command set has been supplied.
                e.CanExecute = has_commands();
            }
        }

        public void OnShowCode(object sender, EventArgs args)
        {
            try
            {
                if (has_commands() == true)
                {
                    // Finds the register under the clicked element, converts its value to an
                    // address and runs the show-code command with it. Any failure (no register
                    // under the element, a value that cannot be converted, a command error) is
                    // caught, so the action then does nothing.
                    var UdeCommand = this.Commands.Command(UDECommands.CommandId.ShowCode) as ShowCodeCommand;
                    if (UdeCommand != null)
                    {
                        UdeCommand.Execute(this.as_address(sender, args as ExecutedRoutedEventArgs));
                    }
                }
            }
            catch
            {
                // Silently swallow all errors
            }
        }

        public void CanShowMemory(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender == this && e != null)
            {
                e.CanExecute = has_commands();
            }
        }

        public void OnShowMemory(object sender, EventArgs args)
        {
            try
            {
                if (has_commands() == true)
                {
                    // Same path as OnShowCode, but the address goes to the show-memory command.
                    var UdeCommand = this.Commands.Command(UDECommands.CommandId.ShowMemory) as ShowMemoryCommand;
                    if (UdeCommand != null)
                    {
                        UdeCommand.Execute(this.as_address(sender, args as ExecutedRoutedEventArgs));
                    }
                }
            }
            catch
            {
                // Silently swallow all errors
            }
        }

        public void CanRefresh(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender == this && e != null)
            {
                e.CanExecute = true;
            }
        }

        public void OnRefresh(object sender, EventArgs args)
        {
            if (sender == this)
            {
                // Refresh re-reads the register values through update; it does not reload the
                // layout.
                this.update();
            }
        }

        #endregion

        #region "Update Related"

        private void This_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only on Core, Accessor or LayoutFile changes, and only once both Core and
            // Accessor are set; for example, setting Core while Accessor is still null does
            // nothing here. With an undefined spec, the resource layout is assigned. That
            // assignment re-enters this handler through the LayoutFile notification and takes the
            // else branch, which builds the model and the addition.
            switch (e.PropertyName)
            {
                case "Core":
                case "Accessor":
                case "LayoutFile":
                    if (this.Core != null && this.Accessor != null)
                    {
                        if (this.LayoutFile.IsUndefined == true)
                        {
                            this.LayoutFile = new LayoutSpecification(get_layout_file_for_architecture(), false);
                        }
                        else
                        {
                            load_register_model();
                            update_addition();
                        }
                    }
                    break;

                default:
                    // Silently ignore other properties
                    break;
            }
        }

        /// <summary>
        /// Falls back to the dispatcher of the thread that created the control when no WPF
        /// Application exists, as when the control is hosted in Windows Forms.
        /// </summary>
        private System.Windows.Threading.Dispatcher get_ui_dispatcher()
        {
            if (Application.Current != null)
                return Application.Current.Dispatcher;
            else if (this.Dispatcher != null)
                return this.Dispatcher;
            else
                return null;
        }

        #endregion

        #region "Load Layout"

        private string request_user_layout_file()
        {
            // The dialog is disposed as soon as the chosen name has been read; OnLoadLayoutFile
            // validates the returned path.
            var Dialog = new OpenLayoutFileDialog();
            var Path = Dialog.FileName();
            Dialog.Dispose();
            return Path;
        }

        /// <summary>
        /// FileSystemWatcher raises its events off the UI thread, so the work is run synchronously
        /// on the UI dispatcher. Re-raising LayoutFile without changing its value reruns
        /// This_PropertyChanged and rebuilds the model from the file on disk. With no dispatcher,
        /// the event is dropped.
        /// </summary>
        void FileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Only the UI thread that created the control can manipulate properties on the object
            var Dispatcher = get_ui_dispatcher();
            if (Dispatcher != null)
            {
                Dispatcher.Invoke(() => 
                {
                    if (this.DiagnosticLog != null)
                    {
                        this.DiagnosticLog.log(new DebugMessage($"LayoutFile{this.LayoutFile} has changed. Reloading file"));
                    }
                    this.notify_property_changed("LayoutFile");
                });
            }
        }

        /// <summary>
        /// Built at most once per accessor; if construction throws, the field stays null and the
        /// model and addition are then given a null cache.
        /// </summary>
        private void ensure_register_cache()
        {
            try
            {
                if (this.m_RegisterCache == null)
                    this.m_RegisterCache = new CachedRegisterAccess(this.Accessor);
            }
            catch
            {
                // Silently ignore errors
            }
        }

        /// <summary>
        /// Reads the layout and builds the new model; the CpuModel setter disposes the old one. The
        /// model is updated once so it shows values. If the selected layout has no content in the
        /// new model (for example, Tabular with zero tables), the selection is switched to a valid
        /// one. Errors are logged as warnings, inner exception included, and not rethrown.
        /// </summary>
        private void load_register_model()
        {
            try
            {
                ensure_register_cache();

                var Layout = this.load_layout();
                this.CpuModel = new CpuViewModel.CpuViewModel(Layout, this.m_RegisterCache);
                this.CpuModel.update();

                if (selected_layout_is_valid() == false)
                {
                    this.SelectedLayout = selected_valid_layout();
                }
            }
            catch (Exception ex)
            {
                var Log = this.DiagnosticLog;
                if (Log != null)
                {
                    Log.log(new WarningMessage(ex.Message));
                    if (ex.InnerException != null)
                    {
                        Log.log(new WarningMessage(ex.InnerException.Message));
                    }
                }
            }
        }

        private void release_register_cache()
        {
            try
            {
                // The field is cleared before Dispose so nothing else reaches a cache being torn
                // down; errors during disposal are ignored.
                var Cache = this.m_RegisterCache;
                this.m_RegisterCache = null;
                if (Cache != null)
                {
                    Cache.Dispose();
                    Cache = null;
                }
            }
            catch
            {
                // Silently ignore any errors
            }
        }

        private CpuWinLayout load_layout()
        {
            using (var Reader = new CpuWinLayoutReader())
            {
                // User files are read from the disk path; otherwise Path is an embedded resource
                // name, as built by make_resource_path.
                return (this.LayoutFile.IsUserFile == true) ? Reader.read_file(this.LayoutFile.Path) : Reader.read_resource(this.LayoutFile.Path);
            }
        }

        private string get_layout_file_for_architecture()
        {
            // ArchitectureLayouts maps the core's family and type to a layout name, which is then
            // turned into a resource path.
            var LayoutName = ArchitectureLayouts.Resource(this.Core.Family, this.Core.Type);
            return make_resource_path(LayoutName);
        }

        private string make_resource_path(string LayoutName)
        {
            // Resource paths are of the form <NamespaceName>.<Folder>.<FileName>
            return "CpuWin.LayoutFile.XML." + LayoutName.Replace('\\', '.').Replace('/', '.').Replace('-', '_') + ".xml";
        }

        private void attach_to_file(LayoutSpecification LayoutSpec)
        {
            this.detach_from_file();
            // Only defined user files are watched, since resource layouts cannot change on disk.
            // Any exception leaves the control without a watcher; the layout still works but does
            // not reload when the file changes.
            if (LayoutSpec.IsUserFile == true && LayoutSpec.IsUndefined == false)
            {
                try
                {
                    var FileDirectory = System.IO.Path.GetDirectoryName(LayoutSpec.Path);
                    var FileName = System.IO.Path.GetFileName(LayoutSpec.Path);
                    // The whole directory is watched, with Filter narrowing events to the one file
                    // name; writes, size changes, creation and deletion all trigger a reload.
                    var Watcher = new FileSystemWatcher(FileDirectory);
                    if (Watcher != null)
                    {
                        this.m_Watcher = Watcher;
                        Watcher.Filter = FileName;
                        Watcher.EnableRaisingEvents = true;
                        Watcher.NotifyFilter = (NotifyFilters.LastWrite | NotifyFilters.Size);
                        Watcher.Changed += this.FileWatcher_Changed;
                        Watcher.Created += this.FileWatcher_Changed;
                        Watcher.Deleted += this.FileWatcher_Changed;
                    }
                }
                catch
                {
                    // Silently swallow all errors
                }
            }
        }

        private void detach_from_file()
        {
            // The field is cleared first so a second call finds nothing to detach; handlers are
            // removed before disposal and errors are ignored.
            var Watcher = this.m_Watcher;
            this.m_Watcher = null;
            try
            {
                if (Watcher != null)
                {
                    Watcher.Changed -= this.FileWatcher_Changed;
                    Watcher.Created -= this.FileWatcher_Changed;
                    Watcher.Deleted -= this.FileWatcher_Changed;
                    Watcher.Dispose();
                    Watcher = null;
                }
            }
            catch
            {
                // Silently ignore any errors
            }
        }

        #endregion

        #region "Load Addition"

        private void update_addition()
        {
            // The addition is rebuilt after each model reload and each storage load, so it picks
            // up the current Core and register cache.
            this.dispose_addition();
            this.create_addition();
        }

        private void dispose_addition()
        {
            var Addition = this.Addition;
            this.Addition = null;
            if (Addition != null)
            {
                // The handler and the cache reference are removed before Dispose, because the
                // cache is released on its own by release_register_cache.
                Addition.PropertyChanged -= Addition_PropertyChanged;
                Addition.RegisterCache = null;
                Addition.Dispose();
            }
        }

        private void create_addition()
        {
            // The factory chooses by core and may return null, in which case no addition is shown.
            // A created addition gets the same cache as the model.
            this.Addition = CpuWin.Additions.CpuWinAdditionFactory.create(this.Core);
            if (this.Addition != null)
            {
                this.Addition.PropertyChanged += Addition_PropertyChanged;
                this.Addition.RegisterCache = this.m_RegisterCache;
            }
        }

        private void Addition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "Title" is passed on, re-raised as this control's own property so hosts bound
            // to the stub see it; This_PropertyChanged ignores it.
            switch (e.PropertyName)
            {
                case "Title":
                    this.notify_property_changed(e.PropertyName);
                    break;

                default:
                    // Silently ignore changes to anything else
                    break;
            }
        }

        #endregion

        #region "Select Layout"

        private bool has_classic_pages()
        {
            if (this.CpuModel == null) return false;
            // True when at least one page has a non-empty name; pages named "" and "Core" give
            // true, while only unnamed pages give false.
            return (0 < this.CpuModel.Pages.Count && this.CpuModel.Pages.Any(p => string.IsNullOrEmpty(p.Name) == false));
        }

        private bool has_tabular_pages()
        {
            if (this.CpuModel == null) return false;
            // True when the model has one or more tables.
            return (0 < this.CpuModel.Tables.Count);
        }

        private bool layout_is_selected(ECpuWinLayout Layout)
        {
            return (Layout == this.SelectedLayout);
        }

        #endregion

        #region "Show Commands"

        private bool has_commands()
        {
            return this.Commands != null;
        }

        private ulong as_address(object sender, ExecutedRoutedEventArgs args)
        {
            // Throws when no register view model sits under the event source; OnShowCode and
            // OnShowMemory catch this.
            var RegisterModel = get_original_source(sender, args);
            if (RegisterModel != null)
                return value_as_address(RegisterModel);
            else
                throw new Exception("No access to register viewmodel");
        }

        private ulong value_as_address(CpuRegisterViewModel Register)
        {
            // Convert.ToUInt64 throws for values it cannot convert, such as negative numbers
            // (OverflowException) or non-numeric strings; the command handlers catch these.
            return Convert.ToUInt64(Register.RegisterAccessor.Value);
        }

        private CpuRegisterViewModel get_original_source(object sender, ExecutedRoutedEventArgs args)
        {
            CpuRegisterViewModel Register = null;
            if (args != null)
            {
                // The register comes from the DataContext of the element that raised the command;
                // sender plays no part here.
                FrameworkElement Element = args.OriginalSource as FrameworkElement;
                if (Element != null)
                {
                    Register = Element.DataContext as CpuRegisterViewModel;
                }
            }
            return Register;
        }

        #endregion

        #region "Load / Store"

        private void load_model(UDEStorage Storage, CpuWin.CpuViewModel.CpuViewModel Model)
        {
            if (Model != null)
            {
                // Looks up storage without creating it (false), so a layout with no saved state
                // keeps the model as built.
                var ModelStorage = get_model_storage(Storage);
                if (ModelStorage != null)
                {
                    Model.load(ModelStorage);
                }
            }
        }

        private void load_layout(UDEStorage Storage)
        {
            // LayoutFile is assigned first, so any rebuild (and any automatic layout correction)
            // happens before the saved selection is applied. A missing or unparsable
            // "SelectedLayout" entry leaves the current selection.
            this.LayoutFile = new LayoutSpecification(Storage);
            if (Storage.contains_key("SelectedLayout") == true)
            {
                var LayoutAsString = Storage.read("SelectedLayout");
                ECpuWinLayout SelectedLayout = ECpuWinLayout.Classic;
                if (System.Enum.TryParse(LayoutAsString, out SelectedLayout) == true)
                {
                    this.SelectedLayout = SelectedLayout;
                }
            }
        }

        private void store_layout(UDEStorage Storage)
        {
            this.LayoutFile.store(Storage);
            // The enum is stored by name, for example "Tabular", which is what Enum.TryParse reads
            // back in load_layout.
            Storage.write("SelectedLayout", this.SelectedLayout.ToString());
        }

        private void store_model(UDEStorage Storage, CpuWin.CpuViewModel.CpuViewModel Model)
        {
            if (Model != null)
            {
                var ModelStorage = make_model_storage(Storage);
                if (ModelStorage != null)
                {
                    Model.store(ModelStorage);
                }
            }
        }

        private UDEStorage make_model_storage(UDEStorage Storage)
        {
            // Creates the "CpuViewModel" substorage and a child keyed by the layout path when they
            // are missing; get_model_storage below only looks them up.
            var CpuViewModelStorage = Storage.get_substorage("CpuViewModel", true);
            return (CpuViewModelStorage != null) ? CpuViewModelStorage.get_substorage(CpuWinStorageKeys.make_storage_key(this.LayoutFile.Path), true) : null;
        }

        private UDEStorage get_model_storage(UDEStorage Storage)
        {
            var CpuViewModelStorage = Storage.get_substorage("CpuViewModel", false);
            return (CpuViewModelStorage != null) ? CpuViewModelStorage.get_substorage(CpuWinStorageKeys.make_storage_key(this.LayoutFile.Path), false) : null;
        }

        #endregion

        #region "Dispose"

        /// <summary>
        /// Set once Dispose(bool) has run, so repeated Dispose calls return immediately.
        /// </summary>
        bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// The log is only dereferenced here, while the file watcher, addition, model, accessor and
        /// commands are disposed. Later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The watcher goes first so no file event can start a reload during teardown.
                    // dispose_accessor also releases the shared register cache, after the addition
                    // has let go of it.
                    this.detach_from_file();
                    this.dispose_addition();
                    this.dispose_model();
                    this.dispose_accessor();
                    this.dispose_log();
                    this.dispose_commands();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Public entry point for IDisposable; it always takes the disposing path.
            Dispose(true);
        }

        private void dispose_model()
        {
            // Works on the field directly, bypassing the setter, so no PropertyChanged is raised.
            // The CpuModel setter calls this before it stores the new model.
            var Model = this.m_CpuModel;
            this.m_CpuModel = null;
            if (Model != null)
            {
                Model.Dispose();
                Model = null;
            }
        }

        private void dispose_accessor()
        {
            // The cache wraps the accessor, so it is released before the accessor itself is
            // disposed.
            this.release_register_cache();
            var Accessor = this.m_Accessor;
            this.m_Accessor = null;
            if (Accessor != null)
            {
                Accessor.Dispose();
                Accessor = null;
            }
        }

        private void dispose_log()
        {
            this.DiagnosticLog = null;
        }

        private void dispose_commands()
        {
            // The control disposes the command set it was given, clearing the property first.
            var Commands = this.Commands;
            this.Commands = null;
            if (Commands != null)
            {
                Commands.Dispose();
                Commands = null;
            }
        }

        #endregion

        #region "Selection Support"

        private ECpuWinLayout selected_valid_layout()
        {
            // Prefers Classic when named pages exist, otherwise Tabular when tables exist. When
            // neither exists it still returns Classic. Hierarchical is never chosen automatically.
            if (has_classic_pages() == true)
                return ECpuWinLayout.Classic;
            else if (has_tabular_pages() == true)
                return ECpuWinLayout.Tabular;
            else
                return ECpuWinLayout.Classic;
        }

        private bool selected_layout_is_valid()
        {
            // Any enum value not listed counts as invalid, which makes load_register_model replace
            // it with selected_valid_layout.
            switch (this.SelectedLayout)
            {
                default:
                    return false;

                case ECpuWinLayout.Classic:
                case ECpuWinLayout.Hierarchical:
                    return has_classic_pages();

                case ECpuWinLayout.Tabular:
                    return has_tabular_pages();
            }
        }

        #endregion
    }
}
