/*
 * Defines the routed UI commands for this window: three layout choices, loading a layout file or
 * the default layout, showing code or memory, and refreshing. Each is one shared static instance
 * owned by CpuWinCommands. Its first argument is the display text, and its name is the field name
 * through nameof, so renaming a field also renames the command. A RoutedUICommand has no handler
 * of its own and only runs where a command binding for it is in scope.
 */
using System.Windows.Input;


namespace CpuWin
{
    public static class CpuWinCommands
    {
        public static readonly RoutedUICommand
            SelectClassicLayout = new RoutedUICommand("Classic", nameof(SelectClassicLayout), typeof(CpuWinCommands));
        public static readonly RoutedUICommand
            SelectHierarchicalLayout = new RoutedUICommand("Hierarchical", nameof(SelectHierarchicalLayout), typeof(CpuWinCommands));
        public static readonly RoutedUICommand
            SelectTabularLayout = new RoutedUICommand("Tabular", nameof(SelectTabularLayout), typeof(CpuWinCommands));
        public static readonly RoutedUICommand
            LoadLayoutFile = new RoutedUICommand("Load Layout File", nameof(LoadLayoutFile), typeof(CpuWinCommands));
        public static readonly RoutedUICommand
            LoadDefaultLayout = new RoutedUICommand("Load Default Layout", nameof(LoadDefaultLayout), typeof(CpuWinCommands));
        public static readonly RoutedUICommand
            ShowCode = new RoutedUICommand("Show Code", nameof(ShowCode), typeof(CpuWinCommands));
        public static readonly RoutedUICommand
            ShowMemory = new RoutedUICommand("Show Memory", nameof(ShowMemory), typeof(CpuWinCommands));
        /// <summary>
        /// Refresh is the only command with a key gesture, so pressing F11 raises it wherever a
        /// binding for it is in scope.
        /// </summary>
        public static readonly RoutedUICommand
            Refresh = new RoutedUICommand("Refresh", nameof(Refresh), typeof(CpuWinCommands),
                                            new InputGestureCollection()
                                            {
                                                new KeyGesture(Key.F11)
                                            });
    }
}
