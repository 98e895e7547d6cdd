using CpuWin.CpuViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UDEWPFControls.CommonControls.TreeGrid;
using UDEWPFControls.CommonControls.TreeGrid.UiModel;

namespace CpuWin.Layouts.Hierarchical
{
    /// <summary>
    /// Hierarhiskajā izkārtojumā izmantojamā informācija par reģistra elementiem.
    /// </summary>
    public class HierarchicalDataTree
    {
        #region Konstruktori

        /// <summary>
        /// Izveido jaunu objektu no modeļa reģistru informācijas.
        /// </summary>
        /// <param name="Model">Modelis, kuram jāuzstādās par izkārtojuma datu avotu.</param>
        public HierarchicalDataTree(CpuViewModel.CpuViewModel Model)
        {
            // A null model leaves TreeModel with no columns and no items.
            initialize(Model);
        } // constructor

        #endregion

        #region Publiskas savdabības

        /// <summary>
        /// Procesora reģistru saraksts koka formā, kur saknes elementi ir informācijas lapas un tajās iekļautie reģistri ar to apakšreģistriem.
        /// </summary>
        public TreeGridModel TreeModel
        {
            get;
        }
            = new TreeGridModel();

        #endregion

        #region Privātas savdabības

        private ObservableCollection<HierarchicalDataTreeItem> HierarchicalRootItems
        {
            get;
        }
            = new ObservableCollection<HierarchicalDataTreeItem>();

        #endregion

        #region Privātās apstrādes rutīnas

        /// <summary>
        /// Vietrādis to informācijas lapu nosaukumam, kurām nav nosaukuma.
        /// </summary>
        private static string g_EmptyPageMarker = "<empty>";

        /// <summary>
        /// The order matters: the item tree is built first, and only then are its root items handed
        /// to TreeModel.
        /// </summary>
        private void initialize(CpuViewModel.CpuViewModel Model)
        {
            if (Model == null)
            {
                return;
            }

            initialize(Model.Pages);
            initialize_treemodel();
        } // initialize

        private void initialize(ObservableCollection<CpuViewModel.CpuPageViewModel> Pages)
        {
            // The lookup tables span all pages, so a register name groups registers from every
            // page, not just the current one.
            HierarchicalSortedRegisters registers = new HierarchicalSortedRegisters(g_EmptyPageMarker, Pages);
            // Names whose registers have no principal are collected per page, so the set is
            // cleared for each page. The set drops duplicate names and keeps them sorted, so each
            // such name gets one item, after the principal registers.
            SortedSet<string> add_principal_registers = new SortedSet<string>();
            foreach (CpuViewModel.CpuPageViewModel page in Pages)
            {
                add_principal_registers.Clear();
                if (is_page_for_hierarchical_layout(page))
                {
                    // The page level holds a page, the register level a full or named register,
                    // and the flag level a partial register beneath it.
                    HierarchicalDataTreeItem page_item = new HierarchicalDataTreeItem(page.Name, (int)EHierarchicalLevel.EPageLevel);
                    HierarchicalRootItems.Add(page_item);

                    // Informācijas lapas reģistru algoritms ir šāds.
                    // (1) Ja reģistrs ir principālais, pievieno to pie informācijas lapas reģistriem
                    //     kopā ar pārējiem tā paša vārda reģistriem.
                    // (2) Reģistriem, kuriem nav principālā reģistra, izveido elementu ar reģistra
                    //     vārdu un pievieno tam visus šī vārda reģistrus.
                    foreach (CpuRegisterViewModel register in registers.ByPage[page.Name])
                    {
                        // Every register name has an entry, possibly null, because
                        // ensure_register_name creates one when the name is first seen.
                        CpuRegisterViewModel principal = registers.RegisterPrincipal[register.Register];
                        // Reference equality picks out the principal register itself. A partial
                        // register whose principal exists elsewhere matches neither branch, so it
                        // appears only beneath that principal.
                        if (object.ReferenceEquals(register, principal))
                        {
                            HierarchicalDataTreeItem register_item = new HierarchicalDataTreeItem(register.Name, (int)EHierarchicalLevel.ERegisterLevel, register);
                            page_item.Items.Add(register_item);
                            // Children are all registers of this name from all pages, except the
                            // principal itself.
                            add_children(register_item, registers.ByRegisterName[register.Register]);
                        }
                        else if (principal == null) // register principal is missing
                        {
                            add_principal_registers.Add(register.Register);
                        }
                    }

                    if (0 != add_principal_registers.Count)
                    {
                        foreach (string principal in add_principal_registers)
                        {
                            // No register is attached to this item. It only carries the name, so
                            // add_children keeps every register of that name as a child.
                            HierarchicalDataTreeItem principal_item = new HierarchicalDataTreeItem(principal, (int)EHierarchicalLevel.ERegisterLevel);
                            page_item.Items.Add(principal_item);
                            add_children(principal_item, registers.ByRegisterName[principal]);
                        }
                    }
                }
            }
        } // initialize

        private void initialize_treemodel()
        {
            initialize_treemodel_columns();
            initialize_treemodel_items();
        } // initialize_treemodel

        private void initialize_treemodel_columns()
        {
            // The tree column shows each item's label. Sorting is off so the page, register and
            // partial register order built above is kept.
            TreeModel.FirstColumn = new Column() { Key = "Name", Label = "Name", TemplateType = ColumnTemplate.TREEGRID_TEMPLATE_TEXT, Visible = true, Width = 100, Sortable = false, };
            // The "Value" key must match the key that HierarchicalDataTreeItem uses to store the
            // register in its cell values.
            TreeModel.Columns.Add(new Column() { Key = "Value", Label = "Value", TemplateType = ColumnTemplate.TREEGRID_TEMPLATE_RICH_TEXT_EDITOR, Visible = true, Width = 100, Sortable = false, });
        } // initialize_treemodel_columns

        private void initialize_treemodel_items()
        {
            // Only the roots are added here; their sub-items are already linked through each
            // item's TreeGridItem.
            foreach (HierarchicalDataTreeItem SourceItem in HierarchicalRootItems)
            {
                TreeModel.ItemsSource.Add(SourceItem.TreeGridItem);
            }
        } // initialize_treemodel_items

        private void add_children(HierarchicalDataTreeItem RegisterItem, List<CpuRegisterViewModel> RegisterList)
        {
            foreach (CpuRegisterViewModel register in RegisterList)
            {
                // Skips the item's own register, so a principal is not listed beneath itself.
                // Items with no register keep every entry.
                if (!object.ReferenceEquals(RegisterItem.Register, register))
                {
                    RegisterItem.Items.Add(new HierarchicalDataTreeItem(register.Name, (int)EHierarchicalLevel.EFlagLevel, register));
                }
            }
        } // add_children

        /// <summary>
        /// Same rule as the classic layout: only non-null pages with a non-empty name are shown.
        /// </summary>
        private bool is_page_for_hierarchical_layout(CpuPageViewModel Page)
        {
            if (Page == null)
            {
                return false;
            }

            return !string.IsNullOrEmpty(Page.Name);
        } // is_page_for_hierarchical_layout

        #endregion

        #region Sakārtotā reģistru saraksta klase

        /// <summary>
        /// Klase, kuras objekts satur informācijas lapu reģistrus, sakārtotus vārdnīcās iekļautos sarakstos.
        /// </summary>
        private class HierarchicalSortedRegisters
        {
            #region Konstruktori

            /// <summary>
            /// Izveido sakārtoto reģistru sarakstu.
            /// </summary>
            /// <param name="EmptyPageMarker">vietrāde tādas nosaukuma, kam nav informācijas lapas nosaukums</param>
            /// <param name="Pages">informācijas lapu saraksts</param>
            public HierarchicalSortedRegisters(string EmptyPageMarker, ObservableCollection<CpuPageViewModel> Pages)
            {
                this.EmptyPageMarker = EmptyPageMarker;
                sort(Pages);
            } // constructor

            #endregion

            #region Savdabības

            /// <summary>
            /// Metode, kas sakārto informācijas lapu sarakstā ietvertos reģistrus vārdnīcās 'ByPage', 'ByRegisterName' un 'RegisterPrincipal'.
            /// </summary>
            /// <param name="Pages">informācijas lapu saraksts</param>
            private void sort(ObservableCollection<CpuPageViewModel> Pages)
            {
                foreach (CpuPageViewModel page in Pages)
                {
                    // Every page gets an entry, so a page without registers reads as an empty list.
                    ensure_page_name(string.IsNullOrEmpty(page.Name) ? EmptyPageMarker : page.Name);
                    foreach (CpuGroupViewModel group in page.Groups)
                    {
                        foreach (CpuRegisterViewModel register in group.Register)
                        {
                            // The group width is passed along because whether a register is
                            // principal depends on the group it sits in.
                            add(page.Name, register, group.Width);
                        }
                    }
                }
            } // sort

            /// <summary>
            /// Sakārto, pievienojot 'ByPage', 'ByRegisterName' un 'RegisterPrincipal' vārdnīcām, ja nepieciešams, informāciju par vienu reģistru.
            /// </summary>
            /// <param name="PageName">informācijas lapas vārds</param>
            /// <param name="Register">reģistris</param>
            /// <param name="GroupWidth">reģistru grupas platums</param>
            private void add(string PageName, CpuRegisterViewModel Register, uint GroupWidth)
            {
                // Registers of nameless pages are filed under the marker, so an empty or null name
                // is never used as a key.
                if (string.IsNullOrEmpty(PageName))
                {
                    PageName = EmptyPageMarker;
                }

                // The page table is filled first, then the name and principal tables.
                add(PageName, Register);
                add(Register, GroupWidth);
            } // add

            /// <summary>
            /// Metode, kura pievieno informāciju vārdnīcā, kas norāda saistību starp informācijas lapu un tā reģistriem.
            /// </summary>
            /// <param name="PageName">informācijas lapas vārds</param>
            /// <param name="Register">reģistris</param>
            private void add(string PageName, CpuRegisterViewModel Register)
            {
                ensure_page_name(PageName);
                ByPage[PageName].Add(Register);
            } // add

            /// <summary>
            /// Metode, kura pievieno reģistru vārdnīcā, kas sagrupē reģistrus pēc reģistra vārda, un, ja iespējams, norāda to kā principālo jeb pilno reģistru.
            /// </summary>
            /// <param name="Register">reģistris</param>
            /// <param name="GroupWidth">grupas platums</param>
            private void add(CpuRegisterViewModel Register, uint GroupWidth)
            {
                ensure_register_name(Register.Register);
                ByRegisterName[Register.Register].Add(Register);
                // If several registers of one name qualify, the last one added becomes the
                // principal.
                if (register_may_be_principal(Register, GroupWidth))
                {
                    RegisterPrincipal[Register.Register] = Register;
                }
            } // add

            /// <summary>
            /// A register is full only if its accessor spans the whole group width and has no mask.
            /// For example, in a 32-bit group an unmasked 32-bit accessor is principal, while a
            /// 16-bit one or a masked 32-bit one is partial.
            /// </summary>
            private bool register_may_be_principal(CpuRegisterViewModel Register, uint GroupWidth)
            {
                if (Register.RegisterAccessor.Length != GroupWidth)
                {
                    return false;
                }

                return !Register.RegisterAccessor.IsMasked;
            } // register_may_be_principal

            /// <summary>
            /// Izveido elementus reģistru vārdu vārdnīcā un principālo reģistru vārdnīcā, ja tādu vēl nav.
            /// </summary>
            /// <param name="Register">registra vārds</param>
            private void ensure_register_name(string Register)
            {
                if (!ByRegisterName.ContainsKey(Register))
                {
                    ByRegisterName.Add(Register, new List<CpuRegisterViewModel>());
                }

                // Stores null on first sight, so RegisterPrincipal has a key for every name in
                // ByRegisterName and the indexer in the caller never throws. A principal that is
                // already set is not cleared.
                if (!RegisterPrincipal.ContainsKey(Register))
                {
                    RegisterPrincipal[Register] = null;
                }
            } // ensure_register_name

            /// <summary>
            /// Izveido elementu informācijas lapu vārdnīcā, ja tāda vēl nav.
            /// </summary>
            /// <param name="PageName">informācijas lapas vārds</param>
            private void ensure_page_name(string PageName)
            {
                // sort calls this for every page first, so a page with no registers has an entry too.
                if (!ByPage.ContainsKey(PageName))
                {
                    ByPage.Add(PageName, new List<CpuRegisterViewModel>());
                }
            } // ensure_page_name

            #endregion

            #region Publiskas savdabības

            /// <summary>
            /// Reģistru saraksta vārdnīca, kur kā vārdnīcas atslēga ir uzrādīts reģistra vārds, un reģistru saraksts satur visus reģistru aprakstus ar šo reģistra vārdu.
            /// </summary>
            public Dictionary<string, List<CpuRegisterViewModel>> ByRegisterName
            {
                get;
            }
                = new Dictionary<string, List<CpuRegisterViewModel>>();

            /// <summary>
            /// Reģistru vārdnīca, kur kā vārdnīcas atslēga ir uzrādīts reģistra vārds, un vērtība ir principālais reģistrs; ja tāda nav, vērtība ir tukša.
            /// </summary>
            public Dictionary<string, CpuRegisterViewModel> RegisterPrincipal
            {
                get;
            }
                = new Dictionary<string, CpuRegisterViewModel>();

            /// <summary>
            /// Informācijas lapu vārdnīca, kur kā vārdnīcas atslēga ir informācijas lapas nosaukums, un reģistru saraksts satur visus reģistru aprakstus, kuri ir iekļauti attiecīgajā informācijas lapā.
            /// </summary>
            public Dictionary<string, List<CpuRegisterViewModel>> ByPage
            {
                get;
            }
                = new Dictionary<string, List<CpuRegisterViewModel>>();

            #endregion

            #region Privātas savdabības

            /// <summary>
            /// Vietrāde tādas informācijas lapas nosaukuma vietā, kurai nav noteikta savu vārdu.
            /// </summary>
            private string EmptyPageMarker
            {
                get;
            }

            #endregion
        } // class
        #endregion
    } // class
} // namespace CpuWin.Layouts.Hierarchical
